/*
 * Appends one timestamped line per request and answer to a per-site file, or deletes that file.
 * Both methods check the Command bit on every call, and they share one semaphore so a delete and
 * an append never overlap on the file.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Per-site log of the packets sent and the answers got, in DcdDebug/Site_&lt;address&gt;.log
    /// beside the program. It is written only while the LogDetail setting has the Command bit,
    /// and starts afresh on each new connection.
    /// </summary>
    internal class DebugLogger
    {
        private readonly ControllerObject controllerObject;
        private readonly SemaphoreSlim fileLock = new SemaphoreSlim(1);

        public DebugLogger(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
        }

        /// <summary>
        /// Read from the settings on each access, so changing LogDetail in the configuration
        /// switches logging on or off without a restart.
        /// </summary>
        public LogDetailEnum LogDetail => DCDSettings.Default.LogDetail;

        private string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DcdDebug", $"Site_{controllerObject.Config.Address}.log");

        public void Clear()
        {
            if ((LogDetail & LogDetailEnum.Command) == 0)
            {
                return;
            }
            fileLock.Wait();
            try
            {
                // File.Delete does nothing when the file is missing. An IOException, which
                // includes a missing DcdDebug directory or a file in use, is dropped, and the next
                // Write simply appends.
                File.Delete(FilePath);
            }
            catch (IOException)
            {
            }
            finally
            {
                fileLock.Release();
            }
        }

        public async Task Write(RequestPacket request, string answer, DateTime sendedTime)
        {
            if ((LogDetail & LogDetailEnum.Command) == 0)
            {
                return;
            }
            // The full request text needs every Full bit; Command alone gives the short form. The
            // answer follows the request with no separator.
            string text = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}\n",
                sendedTime, (LogDetail & LogDetailEnum.Full) == LogDetailEnum.Full ? request.ToString() : request.ToShortString(), answer);
            await fileLock.WaitAsync();
            try
            {
                // Needed before the first append, because AppendAllTextAsync does not create
                // directories.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                await File.AppendAllTextAsync(FilePath, text);
            }
            finally
            {
                fileLock.Release();
            }
        }
    }
}
