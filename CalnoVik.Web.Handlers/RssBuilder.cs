/*
 * Handles an RSS request by picking an RSSCreator subclass from the type query value; that same
 * value later selects the file patterns too. If the folder is unchanged since the Last-Modified
 * server variable, the reply is 304 with no body. A missing or unknown type throws.
 */
using System;
using System.IO;
using System.Reflection;
using CalnoVik.Common;
using CalnoVik.Configuration;

namespace CalnoVik.Web.Handlers
{
	public class RssBuilder : CustomWebHandler
	{
		public RssBuilder(HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition): base(context, settingsManager, definition){}

		public override void ProcessRequest()
		{
			DateTime lastModified = DateTime.MinValue;
			if ( this.context.Request.ServerVariables["Last-Modified"] != null )
			{
				lastModified = Convert.ToDateTime(this.context.Request.ServerVariables["Last-Modified"]);
			}

			FileSystemDetail detail = new DirectoryDetail(new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder));
			// HasChanged is given the client's time, and when it reports no change the handler
			// returns before any creator is built.
			if ( !detail.HasChanged(lastModified, true) )
			{
				this.context.Response.StatusCode = StatusCode.NotModified;
				return;
			}

			Assembly assembly = Assembly.GetExecutingAssembly();
			string type = null;
			if ( context.Request.QueryString["type"] != null && context.Request.QueryString["type"].Length == 1 && context.Request.QueryString["type"][0].Length > 1 )
			{
				type = context.Request.QueryString["type"][0];
			}

			if ( type != null )
			{
				// The value "audio" or "AUDIO" becomes "RSSAudioCreator", and "photo" and "video"
				// name the other two creators.
				type = "RSS" + type.Substring(0, 1).ToUpper() + type.Substring(1).ToLower() + "Creator";
			}
			if ( type == null || assembly.GetType("CalnoVik.Web.Handlers." + type) == null )
			{
				throw new Exception("Either the type of RSS Builder was not specified or was invalid.");
			}

			object[] args = new object[] { this.context, lastModified };
			RSSCreator creator = (RSSCreator) assembly.CreateInstance("CalnoVik.Web.Handlers." + type, false, BindingFlags.CreateInstance, null, args, null, null);
			creator.Create();
		}
	}
}
