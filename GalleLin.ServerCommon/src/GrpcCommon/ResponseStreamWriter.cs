/*
 * Wraps a gRPC duplex call so concurrent callers take turns writing requests: each WriteAsync
 * holds a one-slot semaphore around a single write, while the response reader and raw call stay
 * exposed without the lock.
 */
using Grpc.Core;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.GrpcCommon
{
    public class ResponseStreamWriter<TRequest, TResponse> : IDisposable
    {
        private readonly AsyncDuplexStreamingCall<TRequest, TResponse> streamWriter;
        /// <summary>
        /// Created with one slot, so at most one write through WriteAsync is in flight at a time.
        /// </summary>
        private readonly SemaphoreSlim lockObject;

        public ResponseStreamWriter(AsyncDuplexStreamingCall<TRequest, TResponse> streamWriter)
        {
            this.streamWriter = streamWriter;
            this.lockObject = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Writes made directly through this property skip the lock.
        /// </summary>
        public IClientStreamWriter<TRequest> RequestStream => this.streamWriter.RequestStream;
        public IAsyncStreamReader<TResponse> ResponseStream => this.streamWriter.ResponseStream;

        public AsyncDuplexStreamingCall<TRequest, TResponse> Stream => this.streamWriter;

        public Task WriteAsync(TRequest message) => WriteAsync(message, CancellationToken.None);

        public async Task WriteAsync(TRequest message, CancellationToken cancellationToken)
        {
            // Only the wait for the lock can be cancelled; the write itself does not receive the
            // token.
            await this.lockObject.WaitAsync(cancellationToken);

            try
            {
                await this.streamWriter.RequestStream.WriteAsync(message).ConfigureAwait(false);
            }
            finally
            {
                // Released in finally so a failed write does not block later writers forever.
                this.lockObject.Release();
            }
        }

        /// <summary>
        /// Ends the call (cancelling it if it still runs) and frees the write lock.
        /// </summary>
        public void Dispose()
        {
            this.streamWriter.Dispose();
            this.lockObject.Dispose();
        }
    }
}
