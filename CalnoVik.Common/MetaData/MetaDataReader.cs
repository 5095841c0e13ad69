using System;
using System.IO;
using System.Collections.Specialized;
using System.Reflection;

namespace CalnoVik.Common.MetaData
{
	/// <summary>
	/// Read a retrieves meta-data from a file.
	/// </summary>
	public abstract class MetaDataReader
	{
        protected NameValueCollection metaItems;

        /// <summary>
        /// Reads the file during construction, so subclasses must be ready before base construction
        /// ends.
        /// </summary>
        public MetaDataReader(string filename)
		{
            metaItems = new NameValueCollection();
            ReadMetaDataFile(filename);
        }

        protected abstract void ReadMetaData(BinaryReader reader);

        /// <summary>
        /// Open or read errors are swallowed; the reader then has no items, never an exception.
        /// </summary>
        protected void ReadMetaDataFile(string filename)
        {
            FileStream fs = null;
            BinaryReader reader = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new BinaryReader(fs);
                ReadMetaData(reader);
            }
            catch
            {}
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        public NameValueCollection MetaItems
        {
            get { return metaItems; }
        }

        /// <summary>
        /// Builds the reader type name from the content type with slashes removed, e.g. "video/mp4"
        /// gives VideoMP4MetaDataReader; the lookup ignores case. Returns null for unregistered
        /// types or when no such class exists.
        /// </summary>
        public static MetaDataReader GetContentTypeMetaDataReader(string filename)
        {
            string contentType = FileObject.GetContentType(filename);
            MetaDataReader reader = null;
            if (contentType != null)
            {
                Assembly current = System.Reflection.Assembly.GetExecutingAssembly();
                object[] arguments = { filename };
                reader = (MetaDataReader) current.CreateInstance("CalnoVik.Common.MetaData." + 
                    contentType.Replace("/", "") + "MetaDataReader", 
                    true, BindingFlags.CreateInstance, null, arguments, null, null);
            }
            return reader;
        }

        /// <summary>
        /// Returns null when no reader exists or the item was not found.
        /// </summary>
        public static string GetMetaData(string filename, string itemName)
        {
            MetaDataReader reader = MetaDataReader.GetContentTypeMetaDataReader(filename);
            string text = null;
            if (reader != null)
            {
                text = reader.MetaItems[itemName];
            }
            return text;
        }
    }
}
