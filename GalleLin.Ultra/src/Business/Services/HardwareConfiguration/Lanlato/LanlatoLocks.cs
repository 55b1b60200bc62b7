/*
 * Loads the Lanlato lock list through the server client and returns it as an observable
 * collection. GetList starts a progress task keyed by LoadLocks and awaits the client. It then
 * flags each lock as a full object, ends its edit, and finishes the task. Errors are logged and
 * reported against the owner instead of being passed to the caller.
 */
using DevExpress.Xpf.Editors.Settings;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;


namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Lanlato
{
    using Helpers = GalleLin.Common.Helpers;
    /// <summary>
    /// Wraps the server client for Lanlato locks so callers get a progress indicator, logging and a
    /// user error report. Failures are never rethrown.
    /// </summary>
    public class LanlatoLocks : ILanlatoLocks
    {
        private readonly ILoggerAdapter<LanlatoLocks> logger;
        /// <summary>
        /// The server-side client that actually fetches the locks. This class only adds progress,
        /// logging and error handling around it.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoLocks _Locks;

        public LanlatoLocks(ILoggerAdapter<LanlatoLocks> logger, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato.ILanlatoLocks locks)
        {
            this.logger = logger;
            _Locks = locks;
        }

        public async Task<ObservableCollection<LanlatoLock>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<LanlatoLock> d = null; 

            // An owner that implements ILongTask takes precedence over the LongTask argument.
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadLocks);
            try
            {
                var collection = await _Locks.GetList().ConfigureAwait(false);
                // A null list from the client is not treated as an error. The task is still
                // finished, and the caller receives an empty collection with no error report.
                if (collection != null)
                {
                    foreach (var item in collection)
                    {
                        item.IsFullObject = true;
                        item.EndEdit();
                    }
                    d = new ObservableCollection<LanlatoLock>(collection);
                }
                // This call sits outside the null check, so the progress task is finished whether
                // or not a list came back.
                LongTask?.LongTask?.Finish(LongTaskType.LoadLocks);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadLocks);
                // The error is passed to HttpExceptionParcer with the owner only after logging and
                // finishing the task.
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // For example, a null client result leaves d null, so this returns a new empty
            // collection.
            return d ?? new ObservableCollection<LanlatoLock>();
        }

        private enum LongTaskType { LoadLocks };
    }
}
