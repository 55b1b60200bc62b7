// Stands in for a DCD controller (site) reached by the driver in TcpHostToController mode: it
// listens on loopback, reads each request frame (STX ... checksum ETX, data characters with the
// high bit set, device commands passed through inside MSOM6/SOH ... EOT), records it, and answers
// as GalleLin.Communicators.DcdCommunicator's Driver/ChannelObject2.cs and AnswerPacket.cs expect: an ACK byte to every request, and
// to the first history request (215/237/232) one MSOM9 answer holding one 30-byte history record.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DcdDevice
{
    public sealed class DcdDeviceStub : IDisposable
    {
        private const byte STX = 0x02, ETX = 0x03, ACK = 0x06, MSOM9 = 0xD8;
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private byte[] pendingHistory;

        /// <summary>Every request frame received, as sent.</summary>
        public BlockingCollection<byte[]> Requests { get; } = new BlockingCollection<byte[]>();
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Listens on the given loopback port (0: any free one); a site's port is a smallint in the database.</summary>
        public DcdDeviceStub(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _ = Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Queues one history record (30-byte layout of HISTORYACT.Init6) for the next history
        /// request of the site: action, time, signifier, 12 card digits, board number.
        /// </summary>
        public void QueueHistory(ushort site, byte action, DateTime time, int board)
        {
            var record = new StringBuilder();
            record.Append(action.ToString("X2"));
            record.Append(time.ToString("yyMMddHHmmss"));
            record.Append('0');
            record.Append(new string('0', 12));
            record.Append((board / 100).ToString("X")).Append((board % 100).ToString("D2"));
            pendingHistory = Frame(MSOM9, site, Encoding.ASCII.GetBytes(record.ToString()));
        }

        /// <summary>
        /// An answer frame as the driver reads it: STX, protocol char, site (3 digits), data,
        /// XOR of everything after STX as two hex digits, ETX; data with the high bit set.
        /// </summary>
        public static byte[] Frame(byte protocolChar, ushort site, byte[] data)
        {
            var frame = new List<byte> { STX, protocolChar };
            foreach (var c in (site / 100 % 10).ToString("X") + (site % 100).ToString("D2"))
                frame.Add((byte)(c | 0x80));
            foreach (var c in data)
                frame.Add((byte)(c | 0x80));
            byte sum = 0;
            for (int i = 1; i < frame.Count; i++)
                sum ^= frame[i];
            foreach (var c in sum.ToString("X2"))
                frame.Add((byte)(c | 0x80));
            frame.Add(ETX);
            return frame.ToArray();
        }

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(stop.Token); }
                catch { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var frame = new List<byte>();
                var buffer = new byte[1024];
                try
                {
                    while (!stop.IsCancellationRequested)
                    {
                        int n = await stream.ReadAsync(buffer, 0, buffer.Length, stop.Token);
                        if (n == 0)
                            return;
                        for (int i = 0; i < n; i++)
                        {
                            if (buffer[i] == STX)
                                frame.Clear();
                            frame.Add(buffer[i]);
                            if (buffer[i] != ETX || frame[0] != STX)
                                continue;
                            var request = frame.ToArray();
                            frame.Clear();
                            Requests.Add(request);
                            byte[] answer = new[] { ACK };
                            // 215 history, 237 event, 232 resend (REQUESTEVENTHISTORY.ModeEnum).
                            if ((request[1] == 215 || request[1] == 237 || request[1] == 232) && pendingHistory != null)
                            {
                                answer = pendingHistory;
                                pendingHistory = null;
                            }
                            await stream.WriteAsync(answer, 0, answer.Length, stop.Token);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }
    }
}
