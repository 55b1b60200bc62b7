/*
 * Retrieves the RCD records from the server client, marks each one with IsFullObject before
 * calling EndEdit, and exposes them as an ObservableCollection. Like the elevator, floor and relay
 * loaders, it wraps the request in a Start/Finish pair on an optional ILongTask. On any exception
 * it logs the error, reports it to HttpExceptionParcer with the owner, and returns an empty
 * collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    using Helpers = GalleLin.Common.Helpers;
    public class RCDs : IRCDs
    {
        private readonly ILoggerAdapter<RCDs> logger;
        private readonly global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IRCDs rcds;

        public RCDs(ILoggerAdapter<RCDs> logger, global::GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IRCDs rcds)
        {
            this.logger = logger;
            this.rcds = rcds;
        }

        public async Task<ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDRcd>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            // An owner that is itself an ILongTask overrides the LongTask parameter.
            if (owner is ILongTask ownedLongTask)
            {
                LongTask = ownedLongTask;
            }
            // The same LoadRCD value is passed to Start here and to both Finish calls, which pairs
            // them up.
            LongTask?.LongTask?.Start(LongTaskType.LoadRCD);
            ObservableCollection<ClientCommon.WebServiceModels.DCD.DCDRcd>? res = null;

            try
            {
                var resaol = await rcds.GetList().ConfigureAwait(false);
                foreach (var item in resaol)
                {
                    // Of the four loaders, this is the only one that sets a flag on each item, and
                    // it does so before EndEdit runs.
                    item.IsFullObject = true;
                    item.EndEdit();
                }
                res = new(resaol);

                LongTask?.LongTask?.Finish(LongTaskType.LoadRCD);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadRCD);
                HttpExceptionParcer.RequestErrorParce(owner, ex, null);
            }

            // The caller cannot tell a failed request from an empty result, because both return an
            // empty collection.
            return res ?? [];
        }

        private enum LongTaskType
        {
            LoadRCD
        }
    }
}
