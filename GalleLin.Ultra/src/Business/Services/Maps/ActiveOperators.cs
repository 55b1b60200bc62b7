#pragma warning disable CS8073
#pragma warning disable IDE0060

using GalleLin.Common;
using System.Collections.ObjectModel;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Maps;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.Maps
{
    public class ActiveOperators : IActiveOperators
    {
        private readonly ILoggerAdapter<ActiveOperators> logger;
        private readonly Ultra.Interfaces.ServerClient.Maps.IActiveOperators activeOperators;

        public ActiveOperators(ILoggerAdapter<ActiveOperators> logger, Ultra.Interfaces.ServerClient.Maps.IActiveOperators activeOperators)
        {
            this.logger = logger;
            this.activeOperators = activeOperators;
        }

        public async Task<ObservableCollection<ActiveOperator>> GetList(UIElement owner, Ultra.Interfaces.ILongTask? LongTask = null)
        {
            ObservableCollection<ActiveOperator>? result = null;

            // When the owner has its own long-task interface, it takes precedence over the
            // LongTask parameter.
            if (owner is Ultra.Interfaces.ILongTask)
                LongTask = (Ultra.Interfaces.ILongTask)owner;

            LongTask?.LongTask?.Start(LongTaskType.LoadActiveOperators);

            try
            {
                IEnumerable<ActiveOperator>? value = await activeOperators.GetList().ConfigureAwait(false);

                foreach (BaseClass baseClass in value)
                {
                    baseClass.IsFullObject = true;
                    baseClass.EndEdit();
                }

                result = new ObservableCollection<ActiveOperator>(value);

                LongTask?.LongTask?.Finish(LongTaskType.LoadActiveOperators);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                LongTask?.LongTask?.Finish(LongTaskType.LoadActiveOperators);
                owner.RequestErrorParce(ex);
            }

            return result ?? new();
        }

        /// <summary>
        /// Private key for Start and Finish, so both calls refer to the same load.
        /// </summary>
        private enum LongTaskType
        {
            LoadActiveOperators
        }
    }
}
