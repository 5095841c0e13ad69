/*
 * Serves an RSS feed for the requested folder by the same steps as the playlist handler. It
 * answers not-modified when nothing changed. Otherwise it builds a creator from the "type" query
 * value, prefixed with "RSS", and lets it write the feed.
 */
using System;
using System.IO;
using System.Reflection;
using CalnoVik.Common;
using CalnoVik.Configuration;
using CalnoVik.Web;
using IXRANEX.Web.Handlers;

namespace IXRANEX.Web.Handlers {
	public class RssBuilder : CustomWebHandler {
		public RssBuilder(HttpContext context, CalnoVik.Configuration.SettingsManager settingsManager, CustomHandlerDefinition definition) : base(context, settingsManager, definition) {
		}
		public override void ProcessRequest() {
			System.DateTime ifModifiedSince = System.DateTime.MinValue;
			// Without this date, MinValue is used, so the folder is compared against the earliest
			// time.
			if(context.Request.ServerVariables["Last-Modified"] != null) {
				ifModifiedSince = System.Convert.ToDateTime(context.Request.ServerVariables["Last-Modified"]);
			}
			FileSystemDetail dir = new DirectoryDetail(new System.IO.DirectoryInfo(context.Request.RequestedFile.LocalFolder));
			if(!dir.HasChanged(ifModifiedSince, true)) {
				context.Response.StatusCode = StatusCode.NotModified;
				return ;
			}
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			string type = null;
			if(context.Request.QueryString["type"] != null) {
				// Make sure it is only one (and only the first)
				System.String[] queryValues = context.Request.QueryString["type"];
				// Only a single value of at least two characters is used; anything else reaches
				// the exception below.
				if((queryValues.Length == 1) && (queryValues[0].Length > 1)) {
					type = queryValues[0];
				}
			}
			if(type != null) {
				// For example "news" becomes "RSSNewsCreator", whatever its original casing.
				type = "RSS" + type.Substring(0, 1).ToUpper() + type.Substring(1).ToLower() + "Creator";
			}
			if((type == null) || (assembly.GetType("IXRANEX.Web.Handlers." + type) == null)) {
				throw new System.Exception("Either the type of RSS Builder was not specified or was invalid.");
			}
			RSSCreator creator;
			System.Object[] arguments = new System.Object[2];
			arguments[0] = context;
			arguments[1] = ifModifiedSince;
			// The created class must take the context and date in that order and derive from
			// RSSCreator.
			creator = (RSSCreator)assembly.CreateInstance("IXRANEX.Web.Handlers." + type, false, System.Reflection.BindingFlags.CreateInstance, null, arguments, null, null);
			// Provide output
			creator.Create();
		}
	}
}
