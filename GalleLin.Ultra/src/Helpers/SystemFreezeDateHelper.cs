using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// The license's system freeze date: once it has passed, records can no longer be added, copied,
    /// saved or deleted.
    /// </summary>
    public class SystemFreezeDateHelper : ISystemFreezeDateHelper
    {
        private readonly GlobalData globalData;

        public SystemFreezeDateHelper(GlobalData globalData)
        {
            this.globalData = globalData;
        }

        public void CheckButtonEnable(IEditButtons buttons, TreeFormElement treeElement)
        {
            if (buttons == null || globalData.License.SystemFreezeDate >= DateTime.Now)
            {
                return;
            }
            foreach (var button in new[] { buttons.SaveButtonControl, buttons.DeleteButtonControl, buttons.NewButtonControl, buttons.CopyButtonControl })
            {
                if (button != null)
                {
                    button.IsEnabled = false;
                }
            }
        }
    }
}
