// Stands in for the recognition servers (face recognition, RALNERIX.FaceRecognitionCommon; licence-plate recognition, Ultra.LPRRecognitionCommon.Notification) that
// the MellaTor ExTask (GalleLin.ExTasks.MellaTor) connects to: one gRPC server on loopback (plain HTTP/2, so the module's
// setting carries an http:// address) serving both NotificationService.Connect streams. It records
// the Connect message of each stream (collection name / unique company name) and pushes the
// notifications a test asks for to every stream that has connected.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Face = RALNERIX.FaceRecognitionCommon.Notification;
using Lpr = Ultra.LPRRecognitionCommon.Notification;

namespace RecognitionServer
{
    public sealed class RecognitionServerStub : IAsyncDisposable
    {
        private readonly Server server;
        private readonly FaceNotifications face = new FaceNotifications();
        private readonly LprNotifications lpr = new LprNotifications();

        /// <summary>The collection name of every face notification stream that connected.</summary>
        public BlockingCollection<string> FaceConnected => face.Connected;
        /// <summary>The unique company name of every licence-plate notification stream that connected.</summary>
        public BlockingCollection<string> LprConnected => lpr.Connected;
        /// <summary>The address a client's setting points at.</summary>
        public string Address => $"http://127.0.0.1:{server.Ports.First().BoundPort}";

        public RecognitionServerStub()
        {
            server = new Server
            {
                Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) },
                Services = { Face.NotificationService.BindService(face), Lpr.NotificationService.BindService(lpr) },
            };
            server.Start();
        }

        /// <summary>A recognised licence plate, sent on every connected licence-plate stream.</summary>
        public Task SendPlateAsync(int cameraID, string licensePlate) =>
            lpr.SendAsync(new Lpr.NotificationMessage { Message = new Lpr.LPRMessage { CameraID = cameraID, LicensePlate = licensePlate } });

        /// <summary>A recognised face, sent on every connected face stream.</summary>
        public Task SendFaceAsync(int cameraID, int cardholderID) =>
            face.SendAsync(new Face.NotificationMessage { Message = new Face.EventMessage { CameraID = cameraID, CardholderID = cardholderID } });

        public async ValueTask DisposeAsync() => await server.KillAsync().ConfigureAwait(false);

        /// <summary>The open response streams of one service; one write at a time.</summary>
        private sealed class Streams<T>
        {
            private readonly List<IServerStreamWriter<T>> writers = new List<IServerStreamWriter<T>>();
            private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
            public readonly BlockingCollection<string> Connected = new BlockingCollection<string>();

            public void Add(IServerStreamWriter<T> writer, string name)
            {
                lock (writers)
                    writers.Add(writer);
                Connected.Add(name);
            }

            public void Remove(IServerStreamWriter<T> writer)
            {
                lock (writers)
                    writers.Remove(writer);
            }

            public async Task SendAsync(T message)
            {
                IServerStreamWriter<T>[] open;
                lock (writers)
                    open = writers.ToArray();
                await writeLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    foreach (var writer in open)
                        await writer.WriteAsync(message).ConfigureAwait(false);
                }
                finally
                {
                    writeLock.Release();
                }
            }
        }

        private sealed class FaceNotifications : Face.NotificationService.NotificationServiceBase
        {
            private readonly Streams<Face.NotificationMessage> streams = new Streams<Face.NotificationMessage>();
            public BlockingCollection<string> Connected => streams.Connected;
            public Task SendAsync(Face.NotificationMessage message) => streams.SendAsync(message);

            public override async Task Connect(IAsyncStreamReader<Face.ActionMessage> requestStream, IServerStreamWriter<Face.NotificationMessage> responseStream, ServerCallContext context)
            {
                try
                {
                    // Pings keep the stream open; only the Connect message is recorded.
                    while (await requestStream.MoveNext(context.CancellationToken).ConfigureAwait(false))
                        if (requestStream.Current.ActionCase == Face.ActionMessage.ActionOneofCase.Connect)
                            streams.Add(responseStream, requestStream.Current.Connect.CollectionName);
                }
                catch (Exception) when (context.CancellationToken.IsCancellationRequested) { }
                finally
                {
                    streams.Remove(responseStream);
                }
            }
        }

        private sealed class LprNotifications : Lpr.NotificationService.NotificationServiceBase
        {
            private readonly Streams<Lpr.NotificationMessage> streams = new Streams<Lpr.NotificationMessage>();
            public BlockingCollection<string> Connected => streams.Connected;
            public Task SendAsync(Lpr.NotificationMessage message) => streams.SendAsync(message);

            public override async Task Connect(IAsyncStreamReader<Lpr.ActionMessage> requestStream, IServerStreamWriter<Lpr.NotificationMessage> responseStream, ServerCallContext context)
            {
                try
                {
                    while (await requestStream.MoveNext(context.CancellationToken).ConfigureAwait(false))
                        if (requestStream.Current.ActionCase == Lpr.ActionMessage.ActionOneofCase.Connect)
                            streams.Add(responseStream, requestStream.Current.Connect.CompanyNameUnique);
                }
                catch (Exception) when (context.CancellationToken.IsCancellationRequested) { }
                finally
                {
                    streams.Remove(responseStream);
                }
            }
        }
    }
}
