/*
 * Loads tenants from the server client into an ObservableCollection, following the same flow as
 * the card format loader. Progress goes through an optional long task, and each item is marked
 * full and has EndEdit called on it. Errors are logged, reported to the owner and turned into an
 * empty collection.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration
{
    public class Tenants : ITenants
    {
        private readonly ILoggerAdapter<Tenants> logger;
        private readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.ITenants tenants;

        public Tenants(ILoggerAdapter<Tenants> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.ITenants tenants)
        {
            this.logger = logger;
            this.tenants = tenants;
        }

        public async Task<ObservableCollection<Tenant>> Get(UIElement owner, Ultra.Interfaces.ILongTask? LongTask = null)
        {
            ObservableCollection<Tenant>? result = null;

            if (owner is Ultra.Interfaces.ILongTask)
                LongTask = (Ultra.Interfaces.ILongTask)owner;

            LongTask?.LongTask?.Start(LongTaskType.LoadTenants);

            try
            {
                IEnumerable<Tenant>? value = await tenants.Get().ConfigureAwait(false);

                // Each tenant is cast to BaseClass so IsFullObject can be set and EndEdit called
                // before the collection is built.
                foreach (BaseClass baseClass in value)
                {
                    baseClass.IsFullObject = true;
                    baseClass.EndEdit();
                }

                result = new ObservableCollection<Tenant>(value);
                // Finish appears here and again in the catch rather than in a finally block, so
                // both the success path and the failure path end the task.
                LongTask?.LongTask?.Finish(LongTaskType.LoadTenants);
            }
            catch(Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                LongTask?.LongTask?.Finish(LongTaskType.LoadTenants);
                owner.RequestErrorParce(ex);
            }

            // Callers get an empty collection, not null, when loading failed.
            return result ?? new();
        }

        private enum LongTaskType
        {
            LoadTenants
        }
    }
}
