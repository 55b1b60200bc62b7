/*
 * Loads the operator list from the server client for display and replaces each operator's password
 * and confirmation with a fixed mask before editing is ended. Long-task start and finish calls
 * bracket the request. On an exception, the error is logged and passed to the HTTP error handler
 * with the owner, and the empty collection is returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using IOperatorsClient = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IOperators;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    public class Operators : IOperators
    {
        private readonly ILoggerAdapter<Operators> logger;
        private readonly IOperatorsClient operators;

        public Operators(ILoggerAdapter<Operators> logger, IOperatorsClient operators)
        {
            this.logger = logger;
            this.operators = operators;
        }
        public async Task<ObservableCollection<Operator>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            var result = new ObservableCollection<Operator>();
            if (owner is ILongTask obj)
            {
                LongTask = obj;
            }
            // Start and both Finish calls use the same LoadOperators key, and Finish appears on
            // both the success and the failure path.
            LongTask?.LongTask?.Start(LongTaskType.LoadOperators);

            try
            {
                var r = await operators.GetList().ConfigureAwait(false);

                foreach (var item in r)
                {
                    // Both fields get the same mask string, so the password and its confirmation
                    // match for every loaded operator. EndEdit runs only after the masking.
                    item.Password = "********************";
                    item.ConfirmPwd = "********************";
                    item.EndEdit();
                }
                result = new ObservableCollection<Operator>(r);

                LongTask?.LongTask?.Finish(LongTaskType.LoadOperators);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadOperators);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            return result ?? [];
        }

        enum LongTaskType
        {
            LoadOperators,
        }
    }
}
