using System;

namespace CalnoVik.Common
{
	/// <summary>
	/// Identifies the type of message being sent.
	/// </summary>
	public enum MessageType
	{
		/// <summary>
		/// The value is written by name into each log line.
		/// </summary>
		Information = 0,
		Warning,
		Exception
	}
}
