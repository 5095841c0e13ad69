using System.Collections;

namespace CalnoVik.Web
{
    /// <summary>
    /// The queue of connections waiting to be processed: the listener thread
    /// adds to it and the connection manager's threads take from it.
    /// </summary>
    internal class HttpConnectionPool
    {
        #region Fields

        private Queue connections;

        #endregion

        #region Constructors & Destructors

        public HttpConnectionPool()
        {
            connections = new Queue();
        }

        #endregion

        #region Public Methods

        #region Enqueue

        public void Enqueue(HttpConnection connection)
        {
            lock(connections.SyncRoot)
            {
                connections.Enqueue(connection);
            }
        }
        #endregion

        #region Dequeue

        /// <summary>
        /// Takes the oldest connection; throws InvalidOperationException if there is none.
        /// </summary>
        public HttpConnection Dequeue()
        {
            lock(connections.SyncRoot)
            {
                return (HttpConnection)connections.Dequeue();
            }
        }
        #endregion

        #endregion

        #region Properties

        #region Count

        public int Count
        {
            get
            {
                lock(connections.SyncRoot)
                {
                    return connections.Count;
                }
            }
        }
        #endregion

        #region SyncRoot

        /// <summary>
        /// Lock this to check Count and Dequeue as one step.
        /// </summary>
        public object SyncRoot
        {
            get { return connections.SyncRoot; }
        }
        #endregion

        #endregion
    }
}
