/*
 * Sets where log output for one namespace goes and its minimum level.
 */
using Serilog.Events;

namespace GalleLin.ServerCommon.Models
{
    public class FileLog
    {
        /// <summary>
        /// Both strings start empty, not null, and MinimumLevel starts at Error.
        /// </summary>
        public string Namespace { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public LogEventLevel MinimumLevel { get; set; } = LogEventLevel.Error;
    }
}
