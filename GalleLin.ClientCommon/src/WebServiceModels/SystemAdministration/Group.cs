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

        /// <summary>
        /// Updates data; the member objects are copied into this group's own list
        /// </summary>
        /// <param name="source">source to update from</param>
        public override void Update(BaseClass source)
        {
            base.Update(source);
            if (source is Group group)
            {
                Objects.Clear();
                foreach (BaseHardwareClass item in group.Objects)
                {
                    Objects.Add(item);
                }
            }
        }
        /// <summary>
        /// Cancel edit: restores the name, tenant and member objects from Original
        /// </summary>
        public override void CancelEdit()
        {
            if (Original != null)
            {
                Update(Original);
            }
            base.CancelEdit();
        }
    }
}
