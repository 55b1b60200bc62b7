/*
 * Waits for a controller to connect in, instead of dialling out. ConnectAsync asks the server for
 * the given port for the TcpClient matching this channel's id, and then serves the stream and
 * discards input the same way an outgoing client does.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    internal class TcpChannelListen : IChannelClient
    {
        protected String id;
        /// <summary>
        /// ConnectAsync replaces this client, so GetStream is only useful after ConnectAsync has
        /// finished.
        /// </summary>
        protected TcpClient tcpClient = new TcpClient();

        public TcpChannelListen(String id)
        {
            this.id = id;
        }

        public void Close()
        {
            tcpClient.Close();
        }

        public async Task ConnectAsync(string host, int port, CancellationToken cancellationToken)
        {
            // The host argument is not used; the connection is picked by port and id.
            tcpClient = await serverFactory.GetServer(port).GetTcpClient(id, port, cancellationToken);
            tcpClient.NoDelay = true;
        }

        public Stream GetStream()
        {
            return tcpClient.GetStream();
        }

        public void DiscardInBuffer()
        {
            var Stream = tcpClient.GetStream();
            while (Stream.DataAvailable != false)
            {
                Stream.ReadByte();
            }
        }

        /// <summary>
        /// Static, so every listening channel asks the same factory for its port's server.
        /// </summary>
        protected static TcpServerFactory serverFactory = new TcpServerFactory();
    }
}
