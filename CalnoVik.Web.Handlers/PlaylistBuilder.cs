/*
 * Handles a playlist request by picking a MediaListCreator subclass from the format query value
 * and letting it write the response. If the folder has not changed since the request's
 * Last-Modified server variable, the reply is 304 with no body.
 */
using System;
using System.IO;
using System.Reflection;
using CalnoVik.Common;
using CalnoVik.Configuration;

namespace CalnoVik.Web.Handlers
{
	public class PlaylistBuilder : CustomWebHandler
	{
		public PlaylistBuilder(HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition): base(context, settingsManager, definition){}
		
		public override void ProcessRequest()
		{
			DateTime lastModified = DateTime.MinValue;
			if ( this.context.Request.ServerVariables["Last-Modified"] != null )
			{
				lastModified = Convert.ToDateTime(this.context.Request.ServerVariables["Last-Modified"]);
			}
			
			FileSystemDetail detail = new DirectoryDetail(new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder));
			if ( !detail.HasChanged(lastModified, true) )
			{
				this.context.Response.StatusCode = StatusCode.NotModified;
				return;
			}

			Assembly assembly = Assembly.GetExecutingAssembly();
			string format = null;
			if ( context.Request.QueryString["format"] != null && context.Request.QueryString["format"].Length == 1 && context.Request.QueryString["format"][0].Length > 1 )
			{
				format = context.Request.QueryString["format"][0];
			}

			if ( format != null )
			{
				// The value is capitalized and given a suffix, so "m3u" or "M3U" names the type
				// "M3uCreator" in this assembly's namespace.
				format = format.Substring(0, 1).ToUpper() + format.Substring(1).ToLower() + "Creator";
			}
			if ( format == null || assembly.GetType("CalnoVik.Web.Handlers." + format) == null )
			{
				throw new Exception("Either the type of Playlist Builder was not specified or was invalid.");
			}

			object[] args = new object[] { this.context, lastModified };
			// The chosen type needs a public constructor taking the context and a DateTime. The
			// creator tracks the newest write time starting from the time passed here.
			MediaListCreator creator = (MediaListCreator) assembly.CreateInstance("CalnoVik.Web.Handlers." + format, false, BindingFlags.CreateInstance, null, args, null, null);
			creator.Create();
		}
	}
}
