using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.Ultra.ViewModels.Maps
{
    /// <summary>
    /// This class is part of temporary backup solution - keeps all cameras and it's group associations
    /// </summary>
    public class DeviceMapItemsHolder : BaseHardwareClass
    {
        /// <summary>
        /// Contains only root group, used for root element
        /// </summary>
        public DeviceMapItem DeviceMapRoot { get; private set; }

        /// <summary>
        /// Creates like that only for root group
        /// </summary>
        /// <param name="root">Root group item</param>
        public DeviceMapItemsHolder(DeviceMapItem root)
        {
            // Uses the same int.MaxValue ID as a newly initialised EventGridColorViewModel.
            ID = int.MaxValue;
            DeviceMapRoot = root;
        }

        /// <summary>
        /// Never asks for saving, so this holder never triggers a save prompt.
        /// </summary>
        public override bool AskForSaving()
        {
            return false;
        }
    }
}
