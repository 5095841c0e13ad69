/*
 * Compiles host-supplied Visual Basic code into an in-memory assembly, hands host objects to that
 * code as globals, and runs its methods. A ScriptingEngine collects code items, assembly
 * references and named global objects; Compile adds two generated sources, a MiddleMan class of
 * setters and a GlobalObjects module of fields, then calls every setter to copy each host instance
 * into its field. RunMethod then calls a public method on the compiled type named Script, so it
 * only works after a successful Compile. ScriptSection parses a single vm tag out of markup into a
 * body and attributes, and ReplaceIncludes expands include comments before code reaches the
 * engine.
 */
using System;
using System.IO;
using CalnoVik.Common;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Reflection;

namespace CalnoVik.Scripting
{
    /// <summary>
    /// Thin pass-throughs to Stringifier and DirectoryDetail; InitNew publishes an instance under
    /// the global name Util, so these public methods are what compiled scripts reach through Util.
    /// </summary>
    public class ScriptingUtility
    {
        public string ConvertBytesToSizeName(long size)
        {
            return Stringifier.ConvertBytesToSizeName(size);
        }

        public string GetShortenedLongText(string longText, int maxLength)
        {
            return Stringifier.GetShortenedLongText(longText, maxLength);
        }

        public string GetShortenedLongText(string longText, int maxLength, string separator, int minIntialOccurrences, int minFinalOccurrences)
        {
            return Stringifier.GetShortenedLongText(longText, maxLength, separator, minIntialOccurrences, minFinalOccurrences);
        }

        public int GetMatchingFilesCount(DirectoryInfo directory, string patterns, bool recursive)
        {
            // Patterns are separated by semicolons, so "*.txt;*.log" becomes two patterns, and a
            // trailing semicolon yields an extra empty entry.
            return this.GetMatchingFilesCount(directory, patterns.Split(';'), recursive);
        }

        public int GetMatchingFilesCount(DirectoryInfo directory, string[] patterns, bool recursive)
        {
            // A new DirectoryDetail is built on every call; nothing is cached between calls.
            Common.DirectoryDetail directoryDetail = new CalnoVik.Common.DirectoryDetail(directory);
            return directoryDetail.GetMatchingFilesCount(patterns, recursive);
        }
    }

    /// <summary>
    /// Holds one piece of markup with the sequence number and start offset its caller supplies, and
    /// parses the first vm tag in it as soon as it is constructed.
    /// </summary>
    public class ScriptSection
    {

        public ScriptSection(string text, int sequence, int start)
        {
            this.text = text;
            this.sequence = sequence;
            this.start = start;
            // Parsing runs once here; Text has no setter, so Body and Attributes never need
            // refreshing.
            ExtractParts();
        }
        protected void ExtractParts()
        {
            attributes = new NameValueCollection();
            // The name part is \w*, so "<vm:" followed directly by a non-word character matches
            // with an empty tag name.
            Regex regexCommand = new Regex("<vm:(\\w*)\\b");
            Match commandMatch = regexCommand.Match(text);
            // With no vm tag, or no closing tag of the same name, Attributes stays an empty
            // collection and Body stays null.
            if (commandMatch.Success)
            {
                string typeName = commandMatch.Groups[1].Value;
                // The tag name (word characters only) is inserted into the pattern. The body is matched
                // lazily up to the first closing tag with the same name. Group 2 repeats once per
                // attribute chunk.
                Regex regEx = new Regex("<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>".Replace("<%typeName%>", typeName));
                Match m = regEx.Match(text);
                if (m.Success)
                {
                    body = m.Groups[3].Value;
                    Regex regexAttribute = new Regex("(\\S*)=\\\"([^\\\"]*?)\\\"");
                    foreach (Capture capture in m.Groups[2].Captures)
                    {
                        // Each chunk can hold several pairs, so every name="value" match is added,
                        // e.g. a="1" b="2" adds a and b; a repeated name keeps both values, which
                        // NameValueCollection joins with a comma on read.
                        for (Match attMatch = regexAttribute.Match(capture.Value); attMatch.Success; attMatch = attMatch.NextMatch())
                            attributes.Add(attMatch.Groups[1].Value, attMatch.Groups[2].Value);
                    }
                }
            }
        }

        protected NameValueCollection attributes;
        public NameValueCollection Attributes
        {
            get { return attributes; }
        }

        protected string body;
        public string Body
        {
            get { return body; }
        }

        /// <summary>
        /// Defaults to true and changes only through the setter; nothing in the parsing reads or
        /// sets it.
        /// </summary>
        protected bool callDirectly = true;
        public bool CallDirectly
        {
            get { return callDirectly; }
            set { callDirectly = value; }
        }

        protected int sequence;
        public int Sequence
        {
            get { return sequence; }
        }

        protected int start;
        public int Start
        {
            get { return start; }
        }

        protected string text;
        public string Text
        {
            get { return text; }
        }

    }

    /// <summary>
    /// Holds the compiler settings, code items and global objects between calls, and keeps the last
    /// CompilerResults so RunMethod can reach the compiled assembly.
    /// </summary>
    public class ScriptingEngine : CalnoVik.Licensing.LicensedClass
    {

        #region "Events"

        public event CompilerExceptionEventHandler CompilerException;
        public class CompilerExceptionEventArgs : EventArgs
        {
            protected readonly CompilerErrorCollection errorCollection;
            public CompilerExceptionEventArgs(CompilerErrorCollection errorCollection)
            {
                this.errorCollection = errorCollection;
            }

            public CompilerErrorCollection ErrorCollection
            {
                get { return errorCollection; }
            }
        }
        public delegate void CompilerExceptionEventHandler(object sender, CompilerExceptionEventArgs e);
        /// <summary>
        /// Returns quietly when nobody has subscribed; otherwise handlers get the engine as sender
        /// and the full error collection.
        /// </summary>
        protected void OnCompilerException(CompilerExceptionEventArgs e)
        {
            if ((CompilerException == null))
            {
                return;
            }
            this.CompilerException.Invoke(this, e);

        }

        #endregion

        #region "Constructor Logic"

        public ScriptingEngine() : this(false)
        {
        }

        /// <summary>
        /// debugMode only controls whether debug information is generated for the compiled
        /// assembly.
        /// </summary>
        public ScriptingEngine(bool debugMode)
        {
            InitNew(debugMode);
        }
        #endregion

        #region "Protected Functions"

        #region "CreateScripts"

        protected string[] CreateMainScripts()
        {
            // Every added code item is returned, in the order added, each as its own source.
            return scripts.ToArray();
        }

        /// <summary>
        /// Example: the Util global of type CalnoVik.Scripting.ScriptingUtility fills one stub with
        /// Name Util and Type CalnoVik.Scripting.ScriptingUtility. Each global's runtime type is
        /// read here, so a null instance cannot be turned into a stub.
        /// </summary>
        protected string CreatePublicComponentScript(string name, string componentStub, string itemStub)
        {
            System.Text.StringBuilder publicStubs = new System.Text.StringBuilder(100);
            foreach (KeyValuePair<string, object> item in globalObjects)
            {
                publicStubs.Append(itemStub.Replace("<%Name%>", item.Key).Replace("<%Type%>", item.Value.GetType().FullName));
            }
            return componentStub.Replace("<%Items%>", publicStubs.ToString()).Replace("<%ModuleName%>", name);
        }

        public string[] GetScripts()
        {
            List<string> result = new List<string>();
            // The order matters. The main scripts come first, then the MiddleMan class with its
            // setters, then the GlobalObjects module whose fields those setters assign.
            result.AddRange(CreateMainScripts());
            result.Add(CreatePublicComponentScript(MiddleManName, ClassStub, SetGlobalStub));
            result.Add(CreatePublicComponentScript(GlobalModuleName, ModuleStub, PublicLineStub));
            return result.ToArray();
        }
        #endregion

        #endregion

        #region "Constants"

        /// <summary>
        /// Same pattern that ScriptSection.ExtractParts builds inline; &lt;%typeName%&gt; must be
        /// replaced with a tag name before use.
        /// </summary>
        public const string EmbeddedExpression = "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>";
        protected const string ClassStub = "\tPublic Class <%ModuleName%>\r\n\r\n<%Items%>\tEnd Class";
        /// <summary>
        /// All stubs below are Visual Basic syntax, so this provider name has to resolve to a
        /// Visual Basic compiler.
        /// </summary>
        protected const string DefaultLanguage = "vbscript";
        protected const string GlobalModuleName = "GlobalObjects";
        protected const string MiddleManName = "MiddleMan";
        protected const string ModuleStub = "\tModule <%ModuleName%>\r\n\r\n<%Items%>\r\n\tEnd Module";
        protected const string PublicLineStub = "\t\tPublic <%Name%> As <%Type%>\r\n";
        /// <summary>
        /// Filled for Util this gives Sub SetUtil(globalUtil As ...) with body Util = globalUtil;
        /// the unqualified Util resolves to the public field of the GlobalObjects module, and
        /// Compile later strips the three-letter Set prefix to find the instance.
        /// </summary>
        protected const string SetGlobalStub = "\t\tPublic Shared Sub Set<%Name%>(global<%Name%> As <%Type%>)\r\n\t\t\t<%Name%> = global<%Name%>\r\n\t\tEnd Sub\r\n\r\n";
        /// <summary>
        /// Wraps code in a parameterless Public Shared Sub; &lt;%Name%&gt; and &lt;%Code%&gt; are
        /// replaced by the caller.
        /// </summary>
        protected const string SubStub = "\t\tPublic Shared Sub <%Name%>()\r\n\r\n<%Code%>\r\n\t\tEnd Sub\r\n";
        #endregion

        #region "Properties and Fields"

        protected CompilerResults compiledResults;
        protected CompilerParameters compilerParameters;
        /// <summary>
        /// Keys become Visual Basic identifiers in the generated sources, so each name must be a
        /// valid identifier.
        /// </summary>
        protected Dictionary<string, object> globalObjects;
        protected List<string> scripts;
        protected ScriptingUtility scriptingUtility;
        #endregion

        #region "Public Functions"

        public void CreateCodeItem(string script)
        {
            scripts.Add(script);
        }

        public void CreateReference(string assemblyName)
        {
            this.CreateReference(assemblyName, false);
        }

        public void CreateReference(string assemblyName, bool frameworkAssembly)
        {
            // A name with no colon is taken as relative and prefixed with the executing assembly's
            // folder, so "CalnoVik.Common.dll" becomes "<that folder>\CalnoVik.Common.dll";
            // framework names stay bare for the compiler to resolve.
            if (!frameworkAssembly && assemblyName.IndexOf(":") == -1)
            {
                assemblyName = new System.IO.DirectoryInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Parent.FullName + "\\" + assemblyName;
            }
            // Contains compares the exact string, so repeating a call with the same resolved name
            // adds it only once.
            if (compilerParameters.ReferencedAssemblies.Contains(assemblyName) == false)
            {
                compilerParameters.ReferencedAssemblies.Add(assemblyName);
            }
        }

        /// <summary>
        /// A repeated name replaces the earlier instance; the new value reaches scripts only at the
        /// next Compile, when the setters run.
        /// </summary>
        public virtual void CreateGlobalItem(string name, object instance)
        {
            if (globalObjects.ContainsKey(name))
            {
                globalObjects[name] = instance;
            }
            else
            {
                globalObjects.Add(name, instance);
            }
        }

        public bool Compile()
        {
            CodeDomProvider compiler = CodeDomProvider.CreateProvider(DefaultLanguage);
            // Every call recompiles all code items plus the two generated sources, replacing the
            // previous results.
            compiledResults = compiler.CompileAssemblyFromSource(compilerParameters, this.GetScripts());
            // CompilerResults.Errors also holds warnings, so a warning alone takes this branch and
            // makes Compile return false.
            if (this.compiledResults.Errors.Count > 0)
            {
                this.OnCompilerException(new CompilerExceptionEventArgs(compiledResults.Errors));
            }
            else
            {
                // The type is looked up by its bare name, which matches because the generated
                // MiddleMan class is emitted without a namespace.
                Type t = compiledResults.CompiledAssembly.GetType(MiddleManName);
                MethodInfo[] methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public);
                foreach (MethodInfo method in methods)
                {
                    // Each setter's name minus "Set" is its global's key, e.g. SetUtil gets
                    // globalObjects["Util"]; the setters are static, so no target object is
                    // passed.
                    method.Invoke(null, new object[] { globalObjects[method.Name.Substring(3)] });
                }
            }

            return this.compiledResults.Errors.Count == 0;
        }

        public void RunMethod(string methodName)
        {
            // Requires a successful Compile, and the code items must declare a type named Script
            // whose method of this name is public, shared and parameterless.
            Type script = compiledResults.CompiledAssembly.GetType("Script");
            MethodInfo method = script.GetMethod(methodName);
            method.Invoke(null, null);
        }

        public static bool IsCalledDirectly(string text)
        {
            // True only when the upper-cased text holds none of END FUNCTION, END SUB or END ENUM;
            // "x = 1" gives true, while text containing "End Sub" gives false.
            return (text.ToUpper().IndexOf("END FUNCTION") == -1 && text.ToUpper().IndexOf("END SUB") == -1 && text.ToUpper().IndexOf("END ENUM") == -1);
        }
        #endregion

        #region "Static Methods"
        public static string ReplaceIncludes(string rootPath, string currentPath, string inputText, string clientName)
        {
            // Matches comments such as <!-- #include file="a.inc" -->; the (?i) makes everything
            // from the word include onward case-insensitive.
            Regex regexStandard = new Regex("<!--(\\s*)#(?i)include(\\s*)file(\\s*)=(\\s*)\\\"(?<Filename>[^\\\"]*?)\\\"(\\s*)-->");
            Match m = regexStandard.Match(inputText);
            string outputText = null;
            int startIndex = 0;
            while (m.Success)
            {
                // Forward slashes become backslashes before the name is resolved against the root
                // and current paths.
                string includeName = FileObject.GetRelativeFilename(rootPath, currentPath, m.Groups["Filename"].Value.Trim().Replace("/", "\\"));
                // The placeholder is found case-insensitively, and the whole path is lower-cased
                // when it is replaced.
                if (includeName.ToLower().IndexOf("[%client%]") > -1)
                {
                    // The client's file is used only if it exists on disk; otherwise, or when
                    // clientName is null, the "default" variant is used.
                    if (clientName != null && System.IO.File.Exists(includeName.ToLower().Replace("[%client%]", clientName)))
                    {
                        includeName = includeName.ToLower().Replace("[%client%]", clientName);
                    }
                    else
                    {
                        includeName = includeName.ToLower().Replace("[%client%]", "default");
                    }
                }
                // Included text is inserted as read and is not scanned again, so includes inside
                // an included file are left unexpanded.
                string includeText = FileObject.GetFileText(includeName);
                // Example: for a<!--#include file="x.inc"-->b, this appends "a" plus the text of
                // x.inc, and the tail "b" is appended after the loop.
                outputText = outputText + inputText.Substring(startIndex, m.Index - startIndex) + includeText;
                startIndex = m.Index + m.Length;
                m = m.NextMatch();
            }
            // startIndex stays 0 only when nothing matched, since any match moves it past the end
            // of that match, so the input is returned unchanged.
            if (startIndex == 0)
            {
                outputText = inputText;
            }
            else
            {
                outputText = outputText + inputText.Substring(startIndex);
            }
            return outputText;
        }

        #endregion

        #region "Initialization Subroutines"

        protected virtual void InitNew(bool debugMode)
        {
            compilerParameters = new CompilerParameters();
            compilerParameters.GenerateExecutable = false;
            // The output path is set even though the assembly is generated in memory.
            compilerParameters.OutputAssembly = new System.IO.DirectoryInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Parent.FullName + "\\Script.dll";
            compilerParameters.GenerateInMemory = true;
            compilerParameters.IncludeDebugInformation = debugMode;
            this.CreateReference("Mscorlib.dll", true);
            this.CreateReference("System.dll", true);
            this.CreateReference("System.Windows.Forms.dll", true);
            this.CreateReference("System.Data.dll", true);
            this.CreateReference("System.Drawing.dll", true);
            this.CreateReference("System.XML.dll", true);
            // These two names have no colon, so CreateReference resolves them next to the
            // executing assembly.
            this.CreateReference("CalnoVik.Licensing.dll");
            this.CreateReference("CalnoVik.Common.dll");

            scripts = new List<string>();
            globalObjects = new Dictionary<string, object>();
            scriptingUtility = new ScriptingUtility();

            // Registered last, after globalObjects exists, so every compile publishes Util unless
            // a caller replaces it with another instance.
            this.CreateGlobalItem("Util", scriptingUtility);
        }

        #endregion
    }

    /// <summary>
    /// Holds a theme name fixed at construction and an arbitrary value that callers can read and
    /// replace.
    /// </summary>
    public class Current
    {
        public Current(string themeName)
        {
            this.themeName = themeName;
        }

        private object holdValue;
        public object HoldValue
        {
            get { return holdValue; }
            set { holdValue = value; }
        }

        private string themeName = null;
        public string ThemeName
        {
            get { return themeName; }
        }

    }

}
