using System.Collections.ObjectModel;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    /// <summary>
    /// Group of hardware objects
    /// </summary>
    public class Group : BaseHardwareClass
    {
        /// <summary>
        /// Kind of hardware the group holds
        /// </summary>
        public GlobalHardwareType GroupType { get; set; }
        /// <summary>
        /// Member objects
        /// </summary>
        public ObservableCollection<BaseHardwareClass> Objects { get; set; } = new ObservableCollection<BaseHardwareClass>();
        public System.Collections.Generic.List<BaseHardwareClass> Hardware { get; set; }
        public bool IsChecked { get; set; }
        public int ParentGroupID { get; set; }
        public object TreeElement { get; set; }
        public bool bExpand { get; set; }
    }
}
