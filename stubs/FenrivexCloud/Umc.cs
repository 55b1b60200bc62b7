// Stands in for the FENRIVEX cloud's gRPC UMC service (FENRIVEX's FENRIVEX.proto, /UMC.FENRIVEX/Connect) that
// GalleLin.Services.Scheduler's FENRIVEXClientGrpc joins when Ultra:FENRIVEX:UseGrpc is set: the company writes Connect2 (its
// token and connection ID), the cloud answers Connected for a token it knows (Shutdown ID 1,
// CompanyTokenNotFound, for any other) and then pushes the requests a test hands Cloud.Push on that
// stream, each carrying the stream's connection ID. Pings are read and dropped. The companies send
// the requests' statuses back over the cloud's REST routes (Cloud.Requests).
using FENRIVEX;
using Grpc.Core;

namespace FenrivexCloud
{
    /// <summary>A company's open UMC stream: its connection ID and the stream to it, one write at a time.</summary>
    public sealed class UmcLink
    {
        private readonly IServerStreamWriter<CommandMessages> stream;
        private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
        public string ConnectionId { get; }

        public UmcLink(string connectionId, IServerStreamWriter<CommandMessages> stream)
        {
            ConnectionId = connectionId;
            this.stream = stream;
        }

        /// <summary>Writes a command, its message given this stream's connection ID.</summary>
        public async Task Write(CommandMessages command)
        {
            var message = (Google.Protobuf.IMessage)CommandMessages.Descriptor.Oneofs[0].Accessor.GetCaseFieldDescriptor(command).Accessor.GetValue(command);
            message.Descriptor.FindFieldByName("ConnectionId").Accessor.SetValue(message, ConnectionId);
            await writeLock.WaitAsync();
            try
            {
                await stream.WriteAsync(command);
            }
            finally
            {
                writeLock.Release();
            }
        }
    }

    /// <summary>The cloud's UMC service.</summary>
    public sealed class UmcService : FENRIVEX.FENRIVEX.FENRIVEXBase
    {
        private readonly Cloud cloud;

        public UmcService(Cloud cloud)
        {
            this.cloud = cloud;
        }

        public override async Task Connect(IAsyncStreamReader<ActionMessages> requestStream, IServerStreamWriter<CommandMessages> responseStream, ServerCallContext context)
        {
            string? token = null;
            UmcLink? link = null;
            while (await requestStream.MoveNext(context.CancellationToken))
            {
                var connect = requestStream.Current.Connect2;
                if (connect == null)
                    continue;
                token = connect.CompanyToken;
                link = new UmcLink(connect.ConnectionId, responseStream);
                if (!cloud.Tokens.ContainsKey(token))
                {
                    await link.Write(new CommandMessages { Shutdown = new ErrorMessage { ID = (int)FENRIVEX.Common.ShutdownType.CompanyTokenNotFound, Message = "Company with this token not found" } });
                    return;
                }
                cloud.Links[token] = link;
                await link.Write(new CommandMessages { Connected = new ConnectedMessage() });
            }
            if (token != null && link != null)
                cloud.Links.TryRemove(new KeyValuePair<string, UmcLink>(token, link));
        }
    }
}
