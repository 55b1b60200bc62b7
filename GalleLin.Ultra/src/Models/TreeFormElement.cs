using System.Windows.Media;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// One category of a tree form (ITreeForm): its caption and icon, the screen and record type it shows
    /// and the cache methods that load, save, delete and filter its records.
    /// </summary>
    public class TreeFormElement
    {
        public ImageSource Image { get; set; }
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public string WindowTitle { get; set; }
        public string HelpTopicId { get; set; }
        public string FilterLabel { get; set; }
        public bool IsFilterEnable { get; set; }
        public Type UserControl { get; set; }
        public Type DataContextType { get; set; }
        public object Cache { get; set; }
        public Func<ITreeForm, Task> PreLoadCache { get; set; }
        public Func<ITreeForm, Task> GetItemsSource { get; set; }
        public Func<ITreeForm, IBaseClass, Task> GetFullElement { get; set; }
        public Func<ITreeForm, IBaseClass, Task<bool>> Save { get; set; }
        public Func<ITreeForm, IBaseClass, Task<bool>> Delete { get; set; }
        public Func<ITreeForm, IBaseClass, Task<bool>> CheckEnableDelete { get; set; }
        public Action<BaseClass> InitNewObject { get; set; }
        public Action<ITreeForm, BaseHardwareClass, BaseHardwareClass> CopyAction { get; set; }
        public Func<object, object, bool> FilterByMethod { get; set; }
        public Func<LicenseHelper> IsLicenseOK { get; set; }
        public Action ControlRemovedFromParent { get; set; }
    }
}
