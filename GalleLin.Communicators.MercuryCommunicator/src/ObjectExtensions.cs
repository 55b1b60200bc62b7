namespace GalleLin.ServerCommon.Extensions
{
    /// <summary>
    /// The cast helper ControllerManager.GetVersion calls through `using GalleLin.ServerCommon.Extensions`
    /// (no part defines it): a plain cast, throwing as a cast does when the object is not a T.
    /// </summary>
    internal static class ObjectExtensions
    {
        public static T To<T>(this object value) => (T)value;
    }
}
