/*
 * Supplies the elevator list for a report filter. It locates the enclosing tree window and hands
 * the work to the operator command helper's elevator loader. It falls back to an empty collection
 * when there is no window or when the call throws synchronously.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters {
    public class ElevatorsFilter : ObjectsFilter {
        readonly IOperatorCommandHelper operatorCommand;
        /// <summary>
        /// This is the only entry of the type list sent to Load_Elevators; its initial value is
        /// Door.
        /// </summary>
        public   HardwareType        HardwareType { get; set; } = HardwareType.Door;
        public ElevatorsFilter(IOperatorCommandHelper operatorCommand) {
            SelectedAllbyDefaultMessage = "All Elevators selected by default";
            SelectedObjectsMessage = "Selected Elevators";
            AvailableObjectsMessage = "Available Elevators";
            this.operatorCommand = operatorCommand;
        }
        protected override Task<ObservableCollection<BaseHardwareClass>> GetData() {
            var window = this.FindParent<ITreeForm>();
            if (window == null) return Task.FromResult(new ObservableCollection<BaseHardwareClass>());
            try {
                return operatorCommand.Load_Elevators(new List<HardwareType> { HardwareType }, window, window, new List<BaseHardwareClass>());
            }
            catch (System.Exception ex) {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }
            return Task.FromResult(new ObservableCollection<BaseHardwareClass>());
        }
    }
}
