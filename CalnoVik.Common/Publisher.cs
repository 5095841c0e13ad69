using System;
using System.Reflection;
using System.IO;
using System.Text;
using CalnoVik.Common;
using System.Collections;

namespace CalnoVik.Common
{
	public class Publisher
	{
        /// <summary>
        /// Formats the message, source, each nested inner exception message and the stack trace
        /// into one block, logged as an Exception entry.
        /// </summary>
        public static void PublishMessage(Exception e)
		{
            StringBuilder message = new StringBuilder(100);
            message.Append("\r\n" +
                "\r\n" +
                "************************************************************************\r\n" +
                "*---  Message - Occurred " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "\r\n" +
                "*********************************\r\n" + 
                e.Message);

			if (e.Source != null)
			{
                message.Append("\r\n" +
                    "\r\n" +
                    "*********************************\r\n" +
                    "*---  Source\r\n" +
                    "*********************************\r\n" + 
                    e.Source);
			}

            Exception innerException = e.InnerException;
			if (innerException != null)
			{ 
                message.Append("\r\n" +
                    "\r\n" +
                    "*********************************\r\n" +
                    "*---  Inner Exception");

                // Walks the whole inner-exception chain, innermost last.
                while (innerException != null)
                {
                    message.Append("\r\n" +
                        "*********************************\r\n" + 
                        innerException.Message);

                    innerException = innerException.InnerException;
                }
			}

			if (e.StackTrace != null)
			{
                message.Append("\r\n" +
                    "\r\n" +
                    "*********************************\r\n" + 
                    "*---  Stack Trace\r\n" +
                    "*********************************\r\n" + 
                    e.StackTrace);
			}

            PublishMessage(message.ToString(), MessageType.Exception);
        }

        public static void PublishMessage(string message)
        {
            PublishMessage(message, MessageType.Information);
        }

        /// <summary>
        /// Appends one timestamped line to a log file named after the entry assembly plus ".log".
        /// Any failure is swallowed, so logging never throws to the caller.
        /// </summary>
        public static void PublishMessage(string message, MessageType messageType)
        {
            try
            {
                // GetEntryAssembly can return null when called from unmanaged or hosted code,
                // which lands in the catch and nothing is written.
                string outputPath = Assembly.GetEntryAssembly().Location + ".log";
                TextWriter writer = File.AppendText(outputPath);
                writer.WriteLine(
                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                    " (" + messageType.ToString() + ") - " +
                    message);
                writer.Close();
            }
            catch
            {}
        }
    }
}
