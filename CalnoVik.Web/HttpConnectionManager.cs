/*
 * Runs a fixed set of worker threads that keep taking connections from a shared pool, serve those
 * with waiting data, and put still-open ones back unless they have been idle past the session
 * timeout. Start must be called before any connection is processed. Stop clears the shared flag,
 * closes what is still queued and waits briefly for the workers.
 */
using System;
using System.Threading;

namespace CalnoVik.Web
{
  public class HttpConnectionManager
  {
    private const int MaxThreads = 10;
    /// <summary>
    /// In seconds, measured from the connection's LastConnected time.
    /// </summary>
    private const int SessionTimeout = 1200;

    private HttpConnectionPool connectionPool;
    private bool continueProcessing;
    private Thread[] threads;
    private bool paused;

    internal HttpConnectionManager(HttpConnectionPool connectionPool)
    {
      this.connectionPool = connectionPool;
      this.threads = new Thread[MaxThreads];
    }

    public void Pause()
    {
      this.paused = true;
    }

    public void Resume()
    {
      this.paused = false;
    }

    /// <summary>
    ///   Starts the connection manager and the threads used to process
    ///   queued connections.
    /// </summary>
    public void Start()
    {
      this.continueProcessing = true;
      for (int i = 0; i < this.threads.Length; i++)
      {
        this.threads[i] = new Thread(new ThreadStart(this.Process));
        this.threads[i].Start();
      }
    }

    /// <summary>
    ///   Stops the connection manager and its processing threads.
    /// </summary>
    public void Stop()
    {
      this.continueProcessing = false;
      while (connectionPool.Count > 0)
      {
        HttpConnection connection = connectionPool.Dequeue();
        connection.Close();                
      }

      for (int i = 0; i < this.threads.Length; i++)
      {
        if (this.threads[i] != null && this.threads[i].IsAlive)
        {
          // Each join waits up to five seconds, so with ten threads Stop can block for up to fifty
          // seconds.
          this.threads[i].Join(5000);
        }
      }
    }

    /// <summary>
    ///   Processes an HttpConnection dequeued from the collection.
    /// </summary>
    private void Process()
    {
      while (this.continueProcessing)
      {
        if (!this.paused)
        {
          HttpConnection connection = null;
          // Count and Dequeue run under one lock so two workers cannot both see the last item and
          // dequeue it twice.
          lock (this.connectionPool.SyncRoot)
          {
            if (this.connectionPool.Count > 0)
            {
              connection = this.connectionPool.Dequeue();
            }
          }

          if (connection != null)
          {
            // Idle connections are not served here; they only get the timeout check and are
            // requeued, so no worker blocks waiting on a socket.
            if (connection.IsActive)
            {
              connection.ProcessRequest();
            }

            //If not alive, close the connection, otherwise reOueue it.
            if (connection.LastConnected.AddSeconds(SessionTimeout) < DateTime.Now)
            {
              connection.Close();
            }
            else if (connection.Connected)
            {
              // Sockets closed by ProcessRequest, for example when the request has no keep-alive,
              // fail Connected and are dropped here.
              connectionPool.Enqueue(connection);
            }
          }
          Thread.Sleep(100);
        }
      }
    }
  }
}
