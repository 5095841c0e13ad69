/*
 * Wraps a Visual Basic VSA engine that compiles script code items against a fixed set of assembly
 * references. Host objects are exposed to the scripts as global items. The constructor configures
 * the engine, adds the references and registers a utility object under the name Util. Callers then
 * add code items, compile, and invoke static methods of the generated vmScripting.Script type by
 * reflection. Acting as the engine's site, this object hands out global instances from a shared
 * table and receives compile errors, which it both raises as an event and gathers into an
 * HTML-formatted message.
 */
namespace IXRANEX.Scripting {
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Reflection;
	using Microsoft.Vsa;
	using Microsoft.VisualBasic.Vsa;
	using IXRANEX.Common;
	using IXRANEX.Common.International;
	using IXRANEX.Licensing;


	/// <summary>
	/// Summary description for ScriptingEngine.
	/// </summary>
	public class ScriptingEngine : LicensedClass, IVsaSite {
		/// <summary>
		/// The placeholder is replaced with a tag name, so group 2 holds the attribute text and
		/// group 3 the body, matched lazily up to the first closing tag of that name.
		/// </summary>
		public const string EmbeddedExpression = "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>";
		
		private ScriptingUtility		scriptingUtility;
		protected		IVsaEngine			engine;
		protected		Hashtable			globalObjects;
		private		CompilerErrorEventHandler		onCompilerError;

		public ScriptingEngine() : this( false) {
		}
		/// <summary>
		/// Compile resets this to null before each attempt; += on null gives just the appended
		/// text.
		/// </summary>
		private string scriptingErrors = null;

		public ScriptingEngine( bool debugMode) {
			InitNew( debugMode);
		}

		protected virtual void InitNew( bool debugMode) {
			// Root moniker and site are set before the engine's InitNew call; debug info, options
			// and references are set after it.
			this.engine = new VsaEngine();
			this.engine.RootMoniker = "vmScripting://CalnoVik/ScriptingEngine";
			this.engine.Name = "vmScripting";
			this.engine.RootNamespace = "vmScripting";
			this.engine.Site = this;
			this.engine.InitNew();

			this.engine.GenerateDebugInfo = debugMode;
			// The DirectoryInfo is built from the assembly's file path, so Parent is the folder
			// holding that file.
			this.engine.SetOption( "ApplicationBase", new System.IO.DirectoryInfo( Assembly.GetExecutingAssembly().Location).Parent.FullName);

			CreateReference( "Mscorlib.dll");
			CreateReference( "System.dll");
			CreateReference( "System.Windows.Forms.dll");
			CreateReference( "System.Data.dll");
			CreateReference( "System.Drawing.dll");
			CreateReference( "System.XML.dll");
			CreateReference( "IXRANEX.Licensing.dll");
			CreateReference( "IXRANEX.Common.dll");
			
			// The table must exist before Util is registered, because CreateGlobalItem writes to
			// it.
			this.globalObjects = new Hashtable();
			this.scriptingUtility = new ScriptingUtility();
			CreateGlobalItem( "Util", scriptingUtility, false);
		}


		/// <summary>
		/// Compiler error event.
		/// </summary>
		public event CompilerErrorEventHandler CompilerError {
			[MethodImpl( MethodImplOptions.Synchronized)]
			add {
				onCompilerError += value;
			}
			
			[MethodImpl( MethodImplOptions.Synchronized)]
			remove {
				onCompilerError -= value;
			}
		}


		public IVsaCodeItem CreateCodeItem( string itemName) {
			return	(IVsaCodeItem)engine.Items.CreateItem( itemName, VsaItemType.Code, VsaItemFlag.Class);
		}

		public IVsaReferenceItem CreateReference( string assemblyName) {
			IVsaReferenceItem referenceItem = (IVsaReferenceItem)engine.Items.CreateItem( assemblyName, VsaItemType.Reference, VsaItemFlag.None);
			referenceItem.AssemblyName = assemblyName;
			return	referenceItem;
		}

		public virtual IVsaGlobalItem CreateGlobalItem( string itemName, object instance, bool isAnEventSource) {
			IVsaGlobalItem globalItem = null;
			// Registering an existing name replaces the stored instance and reuses the engine item
			// instead of creating another. The instance must not be null, since its runtime type
			// sets the item's TypeString.
			if ( globalObjects.ContainsKey( itemName)) {
				globalObjects[itemName] = instance;
				globalItem = (IVsaGlobalItem)engine.Items[itemName];
			} else {
				globalItem = (IVsaGlobalItem)engine.Items.CreateItem( itemName, VsaItemType.AppGlobal, VsaItemFlag.None);
				globalObjects.Add( itemName, instance);
			}
			globalItem.TypeString = instance.GetType().FullName;
			return	globalItem;
		}

		public virtual void UpdateGlobalItem( string itemName, object instance) {
			// Only the stored instance changes; the item's TypeString stays as CreateGlobalItem
			// set it.
			globalObjects[itemName] = instance;
		}

		/// <summary>
		/// Runs the compiled code static Main method. This is used to run scripts directly without having 
		/// an CodeItem invoke a main or similar method.
		/// </summary>
		public void Run() {
			Run ( false);
		}

		public void Run( bool revokeCache) {
			if ( revokeCache)
				engine.RevokeCache();

			// If compilation fails, nothing runs and no exception is raised here, unlike Compile.
			if ( engine.Compile()) {
				engine.Run();

				Type type = engine.Assembly.GetType("vmScripting.Script");
				MethodInfo methodInfo = type.GetMethod("Main");
					
				methodInfo.Invoke( null, null);
			}
		}

		public void Compile() {
			Compile( false);
		}

		public void Compile( bool revokeCache) {
			if ( revokeCache)
				engine.RevokeCache();
			this.scriptingErrors = null;
			if ( engine.Compile()) {
				engine.Run();
			}
			// Errors reported through OnCompilerError during engine.Compile are thrown together as
			// one exception after the attempt.
			if ( scriptingErrors != null) {
				throw new Exception( "Scripting Error<br><br>\r\n\r\n"+ scriptingErrors);
			}
		}

		public void RunMethod(string methodName) {
			// Needs an earlier successful compile so the engine has an assembly. Invoked with no
			// target and no arguments, the method must be public, static and parameterless.
			Type type = engine.Assembly.GetType("vmScripting.Script");
			MethodInfo methodInfo = type.GetMethod( methodName);
						
			methodInfo.Invoke( null, null);
		}
		
		public void RunSingle( string itemName, string script) {
			// Adds the script as a code item, then compiles and runs the whole engine through Run,
			// which calls Main.
			IVsaCodeItem codeItem = CreateCodeItem( itemName);
			if ( codeItem != null) {
				codeItem.SourceText = script;
				Run();
			}
		}

		public override void Dispose() {
			engine.Close();
			base.Dispose();
		}

		public object GetEventSourceInstance( string itemName, string eventSourceName) {
			// Engine callback: looks up eventSourceName case-insensitively in the global table
			// without using itemName, and returns null when nothing matches.
			foreach ( DictionaryEntry e in globalObjects) {
				if ( string.Compare( e.Key.ToString(), eventSourceName, true) == 0) {
					return e.Value;
				}
			}

			return null;		
		}

		public object GetGlobalInstance( string name) {
			// A linear case-insensitive scan, so "util" finds Util; names differing only by case
			// resolve to whichever the table yields first.
			foreach ( DictionaryEntry e in globalObjects) {
				if ( string.Compare( e.Key.ToString(), name, true) == 0) {
					return e.Value;
				}
			}

			return null;
		}

		public void Notify( string notify, object info) {
		}

		public bool OnCompilerError( IVsaError error) {
			if ( onCompilerError != null) {
				onCompilerError( this, new CompilerErrorEventArgs( error));
			}
			// For example, this appends "Line <b>3</b>, Columns <b>5-9</b>: description
			// (number)<br>". Returning true lets the engine go on reporting further errors.
			this.scriptingErrors += "Line <b>" + error.Line + "</b>, Columns <b>" + error.StartColumn + "-" + error.EndColumn + "</b>: " + error.Description + " (" + error.Number + ")<br>\r\n";
			return	true;
		}

		public void GetCompiledState( out byte[] pe, out byte[] debugInfo) {
			// No compiled image is kept, so both outputs are always null.
			pe = null;
			debugInfo = null;
		}
	}

}
