/*
 * Runs one request/answer exchange at a time with a controller over a link that is opened on first
 * use: a serial port, an outgoing TCP connection or a listening TCP channel, wrapped in an
 * AesChannel when a key is set. SendRequestPacket takes the sendReady gate, connects if needed,
 * starts a background ReadAsync unless one is still pending, writes the request and, when a reply
 * is expected, waits on recvReady before copying the parsed answer. ReadAsync sets recvReady once
 * it has a valid answer or a full buffer. Stop cancels the shared token, drops the client so the
 * next send reconnects, and waits for an in-flight send; Start must be called before sending
 * again.
 */
using GalleLin.Common.DataProvider;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.DataProviderConfiguration;
using System.IO.Ports;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    class ChannelObject
    {
        public enum ConnectionModeType
        {
            TcpHostToController,
            TcpControllerToTost,
            ComHostToController,
        }

        public string ChannelID;
        public static readonly ChannelFactory ChannelFactory
            = new ChannelFactory()
            ;

        protected IChannelClient channelClient;
        protected ILogger logger;

        /// <summary>
        /// Starts as a completed task holding an empty answer, so the first send sees IsCompleted
        /// and starts a real read.
        /// </summary>
        protected Task<AnswerPacket> ReadAsyncTask = Task.FromResult<AnswerPacket>(new AnswerPacket());
        /// <summary>
        /// Milliseconds. Each send overwrites it from RecvTimeout in seconds, e.g. 5 becomes 5000
        /// ms, and Stop waits up to twice this value.
        /// </summary>
        protected int ReadTimeout = 2000;
        /// <summary>
        /// Limits error logging to the first failure after each Start.
        /// </summary>
        protected bool firstError = true;

        /// <summary>
        /// Shared by every connect, write, wait and delay. Stop cancels it and Start replaces it,
        /// so after Stop any operation using the token stays cancelled until Start runs.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Starts signalled so the first send passes. Being auto-reset, it lets one send through at
        /// a time, and each send sets it again in its finally block.
        /// </summary>
        protected AutoResetEvent sendReady = new AutoResetEvent(true);
        /// <summary>
        /// ReadAsync resets this when a read begins and sets it when the read completes normally.
        /// SendRequestPacket waits on it for up to ReadTimeout.
        /// </summary>
        protected AutoResetEvent recvReady = new AutoResetEvent(false);

        public ChannelObject(string address, int port, ConnectionModeType mode)
        {
            Address = address;
            Port = port;
            ConnectionMode = mode;

            // The logger comes from the global service provider in DCDSettings, so that provider
            // must be set before any channel is built; GetRequiredService throws if no logger is
            // registered.
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<ChannelObject>>();
        }

        /// <summary>
        /// Text form of EncryptionKey. The getter writes two uppercase hex digits per byte and
        /// returns an empty string when there is no key.
        /// </summary>
        public string Password
        {
            get
            {
                if (EncryptionKey == null)
                {
                    return string.Empty;
                }
                return string.Join("", EncryptionKey.Select(item => item.ToString("X2")));
            }
            set
            {
                EncryptionKey = null;
                // Only a 32-character string can yield a key. Any other length leaves
                // EncryptionKey null, and then no AesChannel wrapping is done.
                if (value.Length == 32)
                {
                    EncryptionKey = new byte[16];
                    for (int i = 0; i < 16; i++)
                    {
                        // Each pair of hex characters becomes one byte, e.g. "A5" becomes 165. A
                        // single bad pair discards the whole key.
                        if (!byte.TryParse(value.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out byte b))
                        {
                            EncryptionKey = null;
                            break;
                        }
                        EncryptionKey[i] = b;
                    }
                }
            }
        }
        public byte[] EncryptionKey { get; set; }

        public string Address { get; private set; }
        public ConnectionModeType ConnectionMode { get; private set; }
        public int Port { get; private set; }

        public void Start()
        {
            firstError = true;
            cancellationTokenSource = new CancellationTokenSource();
        }

        public async Task Stop()
        {
            // Cancellation is requested before the close, so a send that fails because of the
            // close sees IsCancellationRequested and is not logged as an error.
            cancellationTokenSource.Cancel();
            CloseChannelClient();
            // Waits up to twice the read timeout for an in-flight send to release the gate. It
            // then sets the gate whether or not the wait succeeded, so the next send after Start
            // is not blocked.
            await Util.WaitOneAsync(sendReady, ReadTimeout * 2);
            sendReady.Set();
        }

        /// <summary>
        /// Under the lock the field is cleared before Close is called. Code that checks
        /// channelClient therefore sees null, and ReadAsync relies on this to swallow the error its
        /// interrupted read raises.
        /// </summary>
        private void CloseChannelClient()
        {
            lock (this)
            {
                if (channelClient != null)
                {
                    var cc = channelClient;
                    channelClient = null;
                    cc.Close();
                }
            }
        }

        public async Task<ChannelResult> SendRequestPacket(RequestPacket request, AnswerPacket answer, ControllerObject controllerObject)
        {
            // Holds the stage reached so far; the error log reports it.
            string Action = "Start";
            DateTime sendedTime = DateTime.Now;
            DebugLogger debugLogger = controllerObject.DebugLogger;
            ReadTimeout = DCDSettings.Default.RecvTimeout * 1000;

            // Clearing first means a failed or skipped receive leaves no stale data for the caller
            // or for the log in finally.
            answer.Clear();
            try
            {
                try
                {
                    await Util.WaitOneAsync(sendReady, cancellationTokenSource.Token);

                    // The client is created lazily. Any failure closes it and nulls the field, so
                    // the next send reconnects.
                    if (channelClient == null)
                    {
                        switch (ConnectionMode)
                        {
                            case ConnectionModeType.ComHostToController:
                                channelClient = new ComChannelClient();
                                break;
                            case ConnectionModeType.TcpControllerToTost:
                                channelClient = new TcpChannelListen(ChannelID);
                                break;
                            // TcpHostToController, and any other value, gets a plain TCP client.
                            default:
                                channelClient = new TcpChannelClient();
                                break;
                        }
                        if (EncryptionKey != null)
                        {
                            channelClient = new AesChannel(channelClient, EncryptionKey);
                        }

                        Action = "Connect";
                        await channelClient.ConnectAsync(Address, Port, cancellationTokenSource.Token);
                        // The debug log is cleared after each successful new connection.
                        debugLogger.Clear();
                    }

                    // A new read starts only when the previous one has finished. A read still
                    // pending after a timed-out request keeps running, and its answer goes to the
                    // next request. ReadAsync resets recvReady before its first await, so the
                    // reset happens before the write and a quick reply is not lost.
                    if (ReadAsyncTask.IsCompleted)
                    {
                        ReadAsyncTask.Dispose();
                        ReadAsyncTask = ReadAsync();
                    }
                    Action = "Send";
                    await channelClient.GetStream().WriteAsync(request.Buffer, 0, request.Buffer.Length, cancellationTokenSource.Token);
                    sendedTime = DateTime.Now;
                    if (request.ReplyNeeded != RequestPacket.ReplyMode.None)
                    {
                        Action = "Recv";
                        // If no read completes within ReadTimeout the result is NoAnswer, and the
                        // read is left running.
                        if (!await Util.WaitOneAsync(recvReady, ReadTimeout, cancellationTokenSource.Token))
                        {
                            return ChannelResult.NoAnswer;    // нет ответа
                        }

                        // recvReady is set only at the end of a successful ReadAsync, so this
                        // await finishes at once.
                        answer.Copy(await ReadAsyncTask);
                        // An extra pause happens only when DelayAfterCommand is nonzero, the reply
                        // mode is Site and the second request byte is 213. A negative setting uses
                        // the packet's TimeoutNeeded instead: -1 with TimeoutNeeded 50 waits 50
                        // ms, while 300 waits 300 ms.
                        if (DCDSettings.Default.DelayAfterCommand != 0
                            && request.ReplyNeeded == RequestPacket.ReplyMode.Site
                            && request.Buffer[1] == 213
                            )
                        {
                            await Task.Delay(DCDSettings.Default.DelayAfterCommand < 0 ? request.TimeoutNeeded : DCDSettings.Default.DelayAfterCommand, cancellationTokenSource.Token);
                        }

                        if (!answer.IsValid)
                        {
                            return ChannelResult.NoAnswer;
                        }
                    }
                    else
                    {
                        // When no reply is expected, the send waits the packet's TimeoutNeeded in
                        // ms. This delay has no token, so Stop does not cut it short.
                        await Task.Delay(request.TimeoutNeeded);
                    }

                    return ChannelResult.OK;
                }
                catch (OperationCanceledException)
                {
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return ChannelResult.Canceled;     // операция была отменена
                    }
                    return ChannelResult.NoAnswer;     // ответ не пришел
                }
                catch (ObjectDisposedException)
                {
                    return ChannelResult.Canceled;     // операция была отменена
                }
                catch (Exception ex)
                {
                    // Only the first failure since Start is logged, and none while stopping. An
                    // existing client is closed so the next send reconnects. The caller gets
                    // ControllerObjectOffline in both branches; the second message is used when
                    // the client was already gone.
                    lock (this)
                    {
                        if (firstError && !cancellationTokenSource.IsCancellationRequested)
                        {
                            firstError = false;
                            logger.LogError("SendRequestPacket({0}) {1} failed:\r\n{2}", request, Action, ex.Message);
                        }

                        if (channelClient != null)
                        {
                            CloseChannelClient();
                            throw new ControllerObjectOffline(ex.Message);
                        }
                        throw new ControllerObjectOffline("Service is stoped");
                    }
                }
            }
            finally
            {
                // Logs the exchange on every way out, including early returns and exceptions, and
                // then releases the gate.
                try
                {
                    string strReturn = "";
                    if (request.ReplyNeeded != RequestPacket.ReplyMode.None)
                    {
                        strReturn = answer.ToString();
                        if (string.IsNullOrEmpty(strReturn))
                        {
                            strReturn = "<none>";
                        }
                        strReturn = "\nReturn:" + strReturn;
                    }

                    // For a second byte of 220, anything other than a single-byte valid ACK is
                    // written to the debug log. A plain ACK is always logged at debug level but
                    // written only when LogDetail has CheckPathThru.
                    if (request.Buffer[1] == 220)
                    {
                        if (answer.Length > 1 || !answer.IsValid || answer.ParseResult != AnswerPacket.ParseRet.ACK)
                        {
                            logger.LogDebug("Send command {0}{1}", request, strReturn);
                            await debugLogger.Write(request, strReturn, sendedTime);
                        }
                        else
                        {
                            logger.LogDebug("Send command {0}{1}", request, strReturn);
                            if ((debugLogger.LogDetail & LogDetailEnum.CheckPathThru) != 0)
                            {
                                await debugLogger.Write(request, strReturn, sendedTime);
                            }
                        }
                    }
                    else
                    {
                        // For other commands, only a single-byte valid ACK to 215, 237 or 232
                        // counts as quiet. It is logged only with LoggedRequestHistory and written
                        // only with the EmptyHistory flag. Every other result is both logged and
                        // written.
                        if (answer.Length > 1 || !answer.IsValid || answer.ParseResult != AnswerPacket.ParseRet.ACK
                                || (request.Buffer[1] != 215
                                && request.Buffer[1] != 237
                                && request.Buffer[1] != 232)
                            )
                        {
                            logger.LogDebug("Send command {0}{1}", request, strReturn);
                            await debugLogger.Write(request, strReturn, sendedTime);
                        }
                        else
                        {
                            if (DCDSettings.Default.LoggedRequestHistory)
                            {
                                logger.LogDebug("Send command {0}{1}", request, strReturn);
                            }
                            if ((debugLogger.LogDetail & LogDetailEnum.EmptyHistory) != 0)
                            {
                                await debugLogger.Write(request, strReturn, sendedTime);
                            }
                        }
                    }
                }
                finally
                {
                    // The inner finally releases the gate even if logging throws; otherwise later
                    // sends would block on it.
                    sendReady.Set();
                }
            }
        }

        /// <summary>
        /// Reads into one answer buffer, adding each chunk until Parse marks the answer valid or
        /// the buffer has no free space left.
        /// </summary>
        protected async Task<AnswerPacket> ReadAsync()
        {
            recvReady.Reset();
            AnswerPacket answer = new AnswerPacket();
            try
            {
                // Drops bytes already waiting, so a late reply to an earlier request is not taken
                // as this answer.
                channelClient.DiscardInBuffer();
                do
                {
                    // Each read goes in at offset Length for up to Free bytes, so partial reads
                    // append: a read of 3 bytes then one of 5 leaves Length at 8.
                    int sz = await channelClient.GetStream().ReadAsync(answer.Buffer, answer.Length, answer.Free);
                    // A zero-byte read means the peer closed the stream.
                    if (sz == 0)
                    {
                        throw new ControllerObjectOffline("Controller closed the connection");
                    }

                    answer.Length += sz;
                    answer.Parse();

                } while (!answer.IsValid && answer.Free > 0);
            }
            catch
            {
                // While the client is still set, the error is rethrown. That faults ReadAsyncTask
                // without setting recvReady, so the waiting send gets NoAnswer and the next send
                // starts a fresh read. After a close, the error is swallowed and the partial
                // answer is returned with recvReady set.
                if (channelClient != null)
                {
                    throw;
                }
            }

            recvReady.Set();
            return answer;
        }
    }

    /// <summary>
    /// Serial-port implementation of IChannelClient.
    /// </summary>
    class ComChannelClient : IChannelClient
    {
        public void Close()
        {
            serialPort.Close();
        }

        /// <summary>
        /// The host is ignored and the port number names the COM port, e.g. 3 becomes "COM3".
        /// Settings are fixed at 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
        /// The port opens synchronously and the token is not observed.
        /// </summary>
        public Task ConnectAsync(string host, int port, CancellationToken cancelToken)
        {
            serialPort.PortName = "COM"+port;
            serialPort.Parity = Parity.None;
            serialPort.BaudRate = 9600;
            serialPort.DataBits = 8;
            serialPort.StopBits = StopBits.One;
            serialPort.Handshake = Handshake.None;
            serialPort.Open();
            return Task.FromResult(0);
        }

        public Stream GetStream()
        {
            return serialPort.BaseStream;
        }

        public void DiscardInBuffer()
        {
            serialPort.DiscardInBuffer();
        }

        protected SerialPort serialPort = new SerialPort();
    }
}
