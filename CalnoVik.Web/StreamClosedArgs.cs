using System;

namespace CalnoVik.Web
{
    /// <summary>
    /// Passed with the StreamClosed event of a BufferedNetworkStream.
    /// </summary>
    internal class StreamClosedArgs : EventArgs
    {
    }
}
