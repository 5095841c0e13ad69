/*
 * Serves a playlist for the requested file's folder: if the folder reports no change since the
 * request's date it returns not-modified. Otherwise it turns the "format" query value into a
 * creator class name, builds that class by reflection and lets it write the output.
 */
using System;
using System.IO;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers {

	public class PlaylistBuilder : CustomWebHandler
	{

		/// <summary>
		/// Creates the standard arguments for the constructor.
		/// </summary>
		/// <param name="context">Context of the WebHandler.</param>
		/// <param name="settingsManager">Configuration settings.</param>
		/// <param name="definition">Definition of the WebHandler.</param>
		public PlaylistBuilder(HttpContext context,
								CalnoVik.Configuration.SettingsManager settingsManager,
								CustomHandlerDefinition definition) : base(context,
																			settingsManager,
																			definition)
		{
		}

		public override void ProcessRequest()
		{
			// MinValue stays when no date is sent, so the change check compares against the
			// earliest time.
			DateTime ifModifiedSince = DateTime.MinValue;
			if (context.Request.ServerVariables["Last-Modified"] != null)
			{
				ifModifiedSince = Convert.ToDateTime(context.Request.ServerVariables["Last-Modified"]);
			}

			CalnoVik.Common.FileSystemDetail dir = new CalnoVik.Common.DirectoryDetail(new DirectoryInfo(context.Request.RequestedFile.LocalFolder));
			if (!dir.HasChanged(ifModifiedSince,true))
			{
				context.Response.StatusCode = StatusCode.NotModified;
				return;
			}

			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

			string type = null;
			if (context.Request.QueryString["format"] != null)
			{	// Make sure it is only one (and only the first)
				string[] queryValues = context.Request.QueryString["format"];
				// More than one value, or a value under two characters, leaves type null and ends
				// in the exception below.
				if ((queryValues.Length == 1) && (queryValues[0].Length > 1))
				{
					type = queryValues[0];
				}
			}
			if (type != null)
			{
				// Case is normalised and a suffix appended, e.g. "xYZ" becomes "XyzCreator", so
				// any client casing finds the class.
				type = type.Substring(0, 1).ToUpper() + type.Substring(1).ToLower() + "Creator";
			}
			// Checked first because CreateInstance would otherwise yield null for an unknown name.
			if ((type == null) || (assembly.GetType("IXRANEX.Web.Handlers." + type) == null))
			{
				throw new Exception("Either the type of Playlist Builder was not specified or was invalid.");
			}

			MediaListCreator creator;
			object[] arguments= new object[2];
			arguments[0]=context;
			arguments[1]=ifModifiedSince;
			// The class needs a constructor taking the context, then the date, and must derive
			// from MediaListCreator or the cast throws.
			creator = (MediaListCreator)assembly.CreateInstance("IXRANEX.Web.Handlers." + type, false, System.Reflection.BindingFlags.CreateInstance, null, arguments, null, null);
			// Provide output
			creator.Create();
		}
	}
}
