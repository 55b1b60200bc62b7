/*
 * Hands inbound panel connections to callers that wait for them by id. A caller registers a
 * TaskCompletionSource under its id through GetTcpClient, and the first registration starts an
 * accept loop on the given port. Connect reads a four-byte header from each accepted socket,
 * derives the id from it, and either completes the matching waiter or closes the socket. The loop
 * stops when the last waiter is served or cancelled, which cancels the shared token source, or
 * when its timeout fires, which fails every pending waiter. TcpServerFactory keeps one TcpServer
 * per port, so callers on a port share one dictionary and listener.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    internal class TcpServer
    {
        /// <summary>
        /// Holds at most one entry per id, so concurrent callers with the same id share one
        /// completion source and receive the same TcpClient.
        /// </summary>
        protected Dictionary<String, TaskCompletionSource<TcpClient>> clientDictionary
            = new Dictionary<String, TaskCompletionSource<TcpClient>>();

        protected Task acceptTask = null;
        /// <summary>
        /// Each Start creates a new one, and GetTcpClient cancels it when the dictionary becomes
        /// empty.
        /// </summary>
        protected CancellationTokenSource acceptCancellationTokenSource = null;

        public async Task<TcpClient> GetTcpClient(String id, int port, CancellationToken cancellationToken)
        {
            TaskCompletionSource<TcpClient> task = null;

            lock (this)
            {
                if (clientDictionary.TryGetValue(id, out task) == false)
                {
                    task = new TaskCompletionSource<TcpClient>();
                    clientDictionary.Add(id, task);

                    // The first waiter starts the accept loop; later ones reuse it.
                    if (clientDictionary.Count == 1)
                    {
                        // The port is used only when the loop starts, so ports passed by later
                        // callers while the loop runs have no effect.
                        acceptTask = Start(port);
                    }
                }
            }

            try
            {
                // This completes when Connect matches the id, faults when Start fails, or throws
                // when cancellationToken fires.
                TcpClient tcpClient = await task.Task.WithCancellation(cancellationToken);

                lock (this)
                {
                    // The last waiter served stops the accept loop.
                    if (clientDictionary.Remove(id) && clientDictionary.Count == 0)
                    {
                        acceptCancellationTokenSource.Cancel();
                    }
                }
                return tcpClient;
            }
            catch (Exception)
            {
                // A cancelled wait marks its entry cancelled and removes it from the dictionary.
                task.TrySetCanceled();

                lock (this)
                {
                    TaskCompletionSource<TcpClient> current = null;

                    // The identity check skips removal when the id now maps to a different source,
                    // for example after Start cleared the dictionary and a new caller registered
                    // the same id.
                    if (clientDictionary.TryGetValue(id, out current) && current == task
                        && clientDictionary.Remove(id) && clientDictionary.Count == 0)
                    {
                        acceptCancellationTokenSource.Cancel();
                    }
                }
                throw;
            }
        }

        public async Task Start(int port)
        {
            TcpListener tcpListener = null;
            TcpClient tcpClient = null;
            // The accept loop also gives up after 20 seconds, failing every pending waiter.
            acceptCancellationTokenSource = new CancellationTokenSource(20000);

            try
            {
                tcpListener = new TcpListener(IPAddress.Any, port);
                tcpListener.Start();

                // The count is checked only between accepts, so an emptied dictionary is noticed
                // after the next connection arrives or when the token cancels the pending accept.
                for (; ; )
                {
                    int count = 0;
                    lock (clientDictionary)
                    {
                        count = clientDictionary.Count;
                    }

                    if (count == 0)
                    {
                        break;
                    }

                    tcpClient = await tcpListener.AcceptTcpClientAsync().WithCancellation(acceptCancellationTokenSource.Token);

                    // Connect is not awaited, so the loop accepts the next socket while this one's
                    // header is still being read.
                    Connect(tcpClient);
                }

                tcpListener.Stop();
            }
            catch (Exception ex)
            {
                // This is also the normal stop path, because cancelling the token makes the
                // pending accept throw; any waiters still registered get that exception.
                tcpListener.Stop();

                lock (this)
                {
                    foreach (TaskCompletionSource<TcpClient> tcs in clientDictionary.Values)
                    {
                        tcs.TrySetException(ex);
                    }

                    clientDictionary.Clear();
                }
            }
        }

        /// <summary>
        /// async void, so failures are handled here by closing the socket.
        /// </summary>
        public async void Connect(TcpClient tcpClient)
        {
            // The panel's first four bytes identify it; only the first two, read little-endian,
            // are used, and the id is their value in upper-case hex without leading zeros.
            byte[] recvBuf = new byte[4];
            int offset = 0;
            // Each connection gets 20 seconds to deliver its four header bytes.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(20000);

            try
            {
                while (offset < recvBuf.Length)
                {
                    int len = await tcpClient.GetStream().ReadAsync(recvBuf, offset, recvBuf.Length - offset).WithCancellation(cancellationTokenSource.Token);

                    if (len == 0)
                    {
                        // The peer closed before sending its four bytes.
                        throw new TaskCanceledException();
                    }

                    offset += len;
                }

                // Header bytes 0x34 0x12 give 0x1234 and the id "1234"; bytes 0x0A 0x00 give "A".
                int port = BitConverter.ToUInt16(recvBuf, 0);
                String id = port.ToString("X");

                lock (this)
                {
                    TaskCompletionSource<TcpClient> task = null;

                    if (clientDictionary.TryGetValue(id, out task))
                    {
                        task.TrySetResult(tcpClient);
                    }
                    else
                    {
                        // Closes connections whose id has no waiter.
                        tcpClient.Close();
                    }
                }
            }
            catch (Exception)
            {
                tcpClient.Close();
            }
        }
    }

    internal class TcpServerFactory
    {
        private Dictionary<int, TcpServer> serverDictionary = new Dictionary<int, TcpServer>();

        /// <summary>
        /// The server is created on the first request for a port and the same instance is returned
        /// afterwards; the lock stops two concurrent first requests from creating two servers.
        /// </summary>
        public TcpServer GetServer(int Port)
        {
            lock (serverDictionary)
            {
                TcpServer server;

                if (!serverDictionary.TryGetValue(Port, out server))
                {
                    server = new TcpServer();
                    serverDictionary.Add(Port, server);
                }
                return server;
            }
        }
    }
}
