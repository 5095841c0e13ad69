/*
 * Builds the settings for one web client from a list of configuration sections. SetValues picks
 * the section named "default" and one custom section matched by an override name or by a
 * user-agent keyword. It applies the default section first and the custom section second, so the
 * custom values overwrite the defaults. Each section sets the theme, friendly name and maximum
 * size. When a handler name is given, each section also merges that handler's key/value settings
 * and the file-type patterns. The results are exposed as read-only properties.
 */
using System;
using System.Collections.Specialized;
using CalnoVik.Configuration;

namespace CalnoVik.Web
{
    /// <summary>
    /// Handles the setting of web client specific settings
    /// </summary>
    public class ClientSettings
    {
        #region Fields

        #region Constants

        private const string DefaultFriendlyName = "browser";

        #endregion

        #region FileTypeSettings

        protected FileTypeSettings fileTypeSettings;

        #endregion

        #region Handler Settings

        protected NameValueCollection customHandlerSettings;

        #endregion

        #region Theme Settings

        protected string defaultThemeName;

        #endregion

        #region Image Settings

        /// <summary>
        /// Stay 0 unless a chosen section supplies width or height.
        /// </summary>
        protected int maxWidth,
            maxHeight;

        #endregion

        #region Name

        /// <summary>
        /// clientName is set only from a matched custom section and stays null otherwise.
        /// </summary>
        protected string clientName;
        protected string friendlyName;

        #endregion

        #endregion

        #region Constructors & Destructors

        internal ClientSettings(string virtualDirectory, SettingsList clientSettingsList, string handler, string userAgent, string overrideClient)
        {
            SetValues(virtualDirectory, clientSettingsList, handler, userAgent, overrideClient);
        }

        #endregion

        #region Protected Methods

        #region SetValues

        protected void SetValues(string virtualDirectory, SettingsList clientSettingsList, string handler, string userAgent, string overrideClient)
        {
            Settings defaultClientSettings = null, customClientSettings = null;

            friendlyName = DefaultFriendlyName;
            // Case-insensitive keys let differently cased keys from the default and custom
            // sections land in one entry.
            customHandlerSettings = new NameValueCollection(StringComparer.CurrentCultureIgnoreCase);
            fileTypeSettings = new FileTypeSettings(virtualDirectory);

            foreach (Settings clientSettings in clientSettingsList)
            {
                // "default" matches in any case. Because of the else-if, that section is never
                // taken as the custom one.
                if (clientSettings["name"] != null && clientSettings["name"].ToLower() == "default")
                {
                    defaultClientSettings = clientSettings;
                }
                else if ((overrideClient == null && (clientSettings["userAgentKeyword"] != null
                    && userAgent != null && userAgent.IndexOf(clientSettings["userAgentKeyword"]) > -1))
                    || (overrideClient != null && clientSettings["name"] != null
                    && clientSettings["name"] == overrideClient))
                {
                    // With overrideClient set, only an exact, case-sensitive name match counts.
                    // Otherwise the section's userAgentKeyword must occur in the user agent, and
                    // IndexOf is case-sensitive. A later match replaces an earlier one until the
                    // loop stops: with [A(keyword "Mozilla"), default, B] the loop breaks after
                    // default, so B is never examined.
                    customClientSettings = clientSettings;
                    clientName = clientSettings["name"];
                }

                // Stop once both sections are found, which freezes whichever custom match came
                // first.
                if (defaultClientSettings != null && customClientSettings != null)
                {
                    break;
                }
            }

            // Default first, then custom, so custom values overwrite defaults key by key.
            if (defaultClientSettings != null)
            {
                SetValuesPerSection(defaultClientSettings, handler);
            }

            if (customClientSettings != null)
            {
                SetValuesPerSection(customClientSettings, handler);
            }
        }

        /// <summary>
        /// Each file type needs both patterns. Entries are stored by section name, so a custom
        /// section replaces a same-named default. An incomplete entry throws, leaving earlier
        /// entries already applied.
        /// </summary>
        protected void SetValuesForFileTypes(SettingsList fileTypes, string handler)
        {
            FileTypeSetting fileTypeSetting;

            foreach (Settings fileType in fileTypes)
            {
                if (fileType["filePattern"] == null || fileType["thumbnailFilePattern"] == null)
                {
                    throw new Exception("A file type was present but incomplete.  All properties " +
                        "must be present for file type settings.  Use the Configuration Utility to update " +
                        "the file types and complete them.");
                }

                // Semicolon-separated patterns become arrays; for example "*.jpg;*.jpeg" gives two
                // elements.
                fileTypeSetting = new FileTypeSetting(fileType["filePattern"].Split(';'), fileType["thumbnailFilePattern"].Split(';'));

                if (fileTypeSettings.ContainsKey(fileType.Name))
                {
                    fileTypeSettings[fileType.Name] = fileTypeSetting;
                }
                else
                {
                    fileTypeSettings.Add(fileType.Name, fileTypeSetting);
                }
            }
        }

        /// <summary>
        /// Only the first section whose name matches the handler, ignoring case, is used. All of
        /// its keys, the "name" key included, are copied into customHandlerSettings, overwriting
        /// values from an earlier section.
        /// </summary>
        protected void SetValuesForHandler(SettingsList customHandlers, string handler)
        {
            string[] keys;

            foreach (Settings customHandler in customHandlers)
            {
                if (customHandler != null && customHandler["name"].ToLower() == handler.ToLower())
                {
                    keys = customHandler.AllKeys;
                    foreach (string key in keys)
                    {
                        // NameValueCollection.Add would append to an existing value rather than
                        // replace it, so the indexer set is used when a value is already present.
                        if (customHandlerSettings[key] == null)
                        {
                            customHandlerSettings.Add(key, customHandler[key]);
                        }
                        else
                        {
                            customHandlerSettings[key] = customHandler[key];
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Internal method to set the values for a given client settings section
        /// </summary>
        /// <param name="clientSettings">The client settings section to read the values from</param>
        /// <param name="handler">The name of the handler whose custom settings are read</param>
        protected void SetValuesPerSection(Settings clientSettings, string handler)
        {
            // Only keys present in the section overwrite the fields, so values from an earlier
            // section survive when keys are absent.
            if (clientSettings["defaultTheme"] != null)
            {
                defaultThemeName = clientSettings["defaultTheme"];
            }

            if (clientSettings["friendlyName"] != null)
            {
                friendlyName = clientSettings["friendlyName"];
            }

            if (clientSettings["width"] != null)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text.
                maxWidth = Convert.ToInt32(clientSettings["width"]);
            }

            if (clientSettings["height"] != null)
            {
                maxHeight = Convert.ToInt32(clientSettings["height"]);
            }

            // Without a handler, child sections are skipped entirely, including file types, so
            // fileTypeSettings keeps only what its constructor produced.
            if (handler != null)
            {
                foreach (Settings settings in clientSettings.ChildList)
                {
                    if (settings.Name == "customHandlers")
                    {
                        SetValuesForHandler(settings.ChildList, handler);
                    }
                    else if (settings.Name == "fileTypes")
                    {
                        SetValuesForFileTypes(settings.ChildList, handler);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Properties

        #region Name

        public string ClientName
        {
            get { return clientName; }
        }

        #endregion

        #region CustomHandlerSettings

        public NameValueCollection CustomHandlerSettings
        {
            get { return customHandlerSettings; }
        }

        #endregion

        #region DefaultThemeName

        public string DefaultThemeName
        {
            get { return defaultThemeName; }
        }

        #endregion

        #region FileTypeSettings

        /// <summary>
        /// The web client's FileTypeSettings
        /// </summary>
        public FileTypeSettings FileTypeSettings
        {
            get { return fileTypeSettings; }
        }
        #endregion

        #region FriendlyName

        /// <summary>
        /// The web client's friendly name; defaults to "browser" if not otherwise specified
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyName; }
        }

        #endregion

        #region MaxHeight

        public int MaxHeight
        {
            get { return maxHeight; }
        }

        #endregion

        #region MaxWidth

        /// <summary>
        /// The web client's maximum display width
        /// </summary>
        public int MaxWidth
        {
            get { return maxWidth; }
        }

        #endregion

        #endregion
    }
}
