using System;
using System.IO;
using System.Net.Sockets;

namespace CalnoVik.Web
{
    /// <summary>
    /// The response stream over the client's socket. Buffered, the data is kept
    /// in memory (it can be measured, read and sought) until the response sends
    /// it; unbuffered, it goes straight to the socket, and StreamWritten is raised
    /// once before the first byte so that the header can be sent first.
    /// </summary>
    internal class BufferedNetworkStream : Stream
    {
        #region Fields

        private Socket socket;
        private bool buffered;
        private MemoryStream buffer;
        private bool written;

        #endregion

        #region Events

        public event StreamWrittenEventHandler StreamWritten;
        public event StreamClosedEventHandler StreamClosed;

        #endregion

        #region Constructors & Destructors

        public BufferedNetworkStream(Socket socket, bool buffered)
        {
            this.socket = socket;
            this.buffered = buffered;
            buffer = new MemoryStream();
        }

        #endregion

        #region Properties

        #region Buffered

        public bool Buffered
        {
            get { return buffered; }
            set { buffered = value; }
        }
        #endregion

        public override bool CanRead
        {
            get { return buffered; }
        }

        public override bool CanSeek
        {
            get { return buffered; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return GetBuffer().Length; }
        }

        public override long Position
        {
            get { return GetBuffer().Position; }
            set { GetBuffer().Position = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The memory behind a buffered stream; an unbuffered one has none.
        /// </summary>
        private MemoryStream GetBuffer()
        {
            if(!buffered)
                throw new NotSupportedException("The stream is not buffered.");
            return buffer;
        }

        #endregion

        #region Public Methods

        public override void Close()
        {
            if(StreamClosed != null)
                StreamClosed(this, new StreamClosedArgs());
            base.Close();
        }

        /// <summary>
        /// Sends nothing: buffered data is sent by the response, unbuffered data
        /// has already gone.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return GetBuffer().Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return GetBuffer().Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            GetBuffer().SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if(buffered)
            {
                this.buffer.Write(buffer, offset, count);
            }
            else
            {
                if(!written)
                {
                    written = true;
                    if(StreamWritten != null)
                        StreamWritten(this, new StreamWrittenArgs(false));
                }
                socket.Send(buffer, offset, count, SocketFlags.None);
            }
        }

        #endregion
    }
}
