/*
 * Retrieves MobileLockOne locks from the server client and returns them as an
 * ObservableCollection. GetList mirrors the gateway loader with a LoadLocks progress key: it
 * optionally starts tracking, then marks every lock with IsFullObject and calls EndEdit. It closes
 * tracking on both paths. On failure it logs the error, reports it to the owner and returns an
 * empty collection rather than null.
 */
using System.Windows;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Extentions;
using ILocks = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne.IMobileLockOneLocks;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.MobileLockOne
{
    using Helpers = GalleLin.Common.Helpers;
    public class MobileLockOneLocks : IMobileLockOneLocks
    {
        private readonly ILoggerAdapter<MobileLockOneLocks> logger;
        /// <summary>
        /// Server-client lock source that GetList reads from.
        /// </summary>
        private readonly ILocks _Locks;

        public MobileLockOneLocks(ILoggerAdapter<MobileLockOneLocks> logger, ILocks locks)
        {
            this.logger = logger;
            _Locks = locks;
        }

        private enum LongTaskType
        {
            LoadLocks
        }

        public async Task<ObservableCollection<MobileLockOneLock>> GetList(UIElement owner, GalleLin.Ultra.Interfaces.ILongTask LongTask = null)
        {
            ObservableCollection<MobileLockOneLock> list = null;
            // When the owner is an ILongTask, it replaces the LongTask argument; either may be
            // absent.
            if (owner is GalleLin.Ultra.Interfaces.ILongTask)
                LongTask = (GalleLin.Ultra.Interfaces.ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadLocks);
            try
            {
                // Because of ConfigureAwait(false), the later Finish and RequestErrorParce calls
                // may run off the UI context.
                IEnumerable<MobileLockOneLock> data = await _Locks.GetList().ConfigureAwait(false);
                // The explicit BaseClass cast per element exposes the shared flag and EndEdit; a
                // mismatched type throws and is caught.
                foreach (BaseClass element in data)
                {
                    element.IsFullObject = true;
                    element.EndEdit();
                }
                list = new ObservableCollection<MobileLockOneLock>(data);
                LongTask?.LongTask?.Finish(LongTaskType.LoadLocks);
            }
            catch (Exception error)
            {
                logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));
                // Finishing here as well keeps a started LoadLocks entry from staying open after
                // an error.
                LongTask?.LongTask?.Finish(LongTaskType.LoadLocks);
                owner.RequestErrorParce(error);
            }
            // For example, four locks from the server yield Count 4, while an exception yields an
            // empty collection.
            return list ?? new ObservableCollection<MobileLockOneLock>();
        }
    }
}
