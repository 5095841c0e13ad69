/*
 * Tracks remote clients under string keys and limits how many distinct non-local clients may be
 * active at the same time. Each ClientConnection records when its current session began and when
 * it was last seen, and it counts as timed out 1800 seconds after its last contact.
 * ClientConnections.Add gives each connection a back-reference, so Connected can ask the
 * collection whether it is valid. The collection answers by counting other non-local entries whose
 * sessions started earlier and still overlap. Connected has to be called on every contact to keep
 * the timestamps current, and a connection never passed to Add always gets false from it.
 */
using System;
using System.Collections;
using System.Net;

namespace CalnoVik.Web
{
    public class ClientConnection
    {
        #region Fields

        #region Constants
        /// <summary>
        /// Timeout in seconds (30 minutes), measured from lastConnectionTime by HasTimedOut.
        /// </summary>
        private const int timeout = 1800;
        #endregion

        #region Other

        private IPEndPoint remoteEndPoint;
        private bool isLocal;
        /// <summary>
        /// MinValue means the client has never called Connected, and ConnectionIsValid accepts that
        /// case outright; HasTimedOut is also true for MinValue, so the first Connected call starts
        /// a session.
        /// </summary>
        private DateTime firstConnectionTime = DateTime.MinValue;
        private DateTime lastConnectionTime = DateTime.MinValue;
        /// <summary>
        /// Null until ClientConnections.Add sets it.
        /// </summary>
        private ClientConnections connections;
        #endregion
     
        #endregion

        #region Constructors & Destructors

        public ClientConnection(IPEndPoint remoteEndPoint)
        {
            this.remoteEndPoint = remoteEndPoint;
            // For a non-loopback address this resolves the local host name through DNS, so
            // constructing a connection can wait on a lookup.
            SetIsLocal();
        }

        #endregion

        #region Public Methods

        #region ConnectedBefore
        /// <summary>
        /// True when this session started before the other's and was still alive after the other
        /// started. A timed-out receiver returns false. If only the argument has timed out, the
        /// comparison is skipped and the result stays true. Example: this first 10:00, last 10:20,
        /// other first 10:05 gives true; other first 10:25 fails the last-time test and gives
        /// false. A connection compared with itself gives false, because first &lt; first never
        /// holds.
        /// </summary>
        public bool ConnectedBefore(ClientConnection connection)
        {
            bool connectedBefore = !HasTimedOut;
            if(connectedBefore && !connection.HasTimedOut)
                connectedBefore = firstConnectionTime.CompareTo(
                    connection.firstConnectionTime) < 0 
                    && lastConnectionTime.CompareTo(
                    connection.firstConnectionTime) > 0;
            return connectedBefore;
        }
        #endregion
        #endregion

        #region Internal Methods
        #region Connected
        /// <summary>
        /// Validity is checked before the timestamps change, so the very first call still sees
        /// FirstConnectionTime as MinValue and passes. The timestamps are refreshed even when the
        /// result is false, so a rejected client keeps its session alive. After a timeout, the
        /// session start is reset to now.
        /// </summary>
        internal bool Connected()
        {
            bool connected = connections != null &&
                connections.ConnectionIsValid(this);
            if(HasTimedOut)
                firstConnectionTime = DateTime.Now;
            lastConnectionTime = DateTime.Now;
            return connected;
        }
        #endregion
        #endregion

        #region Private Methods
        #region SetIsLocal
        private void SetIsLocal()
        {
            // A textual IPv4 loopback match is accepted directly; otherwise the remote address is
            // compared with every address the local host name resolves to.
            isLocal = remoteEndPoint.Address.ToString() == "127.0.0.1";
            if(!isLocal)
            {
                IPAddress[] ipAddresses;
                ipAddresses = Dns.GetHostEntry(
                    Dns.GetHostName()).AddressList;
                foreach(IPAddress ipAddress in ipAddresses)
                {
                    // isLocal is overwritten on each pass, so the break keeps the first true
                    // result.
                    isLocal = ipAddress.Equals(remoteEndPoint.Address);
                    if(isLocal) break;
                }
            }
        }
        #endregion

        #endregion

        #region Properties

        #region FirstConnectionTime

        public DateTime FirstConnectionTime
        {
            get {return firstConnectionTime;}
        }
        #endregion

        #region IsLocal

        public bool IsLocal
        {
            get {return isLocal;}
        }
        #endregion

        #region LastConnectionTime

        public DateTime LastConnectionTime
        {
            get { return lastConnectionTime; }
        }
        #endregion

        #region RemoteEndPoint
        public IPEndPoint RemoteEndPoint
        {
            get { return remoteEndPoint; }
        }
        #endregion

        #region HasTimedOut

        public bool HasTimedOut
        {
            get
            {
                return lastConnectionTime.AddSeconds(
                    ClientConnection.timeout) < DateTime.Now;
            }
        }
        #endregion
        #region Connections

        internal ClientConnections Connections
        {
            get { return connections; }
            set {connections = value;}
        }
        #endregion

        #endregion
    }
    /// <summary>
    /// Keyed collection of ClientConnection objects backed by a Hashtable, which also enforces the
    /// maxConnections limit through ConnectionIsValid.
    /// </summary>
    public class ClientConnections
    {
        #region Fields
        private int maxConnections;
        private Hashtable connections;
        #endregion

        #region Constructors & Destructors

        public ClientConnections(int maxConnections)
        {
            connections = new Hashtable();
            this.maxConnections = maxConnections;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Hashtable returns null for an unknown key, so this indexer does too.
        /// </summary>
        public ClientConnection this[string key]
        {
            get { return (ClientConnection)connections[key]; }
        }
        #region Add

        public void Add(string key, ClientConnection connection)
        {
            // Hashtable.Add throws on a duplicate key, and the back-reference below is then never
            // set.
            connections.Add(key, connection);
            connection.Connections = this;
        }
        #endregion

        #region Clear
        /// <summary>
        /// Clear all current connections
        /// </summary>
        public void Clear()
        {
            connections.Clear();
        }

        /// <summary>
        /// Clear all current connections that haven't connected 
        /// since the date specified
        /// </summary>
        public void Clear(DateTime olderThanTime)
        {
            // Keys are copied first because removing entries while enumerating Keys would throw.
            string[] keys = new string[connections.Keys.Count];
            connections.Keys.CopyTo(keys,0);
            foreach(string key in keys)
                if(this[key].LastConnectionTime.CompareTo(
                    olderThanTime) < 0)
                    connections.Remove(key);
        }
        #endregion

        #region ContainsKey

        public bool ContainsKey(string key)
        {
            return connections.ContainsKey(key);
        }
        #endregion

        #region Remove

        public void Remove(string key)
        {
            connections.Remove(key);
        }
        #endregion

        #endregion
        #region Internal Methods
        #region ConnectionIsValid

        /// <summary>
        /// A first-ever or local connection is always valid. Otherwise the method counts non-local
        /// entries whose key differs from the remote IP text and that ConnectedBefore the current
        /// one, and the connection is valid only while that count is below maxConnections. Example:
        /// with maxConnections 2 and two earlier overlapping remote clients, the count is 2, 2 &gt;
        /// 2 is false, and the connection is rejected.
        /// </summary>
        internal bool ConnectionIsValid(ClientConnection currentConnection)
        {
            bool connectionIsValid;
            connectionIsValid = currentConnection.FirstConnectionTime == 
                DateTime.MinValue;
            if(!connectionIsValid)
                connectionIsValid = currentConnection.IsLocal;
            if(!connectionIsValid)
            {
                string remoteIp = 
                    currentConnection.RemoteEndPoint.Address.ToString();
                int connectionCount = 0;
                foreach(string tmpKey in 
                    new ArrayList(connections.Keys))
                {
                    if(tmpKey != remoteIp
                        && !this[tmpKey].IsLocal 
                        && this[tmpKey].ConnectedBefore(
                        currentConnection)) connectionCount++;
                }
                // Hashtable is not guarenteed to be sorted according
                // to the time they were created so we have to count
                // the previous connections according to their
                // FirstConnectionTime
                connectionIsValid = maxConnections > connectionCount;
            }
            return connectionIsValid;
        }
        #endregion
        #endregion

        #region Properties

        #region Count
        public int Count
        {
            get { return connections.Count;}
        }
        #endregion

        #region ConnectedCount
        /// <summary>
        /// Counts every entry that has not timed out, local ones included, unlike the limit check.
        /// </summary>
        public int ConnectedCount
        {
            get
            {
                int connectedCount=0;
                foreach(string tmpKey in 
                    new ArrayList(connections.Keys))
                    if(!this[tmpKey].HasTimedOut)
                        connectedCount ++;
                return connectedCount;
            }
        }
        #endregion

        #region MaxConnections

        public int MaxConnections
        {
            get { return maxConnections; }
        }
        #endregion

        #endregion
    }
}
