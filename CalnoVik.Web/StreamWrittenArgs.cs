using System;

namespace CalnoVik.Web
{
    /// <summary>
    /// Passed with the StreamWritten event of a BufferedNetworkStream.
    /// </summary>
    internal class StreamWrittenArgs : EventArgs
    {
        #region Fields

        private bool buffered;

        #endregion

        #region Constructors & Destructors

        internal StreamWrittenArgs(bool buffered)
        {
            this.buffered = buffered;
        }

        #endregion

        #region Properties

        #region Buffered

        /// <summary>
        /// True if the data is kept in memory; false if it goes straight to the client.
        /// </summary>
        public bool Buffered
        {
            get { return buffered; }
        }
        #endregion

        #endregion
    }
}
