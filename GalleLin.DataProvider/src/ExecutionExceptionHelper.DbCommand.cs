using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;

namespace GalleLin.DataProvider
{
    public static partial class ExecutionExceptionHelper
    {
        /// <summary>
        /// ParseException for the callers that hold a plain DbCommand.
        /// </summary>
        public static ExecutionException ParseException(DbCommand? command, Exception ex, ILoggerAdapter logger)
        {
            return ParseException(command == null ? null! : new UltraDbCommand(command), ex, logger);
        }
    }
}
