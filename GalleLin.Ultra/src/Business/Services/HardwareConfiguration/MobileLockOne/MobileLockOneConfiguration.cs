/*
 * Fetches the single MobileLockOne configuration from the server client, calls EndEdit on it and
 * returns it. Progress is bracketed by Start and Finish on an optional long-task object. Finish
 * sits in a finally block, so it runs on success and on failure. Failures are logged and passed to
 * the owner element.
 */
using GalleLin.Common;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.MobileLockOne
{
    public class MobileLockOneConfiguration : IMobileLockOneConfiguration
    {
        private readonly ILoggerAdapter<MobileLockOneConfiguration> logger;
        private readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne.IMobileLockOneConfiguration bussines;

        public MobileLockOneConfiguration(ILoggerAdapter<MobileLockOneConfiguration> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne.IMobileLockOneConfiguration bussines)
        {
            this.logger = logger;
            this.bussines = bussines;
        }

        public async Task<ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration?> Get(UIElement owner, Ultra.Interfaces.ILongTask? LongTask = null)
        {
            ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration? result = null;

            if (owner is Ultra.Interfaces.ILongTask)
                LongTask = (Ultra.Interfaces.ILongTask)owner;

            LongTask?.LongTask?.Start(LongTaskType.LoadConfiguration);

            try
            {
                // The server client may return null, which skips EndEdit here and falls through to
                // the new() default below.
                result = await bussines.Get().ConfigureAwait(false);
                result?.EndEdit();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                owner.RequestErrorParce(ex);
            }
            finally
            {
                LongTask?.LongTask?.Finish(LongTaskType.LoadConfiguration);
            }

            // Never returns null: both a null fetch and an exception yield a freshly constructed
            // configuration.
            return result ?? new();
        }

        private enum LongTaskType
        {
            LoadConfiguration
        }
    }
}
