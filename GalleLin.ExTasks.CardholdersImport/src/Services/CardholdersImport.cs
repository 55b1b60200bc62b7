/*
 * Watches a configured hot folder and imports each matching file through an IImporter, one file at
 * a time. Start records the context and launches Run in the background. Run reads the task config,
 * queues the files already in the folder and hooks a watcher whose events queue new files. Both
 * paths call StartWorkerIfIdle, which lets at most one ProcessQueue loop drain the shared queue,
 * guarded by queueLock and the isProcessing flag. Stop cancels the token that the config read, the
 * loop and the importer receive, and tears the watcher down.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.CardholdersImport.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.CardholdersImport.Services
{
    public class CardholdersImport : IExTaskModule
    {
        private readonly ILoggerAdapter<CardholdersImport> logger;
        private readonly IConfigReader configReader;
        private readonly IServiceProvider serviceProvider;
        private CancellationTokenSource cancelTokenSource;

        private int CustomerID;
        private string DatabaseName;
        private ConcurrentQueue<string> filesQueue;
        private ModifiedFileSystemWatcher folderWatcher;
        private IModulesHolder ModulesHolder;
        /// <summary>
        /// queueLock guards isProcessing together with the emptiness check that ends the worker
        /// loop.
        /// </summary>
        private readonly object queueLock = new object();
        private bool isProcessing;
        public CardholdersImport(ILoggerAdapter<CardholdersImport> logger, IConfigReader configReader, IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.configReader = configReader;
            this.serviceProvider = serviceProvider;
            cancelTokenSource = new CancellationTokenSource();
            filesQueue = new ConcurrentQueue<string>();
        }
        #region Interface Implementation
        public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
        {
            // A fresh source is made on every Start because Stop cancels the previous one, and a
            // cancelled source cannot be reset.
            cancelTokenSource = new CancellationTokenSource();
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.ModulesHolder = ModulesHolder;
            // Run is fire-and-forget. Its exceptions are logged inside it and never reach the
            // caller.
            _ = Task.Run(Run);
            return Task.CompletedTask;
        }

        private async Task Run()
        {
            try
            {
                // Clearing drops files left queued by a cancelled run, since the folder is
                // rescanned below.
                filesQueue.Clear();
                var config = await configReader.ReadConfig(this.DatabaseName, cancelTokenSource.Token).ConfigureAwait(false);

                // With the task disabled, no watcher is created and nothing is imported until the
                // next Start.
                if (!config.IsTaskEnabled)
                    return;

                if (Directory.Exists(config.HotFolder))
                {
                    folderWatcher = new ModifiedFileSystemWatcher(config.HotFolder, config.FileMask);
                    folderWatcher.Changed += FilesChanged_Changed;
                    folderWatcher.Renamed += FilesChanged_Changed;
                    // Events are enabled before the existing files are listed, so a file that
                    // arrives during the scan is still seen by the watcher.
                    folderWatcher.EnableRaisingEvents = true;
                    var files = Directory.GetFiles(config.HotFolder, config.FileMask);
                    foreach (var filename in files)
                    {
                        // Each WaitReady is awaited in turn, and only then is its file queued.
                        await ImportConfig.WaitReady(filename).ConfigureAwait(false);
                        filesQueue.Enqueue(filename);
                    }
                    // One worker start covers the whole initial batch.
                    StartWorkerIfIdle();
                }
                else
                {
                    // A missing hot folder is reported as a CardholderImport error event, and the
                    // task stays idle.
                    ModulesHolder.SendEvent(
                        new HardwareEventMessage
                        {
                            ObjectTypeID = ObjectType.Engine,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new EventStateValue.CardholderImport.Error(EventStateValue.CardholderImport.Error.ValueIDs.HotFolderDoesntExist),
                            FormatArgs = null,
                            ObjectName = ExTaskType.CardholdersImport.GetDescriptionAttribute(),
                            Tenants = new(){ 0 },
                            CompanyID = CustomerID,
                        });
                }
            }
            catch (OperationCanceledException)
            {
                //no action
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "Run")}");
            }
        }

        /// <summary>
        /// This is async void because it is an event handler. The file is queued only after
        /// WaitReady completes for it.
        /// </summary>
        private async void FilesChanged_Changed(object sender, FileSystemEventArgs e)
        {
            await ImportConfig.WaitReady(e.FullPath).ConfigureAwait(false);
            filesQueue.Enqueue(e.FullPath);
            // Only an event that finds no worker running starts one; otherwise the running
            // loop picks the file up.
            StartWorkerIfIdle();
        }

        private void StartWorkerIfIdle()
        {
            lock (queueLock)
            {
                if (isProcessing)
                    return;
                isProcessing = true;
            }
            // The continuation runs only when ProcessQueue faults or is cancelled, because its
            // normal exits clear the flag themselves. Without it, an exception from an import
            // would leave isProcessing true, and no later event could start a worker.
            _ = ProcessQueue().ContinueWith(t => { lock (queueLock) { isProcessing = false; } }, TaskContinuationOptions.NotOnRanToCompletion);
        }

        private async Task ProcessQueue()
        {
            // A new importer is resolved and configured for each worker run, before the first file
            // is taken.
            var importer = serviceProvider.GetRequiredService<IImporter>();
            await importer.ConfigureImport(CustomerID, DatabaseName, ModulesHolder, cancelTokenSource.Token).ConfigureAwait(false);
            while (true)
            {
                // Checking for an empty queue and clearing the flag in one locked step closes the
                // race with StartWorkerIfIdle. A file queued before this check keeps the loop
                // going, and a file queued after it finds isProcessing false and starts a new
                // worker.
                lock (queueLock)
                {
                    if (filesQueue.IsEmpty)
                    {
                        isProcessing = false;
                        return;
                    }
                }
                string fileName = string.Empty;
                // Peek, then import, then dequeue, so the file stays at the head of the queue
                // while it is being imported.
                if (filesQueue.TryPeek(out fileName))
                {
                    await importer.ImportCardholdersAsync(fileName, cancelTokenSource.Token).ConfigureAwait(false);
                    // If the import throws, this dequeue is skipped and the file stays at the
                    // head, to be tried again by the next worker.
                    _ = filesQueue.TryDequeue(out fileName);
                }

                // Cancellation is checked only between files, and any files still queued wait
                // until the next Run clears them.
                if (cancelTokenSource.IsCancellationRequested)
                    break;
            }
            lock (queueLock)
            {
                isProcessing = false;
            }
        }

        public Task Stop()
        {
            // Cancelling ends the worker loop after its current file. The watcher is disabled
            // before disposal so that no further events queue files.
            cancelTokenSource.Cancel();
            if (folderWatcher != null)
            {
                folderWatcher.EnableRaisingEvents = false;
                folderWatcher.Dispose();
            }
            folderWatcher = null;
            return Task.CompletedTask;
        }
        /// <summary>
        /// This module needs no command handling, and the empty string is the reply ExTask passes
        /// back to the host.
        /// </summary>
        public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            return Task.FromResult(string.Empty);
        }
        public Task ProcessEventMessage(HardwareEventMessage message)
        {
            return Task.CompletedTask;
        }
        #endregion
    }
}
