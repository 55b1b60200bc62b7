/*
 * Retrieves MobileLockOne gateways from the server client as an ObservableCollection. GetList can
 * start a LoadGateways entry on a long-task tracker, taken from the owner or the parameter. It
 * flags each gateway with IsFullObject and calls EndEdit before building the collection. It
 * finishes the entry whether the call succeeds or fails. Exceptions are logged and handed to the
 * owner, and the method then returns an empty collection.
 */
using System.Windows;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Extentions;
using IGateways = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne.IMobileLockOneGateways;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.MobileLockOne
{
    using Helpers = GalleLin.Common.Helpers;
    public class MobileLockOneGateways : IMobileLockOneGateways
    {
        private readonly ILoggerAdapter<MobileLockOneGateways> logger;
        /// <summary>
        /// Server-client gateway source; GetList makes a single call to it.
        /// </summary>
        private readonly IGateways _Gateways;

        public MobileLockOneGateways(ILoggerAdapter<MobileLockOneGateways> logger, IGateways gateways)
        {
            this.logger = logger;
            _Gateways = gateways;
        }

        private enum LongTaskType
        {
            LoadGateways
        }

        public async Task<ObservableCollection<MobileLockOneGateway>> GetList(UIElement owner, GalleLin.Ultra.Interfaces.ILongTask LongTask = null)
        {
            ObservableCollection<MobileLockOneGateway> list = null;
            // The owner's own tracker, when present, overrides the LongTask argument; if none is
            // available, progress reporting is skipped.
            if (owner is GalleLin.Ultra.Interfaces.ILongTask)
                LongTask = (GalleLin.Ultra.Interfaces.ILongTask)owner;
            LongTask?.LongTask?.Start(LongTaskType.LoadGateways);
            try
            {
                // ConfigureAwait(false) lets the remaining steps continue on whatever thread
                // completes the call.
                IEnumerable<MobileLockOneGateway> data = await _Gateways.GetList().ConfigureAwait(false);
                // A non-BaseClass element causes InvalidCastException here, which the catch below
                // handles.
                foreach (BaseClass element in data)
                {
                    element.IsFullObject = true;
                    element.EndEdit();
                }
                list = new ObservableCollection<MobileLockOneGateway>(data);
                LongTask?.LongTask?.Finish(LongTaskType.LoadGateways);
            }
            catch (Exception error)
            {
                // The log entry is tagged with this class and the GetList method name.
                logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));
                LongTask?.LongTask?.Finish(LongTaskType.LoadGateways);
                owner.RequestErrorParce(error);
            }
            // For example, two gateways returned give Count 2, and any failure gives Count 0.
            return list ?? new ObservableCollection<MobileLockOneGateway>();
        }
    }
}
