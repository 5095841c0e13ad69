using System;
using System.Collections;

namespace CalnoVik.Web
{
    /// <summary>
    /// The FileTypeSetting of a client for each file type name (photo, audio,
    /// video, file, ...), and the one for the requested virtual directory.
    /// </summary>
    public class FileTypeSettings
    {
        #region Fields

        private Hashtable settings;
        private string virtualDirectory;

        #endregion

        #region Constructors & Destructors

        internal FileTypeSettings(string virtualDirectory)
        {
            this.virtualDirectory = virtualDirectory;
            settings = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Public Methods

        #region Add

        public void Add(string key, FileTypeSetting setting)
        {
            settings.Add(key, setting);
        }
        #endregion

        #region ContainsKey

        public bool ContainsKey(string key)
        {
            return settings.ContainsKey(key);
        }
        #endregion

        #endregion

        #region Properties

        #region Indexer

        /// <summary>
        /// The setting for a file type name, or null if there is none; a null
        /// name gives Current.
        /// </summary>
        public FileTypeSetting this[string key]
        {
            get
            {
                if(key == null) return Current;
                return (FileTypeSetting)settings[key];
            }
            set { settings[key] = value; }
        }
        #endregion

        #region Current

        /// <summary>
        /// The setting for the requested virtual directory; one without patterns
        /// if the directory has none.
        /// </summary>
        public FileTypeSetting Current
        {
            get
            {
                FileTypeSetting current = null;
                if(virtualDirectory != null)
                    current = (FileTypeSetting)settings[virtualDirectory];
                if(current == null)
                    current = new FileTypeSetting(null, null);
                return current;
            }
        }
        #endregion

        #endregion
    }
}
