/*
 * Declares the outcomes a channel operation can report and the transport contract a driver uses:
 * connect to a host and port asynchronously, use the stream, discard pending input and close.
 */
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Net.NetworkInformation;
using GalleLin.Common;
using Newtonsoft.Json;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    #region [Enums]
    public enum ChannelResult
    {
        OK,
        Canceled,
        Offline,
        NoAnswer,
        InvalidOwnerID
    }
    #endregion

    interface IChannelClient
    {
        void Close();
        Task ConnectAsync(string host, int port, CancellationToken cancellationToken);
        Stream GetStream();
        void DiscardInBuffer();
    }
}
