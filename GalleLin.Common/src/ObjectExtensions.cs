namespace GalleLin.Common
{
    /// <summary>
    /// Extensions on any object. Its callers write both x.ToJson() and ObjectExtensions.ToJson(x).
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object as JSON text, for logs and for request bodies.
        /// </summary>
        public static string ToJson(this object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }
    }
}
