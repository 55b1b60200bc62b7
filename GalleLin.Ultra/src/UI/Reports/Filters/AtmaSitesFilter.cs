/*
 * Supplies a report filter whose selectable objects are Atma controllers, loaded through the
 * injected command helper in the context of the nearest parent tree form. An empty collection is
 * returned when no such parent exists or the load call throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Reports.Filters {
    public class AtmaSitesFilter : ObjectsFilter {
        private readonly IOperatorCommandHelper operatorCommand;
        public AtmaSitesFilter(IOperatorCommandHelper operatorCommand) {
            SelectedAllbyDefaultMessage = "All Sites selected by default";
            SelectedObjectsMessage = "Selected Sites";
            AvailableObjectsMessage = "Available Sites";
            this.operatorCommand = operatorCommand;
        }

        /// <summary>
        /// Only exceptions thrown while starting the load are caught here; a task that faults later
        /// is passed back unchanged.
        /// </summary>
        protected override Task<System.Collections.ObjectModel.ObservableCollection<BaseHardwareClass>> GetData() {
            var mainForm = this.FindParent<ITreeForm>();
            // Without a parent tree form the load has no context, so the filter shows no sites.
            if(mainForm is null)
                return Task.FromResult(new System.Collections.ObjectModel.ObservableCollection<BaseHardwareClass>());
            try {
                return operatorCommand.Load_Controllers(new List<HardwareType> { HardwareType.Atma }, mainForm, mainForm, new List<BaseHardwareClass>());
            }
            catch(Exception e) {
                // After reporting the error, control falls through to the empty result below.
                HttpExceptionParcer.RequestErrorParce(this, e, null);
            }
            return Task.FromResult(new System.Collections.ObjectModel.ObservableCollection<BaseHardwareClass>());
        }
    }
}
