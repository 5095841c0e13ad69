/*
 * Appends timestamped lines to a log file named after the entry assembly's path plus ".log". The
 * exception overload builds a banner-delimited report of message, source, inner-exception messages
 * and stack trace, then logs it with the Exception type. The plain string overload logs with the
 * Information type.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

namespace IXRANEX.Common
{
	public class Publisher
	{
		public static void PublishMessage(Exception e)
		{
			StringBuilder output = new StringBuilder(100);

			//message
			output.Append("\r\n\r\n************************************************************************" + 
						  "\r\n*---  Message - Occurred " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + 
						  "\r\n*********************************\r\n" + e.Message);
			
			//source
			if (e.Source != null)
			{
				output.Append("\r\n\r\n*********************************" +
							  "\r\n*---  Source" +
						      "\r\n*********************************\r\n" + e.Source);
			}
			
			//inner exception
			Exception inner = e.InnerException;
			if (inner != null)
			{
				output.Append("\r\n\r\n*********************************" +
							  "\r\n*---  Inner Exception");
				// Walks the whole inner chain under one shared heading, recording messages only,
				// not their stack traces.
				while (inner != null)
				{
					output.Append("\r\n*********************************\r\n" + inner.Message);
					
					inner = inner.InnerException;
				}
			}
			
			//stack trace
			if (e.StackTrace != null)
			{
				output.Append("\r\n\r\n*********************************" +
							  "\r\n*---  Stack Trace" +
							  "\r\n*********************************\r\n" + e.StackTrace);
			}
			
			// The report starts with blank lines, so the timestamp prefix stands on its own line
			// above the banner.
			Publisher.PublishMessage(output.ToString(), MessageType.Exception);
		}
		
		public static void PublishMessage(string message)
		{
			Publisher.PublishMessage(message, MessageType.Information);
		}
		
		public static void PublishMessage(string message, MessageType messageType)
		{
			try
			{
				// The file is opened and closed per message. Any write failure is swallowed,
				// including a null entry assembly, so logging does not throw to the caller.
				TextWriter tw = File.AppendText(Assembly.GetEntryAssembly().Location + ".log");
				// The enum prints by name, e.g. "(Exception)".
				tw.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " (" + messageType + ") - " + message);
				tw.Close();
			}
			catch {}
		}
	}

	public enum MessageType
	{
		Information = 0,
		Warning = 1,
		Exception = 2
	}
}
