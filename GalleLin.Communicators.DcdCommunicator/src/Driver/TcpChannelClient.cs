/*
 * Opens an outgoing TCP connection to the controller with Nagle's algorithm off, hands out its
 * network stream, and can throw away bytes already received by reading until DataAvailable is
 * false.
 */
using System.IO;
using System.Threading.Tasks;
using System.Net.Sockets;
using GalleLin.Common;
using System.Threading;


namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    internal class TcpChannelClient : IChannelClient
    {
        protected TcpClient tcpClient = new TcpClient();

        public void Close()
        {
            tcpClient.Close();
        }

        public System.Threading.Tasks.Task ConnectAsync(string host, int port,CancellationToken cancelToken)
        {
            tcpClient.NoDelay = true;
            return this.tcpClient.ConnectAsync(host, port);
        }

        public Stream GetStream()
        {
            return this.tcpClient.GetStream();
        }

        public void DiscardInBuffer()
        {
            var Stream = tcpClient.GetStream();
            // Only drops bytes that have already arrived. Data still on its way after this returns
            // stays in the stream.
            while (Stream.DataAvailable != false)
            {
                Stream.ReadByte();
            }
        }
    }
}
