/*
 * Catches what a service call throws and turns it into an RpcException for the client. Each of the
 * four server handler overrides awaits the rest of the call. Any exception other than an
 * RpcException goes through ToRpcException, which logs it and picks a status for it. An
 * ExecutionException is also written into a binary trailer under ExecutionExceptionTrailer.
 * ExceptionHandler.TryGetException reads that same constant on the client side to rebuild the
 * exception.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using GalleLin.Common;
using GalleLin.Common.Interfaces;

namespace GalleLin.GrpcCommon
{
    /// <summary>
    /// Wraps every call of a bound service: an exception the service lets out is logged and
    /// answered as an RpcException. An ExecutionException travels in the trailers (see
    /// ExceptionHandler), so the client gets it back with its message and IsVisibleToUser.
    /// </summary>
    public class ErrorHandlingInterceptor : Interceptor
    {
        /// <summary>
        /// The key ends in "-bin" because gRPC metadata carries byte values only under keys with
        /// that suffix; the Metadata class rejects a byte value added under any other key.
        /// </summary>
        public const string ExecutionExceptionTrailer = "execution-exception-bin";

        private readonly ILoggerAdapter<ErrorHandlingInterceptor> logger;

        public ErrorHandlingInterceptor(ILoggerAdapter<ErrorHandlingInterceptor> logger)
        {
            this.logger = logger;
        }

        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
        {
            // The filter lets an RpcException that the service throws itself pass through
            // unchanged and unlogged, keeping the status the service chose. Only other exceptions
            // are converted. The three handlers below follow the same pattern for the other call
            // shapes.
            try
            {
                return await continuation(request, context).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not RpcException)
            {
                throw ToRpcException(ex, context);
            }
        }

        public override async Task<TResponse> ClientStreamingServerHandler<TRequest, TResponse>(IAsyncStreamReader<TRequest> requestStream, ServerCallContext context, ClientStreamingServerMethod<TRequest, TResponse> continuation)
        {
            try
            {
                return await continuation(requestStream, context).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not RpcException)
            {
                throw ToRpcException(ex, context);
            }
        }

        public override async Task ServerStreamingServerHandler<TRequest, TResponse>(TRequest request, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, ServerStreamingServerMethod<TRequest, TResponse> continuation)
        {
            try
            {
                await continuation(request, responseStream, context).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not RpcException)
            {
                throw ToRpcException(ex, context);
            }
        }

        public override async Task DuplexStreamingServerHandler<TRequest, TResponse>(IAsyncStreamReader<TRequest> requestStream, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, DuplexStreamingServerMethod<TRequest, TResponse> continuation)
        {
            try
            {
                await continuation(requestStream, responseStream, context).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not RpcException)
            {
                throw ToRpcException(ex, context);
            }
        }

        /// <summary>
        /// ExecutionException is tested first and becomes Aborted with its serialized form in the
        /// trailers. OperationCanceledException, which TaskCanceledException derives from, becomes
        /// Cancelled. Anything else becomes Internal. The last two carry only the message, in empty
        /// trailers.
        /// </summary>
        private RpcException ToRpcException(Exception ex, ServerCallContext context)
        {
            logger.LogError(ex, $"{Helpers.GetMethodFullName(this)}({context.Method})");
            var trailers = new Metadata();
            if (ex is ExecutionException)
            {
                using var stream = new MemoryStream();
                new ExecutionExceptionSerializer().Serialize(ex, stream);
                // The bytes are taken while the stream is still open. The client finds this entry
                // by key, whatever the status code is.
                trailers.Add(ExecutionExceptionTrailer, stream.ToArray());
                return new RpcException(new Status(StatusCode.Aborted, ex.Message), trailers);
            }
            if (ex is OperationCanceledException)
                return new RpcException(new Status(StatusCode.Cancelled, ex.Message), trailers);
            return new RpcException(new Status(StatusCode.Internal, ex.Message), trailers);
        }
    }
}
