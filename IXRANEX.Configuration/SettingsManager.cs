/*
 * Owns the whole tree of settings groups for one environment. A single translator, seeded with the
 * environment under the [%Environment%] placeholder, is handed to every group attached through
 * AttachSettings. Pluggable parsers read and write the tree. SetPath records each list under its
 * path so lookups can find lists by path, optional filter and key, each level narrowing to the
 * first match. Unknown paths and empty lists throw.
 */
using System;
using System.Collections;

namespace IXRANEX.Configuration {
    public sealed class SettingsManager {
        private string environment;
        /// <summary>
        /// Maps each path string to an ArrayList of every SettingsList registered under it, in
        /// registration order.
        /// </summary>
        private Hashtable paths;
		private SettingsList root;
        private SettingsTranslator translator;
		#region Constructors

        public SettingsManager() : this(null, null) {}
        public SettingsManager( string environment ) : this( environment, null ) {}
        public SettingsManager( string environment, string assemblyPath ) {
            this.environment = environment;
            this.paths = new Hashtable();
            // The translator is created once and shared, so a placeholder added to it applies to
            // every attached group.
            this.translator = new SettingsTranslator( null, assemblyPath );
            this.translator.Add( "[%Environment%]", environment );
        }
        #endregion
        #region Methods

        /// <summary>
        /// Appends the group to the parent list and gives it this manager's translator, which its
        /// reads depend on.
        /// </summary>
        public void AttachSettings( Settings newSettings, SettingsList parentList ) {
            parentList.Add( newSettings );
            newSettings.Translator = this.translator;
        }

        public Settings GetSettings( string path ) { return( GetSettings( path, null, null ) ); }
        public Settings GetSettings( string path, string filter ) { return( GetSettings( path, filter, null ) ); }
        public Settings GetSettings( string path, string filter, string key ) {
            SettingsList parentSettingsList = GetSettingsList( path, filter );
            Settings settings = null;
            if (parentSettingsList != null) {
                if (parentSettingsList.Count > 0) {
                    // With a key, takes the first entry the list returns for that key; without
                    // one, takes the list's first Settings.
                    settings = (key != null) ? parentSettingsList[key][0] : parentSettingsList[0];
                } else {
                    throw new Exception( "The SettingsList at the specified path does not contain any Settings objects." );
                }
            }
            return( settings );
        }

        public SettingsList GetSettingsList( string path ) { return( GetSettingsList( path, null ) ); }
        /// <summary>
        /// Returns the first list registered under the path after filtering; a filter that matches
        /// nothing yields an empty group, and this throws.
        /// </summary>
        public SettingsList GetSettingsList( string path, string filter ) {
            SettingsList settingsList = null;
            SettingsList[] lists = GetSettingsListGroup( path, filter );
            if (lists != null && lists.Length > 0) {
                settingsList = lists[0];
            } else {
                throw new Exception("Although the path exists, no SettingsList exists at that path.");
            }
            return( settingsList );
        }

        public SettingsList[] GetSettingsListGroup( string path ) { return( GetSettingsListGroup( path, null ) ); }
        public SettingsList[] GetSettingsListGroup( string path, string filter ) {
            ArrayList result = null;
			if (this.paths.ContainsKey( path )) {
                ArrayList lists = (ArrayList)this.paths[path];
                if (filter != null) {
                    result = new ArrayList();
                    foreach (SettingsList singleList in lists) {
                        // A list matches when its own Path is the lookup path plus a slash and the
                        // filter, so path "db" with filter "main" keeps only lists at "db/main".
                        if (path+"/"+filter == singleList.Path) { result.Add( singleList ); }
                    }
                } else {
                    result = lists;
                }
            } else {
                throw new Exception("No SettingsList exists at the specified path.");
            }
            return( (SettingsList[])result.ToArray( typeof( SettingsList ) ) );
        }

		public SettingsList ReadSettings(ISettingsParser settingsParser) {
            // The parser receives this manager and a null parent, and whatever list it returns
            // becomes Root.
            this.root = settingsParser.ReadSettings(this, null);
            return( this.root );
		}

		public void WriteSettings(ISettingsParser settingsParser) {
            settingsParser.WriteSettings(this);
        }

        /// <summary>
        /// Repeated paths accumulate rather than replace, so the first list registered under a path
        /// is the one GetSettingsList returns.
        /// </summary>
        internal void SetPath( SettingsList settingsList, string path ) {
            if (this.paths.ContainsKey( path )) {
                ((ArrayList)this.paths[path]).Add( settingsList );
            } else {
                ArrayList newList = new ArrayList();
                newList.Add( settingsList );
                this.paths.Add( path, newList );
            }
        }
        #endregion
        #region Properties

        public string Environment { get { return (this.environment); } }
		public SettingsList Root { get { return (this.root); } }
        public SettingsTranslator Translator { get { return (this.translator); } }
        #endregion
    }
}
