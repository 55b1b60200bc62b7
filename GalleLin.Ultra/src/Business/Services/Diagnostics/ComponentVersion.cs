/*
 * Fetches the component version entries from the server-side IComponentVersion client and returns
 * them as an ObservableCollection, with one extra entry for this desktop client. The optional long
 * task is started before the request and finished on both success and failure. Errors are logged
 * and passed to the owner instead of being thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Diagnostics;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.Diagnostics
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class ComponentVersion : IComponentVersion
    {
        private readonly ILoggerAdapter<ComponentVersion> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Diagnostics.IComponentVersion componentVersion;


        /// <summary>
        /// Type operation to Long task
        /// </summary>
        private enum LongTaskType
        {
            LoadComponentVersion = 0,
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ComponentVersion(
            ILoggerAdapter<ComponentVersion> logger,
            GalleLin.Ultra.Interfaces.ServerClient.Diagnostics.IComponentVersion componentVersion)
        {
            this.logger = logger;
            this.componentVersion = componentVersion;
        }

        /// <inheritdoc />
        public async Task<ObservableCollection<GalleLin.Common.ComponentVersion>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<GalleLin.Common.ComponentVersion> list = null;

            // An owner that implements ILongTask takes precedence over the LongTask argument. With
            // neither one, the null-conditional operators skip the Start and Finish calls.
            if (owner is ILongTask task) LongTask = task;
            LongTask?.LongTask?.Start(LongTaskType.LoadComponentVersion);

            try
            {
                // ConfigureAwait(false) lets the rest of the method, including the Finish calls
                // and the error handling, continue without returning to the captured
                // synchronization context.
                var data = await componentVersion.Get().ConfigureAwait(false);
                list = new ObservableCollection<GalleLin.Common.ComponentVersion>(data);
                // The desktop entry is appended after the server entries: three server entries
                // give four items, and an empty server list gives only this one. Its version comes
                // from the assembly that defines this instance's runtime type, or from a default
                // Version (0.0) if that lookup yields null.
                list.Add(new GalleLin.Common.ComponentVersion(ComponentCategories.DesktopClient)
                {
                    ProductName = "Desktop Client",
                    ProductVersion = System.Reflection.Assembly.GetAssembly(GetType())?.GetName()?.Version ?? new Version()
                });
                
                LongTask?.LongTask?.Finish(LongTaskType.LoadComponentVersion);
            }
            catch (Exception e)
            {
                // Nothing is rethrown. The exception is logged, Finish is called so the earlier
                // Start is paired, and the owner receives the exception through RequestErrorParce.
                logger.LogError(e, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadComponentVersion);
                owner.RequestErrorParce(e);
            }

            // After a failure list is still null, so callers get an empty collection without the
            // desktop entry rather than null.
            return list ?? new ObservableCollection<GalleLin.Common.ComponentVersion>();
        }
    }
}
