using Grpc.Core;
using GalleLin.Common;

namespace GalleLin.GrpcCommon
{
    /// <summary>
    /// The client side of ErrorHandlingInterceptor: turns a failed call back into what the
    /// service threw.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// An ExecutionException that came in the trailers is returned as it was thrown. A service
        /// that can't be reached gives an ExecutionException the user may see, naming the service.
        /// Any other RpcException is wrapped with the service name; other exceptions come back
        /// unchanged.
        /// </summary>
        public static Exception TryGetException(Exception ex, string serviceName)
        {
            if (ex is not RpcException rpc)
                return ex;

            var trailer = rpc.Trailers.FirstOrDefault(x => x.Key == ErrorHandlingInterceptor.ExecutionExceptionTrailer);
            if (trailer != null)
            {
                using var stream = new MemoryStream(trailer.ValueBytes);
                return new ExecutionExceptionSerializer().Deserialize(stream);
            }
            if (rpc.StatusCode == StatusCode.Unavailable || rpc.StatusCode == StatusCode.DeadlineExceeded)
                return new ExecutionException($"{serviceName} is not available.", true, ex);
            return new ExecutionException($"{serviceName}: {rpc.Status.Detail}", false, ex);
        }
    }
}
