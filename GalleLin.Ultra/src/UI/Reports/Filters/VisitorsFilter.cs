/*
 * Supplies the visitor list for a report filter: the constructor sets the filter's three prompt
 * texts and keeps the cardholder service, and GetData loads every visitor cardholder across all
 * first letters as a collection. While loading, it drives the enclosing tree form's long-task
 * indicator.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Ultra.Extentions;
using System.Windows;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public class VisitorsFilter : ObjectsFilter
    {
        public Interfaces.ServerClient.Cardholders.ICardholders cardholders { get; }
        public VisitorsFilter(Interfaces.ServerClient.Cardholders.ICardholders cardholders) : base()
        {
            SelectedAllbyDefaultMessage = "All Visitors selected by default";
            SelectedObjectsMessage = "Selected Visitors";
            AvailableObjectsMessage = "Available Visitors";

            this.cardholders = cardholders;
        }

        protected async override Task<ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass>> GetData()
        {
            var window = this.FindParent<Interfaces.ITreeForm>();

            // Without a parent tree form there is no indicator to drive, so an empty list is
            // returned and the service is not called.
            if (window == null)
            {
                return new ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass>();
            }

            window.LongTask.Start(LongTaskType.LoadCardholders);
            try
            {
                var result = new ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass>(await cardholders.ShortByLetter_GetList(CardholderFistLetter.All, CardholderType.Visitor, default));
                window.LongTask.Finish(LongTaskType.LoadCardholders);

                return result;
            }
            catch (Exception ex)
            {
                // Finishing here as well as after success keeps the indicator from staying on when
                // the request throws.
                window.LongTask.Finish(LongTaskType.LoadCardholders);
                this.RequestErrorParce(ex, ex.Message);
                return new ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass>();
            }
        }

        /// <summary>
        /// Key that pairs each Start with its matching Finish on LongTask.
        /// </summary>
        private enum LongTaskType
        {
            LoadCardholders
        }
    }
}
