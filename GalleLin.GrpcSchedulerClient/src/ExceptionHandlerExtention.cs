/*
 * Gives every client here a this.TryGetException shortcut that passes the fixed label "Scheduler"
 * to the shared gRPC exception handler.
 */
namespace GalleLin.GrpcSchedulerClient;

public static class ExceptionHandlerExtention
{
    public static Exception TryGetException(this object cls, Exception ex) => GalleLin.GrpcCommon.ExceptionHandler.TryGetException(ex, "Scheduler");
}
