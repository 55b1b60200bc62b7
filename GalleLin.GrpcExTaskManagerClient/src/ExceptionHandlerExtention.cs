/*
 * Gives any object a TryGetException helper that delegates to the shared handler, labelled "ExTask
 * Manager".
 */
using GalleLin.GrpcCommon;

namespace GalleLin.GrpcExTaskManagerClient
{
    public static class ExceptionHandlerExtention
    {
        public static Exception TryGetException(this object cls, Exception ex)
        {
            return ExceptionHandler.TryGetException(ex, "ExTask Manager");
        }
    }
}
