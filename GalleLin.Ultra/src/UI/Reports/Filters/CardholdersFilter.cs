/*
 * Supplies the cardholder list for a report's object filter. GetData finds the enclosing tree form
 * and wraps a server request for employee cardholders in that form's long-task indicator. It then
 * tags each name with its employee ID. A failed request or a missing form both yield an empty
 * collection.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Cardholders filter.
    /// Uses ICardholders interface of Server Client to get cardholders.
    /// </summary>
    public class CardholdersFilter : ObjectsFilter
    {
        #region Properties

        public ICardholders cardholders { get; }

        #endregion

        #region Constructors

        public CardholdersFilter(ICardholders cardholders)
        {
            // Display texts the ObjectsFilter base shows for its default, selected and available
            // lists.
            SelectedAllbyDefaultMessage = "All Cardholders selected by default";
            SelectedObjectsMessage = "Selected Cardholders";
            AvailableObjectsMessage = "Available Cardholders";
            this.cardholders = cardholders;
        }

        #endregion

        #region Support

        private enum LongTaskType
        {
            LoadCardholders
        }

        protected override async Task<ObservableCollection<BaseHardwareClass>> GetData()
        {
            // Without an ITreeForm parent there is no long-task indicator, so nothing is loaded.
            ITreeForm? window = this.FindParent<ITreeForm>();
            if (window == null)
            {
                return new ObservableCollection<BaseHardwareClass>();
            }

            window.LongTask.Start(LongTaskType.LoadCardholders);
            try
            {
                var tasks = await cardholders.ShortByLetter_GetList(CardholderFistLetter.Any, CardholderType.Empoloyees);
                // Appends the employee ID, so "Smith" with ID 42 appears as "Smith [42]".
                var rList = new ObservableCollection<BaseHardwareClass>(tasks.Select(c => { c.Name = $"{c.Name} [{c.EmployeeID}]"; return c; }));
                window.LongTask.Finish(LongTaskType.LoadCardholders);
                return rList;
            }
            catch (Exception ex)
            {
                // Finish runs on this path too, so the started task is closed. The error then goes
                // to RequestErrorParce, and callers get an empty list instead of an exception.
                window.LongTask.Finish(LongTaskType.LoadCardholders);
                this.RequestErrorParce(ex, ex.Message);
                return new ObservableCollection<BaseHardwareClass>();
            }
        }

        #endregion
    }
}
