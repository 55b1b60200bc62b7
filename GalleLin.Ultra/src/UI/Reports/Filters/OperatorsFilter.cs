/*
 * Fills a report filter with the operators list, first finding the enclosing ITreeForm for this
 * control. It then fetches operators through DataReceiverHelper and operators.GetList, and wraps
 * the Operator entries from globalData.Cache as BaseHardwareClass items. Errors are passed to
 * HttpExceptionParcer.RequestErrorParce.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public class OperatorsFilter : ObjectsFilter
    {
        private readonly IOperators operators;
        private readonly GlobalData globalData;

        public OperatorsFilter(IOperators operators, GlobalData globalData)
        {
            SelectedAllbyDefaultMessage = "All Operators selected by default";
            SelectedObjectsMessage = "Selected Operators";
            AvailableObjectsMessage = "Available Operators";

            this.operators = operators;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns an empty collection rather than null when no parent ITreeForm is found and when
        /// the fetch throws, so the caller gets a list in every case.
        /// </summary>
        protected override async Task<ObservableCollection<BaseHardwareClass>> GetData()
        {
            var window = this.FindParent<ITreeForm>();

            if (window == null)
                return new ObservableCollection<BaseHardwareClass>();

            try
            {
                await DataReceiverHelper.GetServerData<Operator>(this, window, globalData,
                    () => operators.GetList(window.ContentHolder, window));
                // Reads from the cache after the awaited fetch, not from the GetList result
                // directly.
                return new ObservableCollection<BaseHardwareClass>(globalData.Cache.Get<Operator>());
            }
            catch (Exception exc) { HttpExceptionParcer.RequestErrorParce(this, exc, null); }

            return new ObservableCollection<BaseHardwareClass>();
        }
    }
}
