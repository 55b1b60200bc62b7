/*
 * Supplies the small predicates, filters and default-setters that MainWindow hands to its grids,
 * trees and command wiring. Filters take an item and a filter argument as plain objects, cast them
 * with "as", and mostly return false when either cast yields null. The tenant filters treat a
 * tenant whose ID is int.MinValue as the "All" entry that matches every item. The setters prepare
 * a freshly created object, such as a group's type or a camera's default vendor, before it is
 * edited. Two reflection helpers turn a window or tree property into a name/value pair.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using Newtonsoft.Json;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration.Mercury;
using GalleLin.Ultra.UI.SystemAdministration;
using GalleLin.Ultra.ViewModels.Settings.Schedules;
using Group = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group;
using CctvCamera = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvCamera;
using CctvCameraViewModel = GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera;

namespace GalleLin.Ultra
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow
    {
        #region Alarms handling

        /// <summary>
        /// Registered with a Collapsed default, so the alarms pane stays hidden until something
        /// sets this property.
        /// </summary>
        public static readonly DependencyProperty AlarmsPaneVisibleProperty =
            DependencyProperty.Register(nameof(AlarmsPaneVisible), typeof(Visibility), typeof(MainWindow),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// An item that is not an AlarmAckMessage reaches MessagesFilter as null; the true flag
        /// selects new alarms, where ShowAcknowledgedAlarms passes false.
        /// </summary>
        private bool ShowNewAlarms(object o, object a)
        {
            return MessagesFilter(o as AlarmAckMessage, true);
        }

        private bool ShowAcknowledgedAlarms(object o, object a)
        {
            return MessagesFilter(o as AlarmAckMessage, false);
        }

        /// <summary>
        /// Looks up the open Event Monitor panel by its Name and does nothing when the panel is not
        /// open or holds different content.
        /// </summary>
        private async void ClearEvent(ExecutedRoutedEventArgs e)
        {
            var eventMonitor = DockLayoutManagerExtension.GetItems(DockManager)
                .OfType<LayoutPanel>()
                .FirstOrDefault(x => x.Name == OpenedWindowTypes.EventMonitor.ToString());

            if (eventMonitor == null) return;

            if (eventMonitor.Content is not UI.EventMonitor.EventMonitor em) return;

            // When no row is selected, or the selection is not an AlarmMessage, -1 is sent in
            // place of an alarm ID.
            await EventReaderHelper.ClearAlarm((em.AlarmsGrid.SelectedItem as AlarmMessage)?.AlarmID ?? -1);
        }

        /// <summary>
        /// Objects of any other type pass through unchanged.
        /// </summary>
        private static void MarkAsAlarm(BaseClass o)
        {
            if (o is AlarmAckMessage a)
                a.IsAlarm = true;
        }

        /// <summary>
        /// Matches on the same Name string that ClearEvent uses, so both agree on which panel is
        /// the Event Monitor.
        /// </summary>
        private static bool IsEventMonitorPanel(LayoutPanel x)
        {
            return x.Name == OpenedWindowTypes.EventMonitor.ToString();
        }

        /// <summary>
        /// Each of these setters stamps a new group with the type of the tab it was created on; the
        /// direct cast throws InvalidCastException if the object is not a Group.
        /// </summary>
        private void GroupTypeForGlobalGroupAreasRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Area;
        }

        private void GroupTypeForGlobalGroupCardholdersRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Cardholders;
        }

        private void GroupTypeForGlobalGroupCardsRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Card;
        }

        private void GroupTypeForGlobalGroupPanelsRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Panel;
        }

        private void GroupTypeForGlobalGroupReadersRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Reader;
        }

        private void GroupTypeForGlobalGroupOutputsRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Output;
        }

        private void GroupTypeForGlobalGroupInputsRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Input;
        }

        private void GroupTypeForGlobalGroupDashboardsRequired(BaseClass o)
        {
            ((Group) o).GroupType = GlobalHardwareType.Dashboard;
        }

        /// <summary>
        /// Turns destination into an unsaved copy of src: the copied name, parent name and ID are
        /// cleared afterwards, so the copy cannot be mistaken for the source.
        /// </summary>
        private void GlobalHardwareTreeDirty(ITreeForm treefrm, BaseHardwareClass src,
            BaseHardwareClass destination)
        {
            destination.Update(src);
            destination.Name = string.Empty;
            destination.NameWithParent = string.Empty;
            // Replaces the ID that Update copied from src, so the copy no longer carries the
            // source's ID.
            destination.ID = int.MaxValue;
            // Closes the edit that holds the copied values, then opens a new one; HasChanges is
            // raised only after that, so the copy is flagged as modified.
            destination.EndEdit();
            destination.BeginEdit();
            destination.HasChanges = true;
        }

        /// <summary>
        /// True only for an enabled license entry whose feature is FeatureMercuryNoMonitorMode;
        /// CopyCommand24 to CopyCommand27 apply the same test.
        /// </summary>
        private static bool CopyCommand23(OptionalFeatureLicense x)
        {
            return x.IsEnabled && x.Feature == OptionalFeatures.FeatureMercuryNoMonitorMode;
        }

        private static bool CopyCommand24(OptionalFeatureLicense x)
        {
            return x.IsEnabled && x.Feature == OptionalFeatures.FeatureMercuryNoMonitorMode;
        }

        private static bool CopyCommand25(OptionalFeatureLicense x)
        {
            return x.IsEnabled && x.Feature == OptionalFeatures.FeatureMercuryNoMonitorMode;
        }

        private static bool CopyCommand26(OptionalFeatureLicense x)
        {
            return x.IsEnabled && x.Feature == OptionalFeatures.FeatureMercuryNoMonitorMode;
        }

        private static bool CopyCommand27(OptionalFeatureLicense x)
        {
            return x.IsEnabled && x.Feature == OptionalFeatures.FeatureMercuryNoMonitorMode;
        }

        /// <summary>
        /// Leaves the camera untouched unless the license has the CCTV feature enabled.
        /// </summary>
        private void DefaultCameraToDahua(BaseClass o)
        {
            if (globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.CCTV && x.IsEnabled))
            {
                // The direct cast throws if the new object is not a CctvCamera.
                var c = (CctvCamera) o;
                c.CCTVType = CCTVType.Dahua;
                // Extra receives a serialized default Camera, so the Dahua-specific settings start
                // from that object's initial values.
                c.Extra = JsonConvert.SerializeObject(new Camera());
            }
        }

        /// <summary>
        /// The Filter*Groups methods pass the grid item and the selected tenant to the cache
        /// together with a fixed group type; arguments of the wrong type arrive there as null.
        /// </summary>
        private static bool FilterAreaGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Area);
        }

        private static bool FilterCardholderGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Cardholders);
        }

        private static bool FilterCardGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Card);
        }

        private static bool FilterPanelGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Panel);
        }

        private static bool FilterReaderGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Reader);
        }

        private static bool FilterOutputGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Output);
        }

        private static bool FilterInputGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Input);
        }

        private static bool FilterDashboardGroups(GroupsCache cache, object o, object a)
        {
            return cache.Filter(o as Group, a as BaseHardwareClass, GlobalHardwareType.Dashboard);
        }

        private static bool FilterRegion(RegionsCache cache, object c, object t)
        {
            return cache.FilterByTenant(c as MercuryRegion, t as Tenant);
        }

        /// <summary>
        /// Example: tenant ID 5 keeps only levels with TenantID 5; the "All" entry (int.MinValue)
        /// keeps every level; a missing tenant or a non-AccessLevel item gives false.
        /// </summary>
        private bool IsAccessLevelInTenant(object o, object a)
        {
            var l = o as AccessLevel;
            var t = a as BaseHardwareClass;
            if (l == null || t == null)
                return false;
            return l.TenantID == t.ID || t.ID == int.MinValue;
        }

        /// <summary>
        /// A time period can belong to several tenants, so membership is tested against its tenant
        /// array and not a single ID.
        /// </summary>
        private bool IsTimePeriodInTenant(object o, object a)
        {
            var l = o as TimePeriod;
            var t = a as BaseHardwareClass;
            if (l == null || t == null)
                return false;
            return l.InTenantArray.Contains(t.ID) || t.ID == int.MinValue;
        }

        private bool IsOperatorCommandSchedule(object o, object a)
        {
            var s = o as OperatorCommandSchedule;

            // The property pattern is false for null, so items that are not
            // OperatorCommandSchedule are rejected.
            return s is {TaskType: ScheduleTaskType.RunCommandsForOperators};
        }

        /// <summary>
        /// Works like the time-period filter, but reads the holiday's own tenant array.
        /// </summary>
        private bool IsHolidayInTenant(object o, object a)
        {
            var l = o as Holiday;
            var t = a as BaseHardwareClass;
            if (l == null || t == null)
                return false;
            return l.InTenantsAsArray.Contains(t.ID) || t.ID == int.MinValue;
        }

        /// <summary>
        /// Only a single TenantID is compared here; int.MinValue again stands for all tenants.
        /// </summary>
        private static bool IsCardsViewInTenant(object o, object a)
        {
            var l = o as CardsViewConfig;
            var t = a as IBaseClass;
            if (t == null || l == null)
                return false;
            return t.ID == int.MinValue || l.TenantID == t.ID;
        }

        /// <summary>
        /// Keeps only database backup schedules; the filter argument is ignored.
        /// </summary>
        private static bool IsDatabaseBackupSchedule(object o, object a)
        {
            return o is DatabaseBackupSchedule;
        }

        /// <summary>
        /// Same tenant rule as the card-view filter, applied to floor maps.
        /// </summary>
        private static bool IsFloorMapInTenant(object o, object a)
        {
            var l = o as FloorMap;
            var t = a as IBaseClass;
            if (t == null || l == null)
                return false;
            return t.ID == int.MinValue || l.TenantID == t.ID;
        }

        private static bool IsHikvisionCamera(object o, object a)
        {
            // For a null or non-camera item the comparison is null against Hikvision, which is
            // false.
            return (o as CctvCameraViewModel)?.CCTVType == CCTVType.Hikvision;
        }

        /// <summary>
        /// An ID of 0 is treated as a template that has not been saved, so it is excluded.
        /// </summary>
        private static bool IsSavedCardholderTemplate(object o, object a)
        {
            var t = o as CardholderTemplate;
            return t != null && t.ID != 0;
        }

        private static bool HasEventMonitorRight(UserRight x)
        {
            return x.Page == UIInterface.EventMonitor;
        }

        private static bool HasAlarmsRight(UserRight x)
        {
            return x.Page == UIInterface.Alarms;
        }

        /// <summary>
        /// General form of the two page checks above, with the page passed in by the caller.
        /// </summary>
        private static bool HasPage(UserRight x, UIInterface uiInterface)
        {
            return x.Page == uiInterface;
        }

        /// <summary>
        /// GetValue is called with no index arguments, so an indexed property throws
        /// TargetParameterCountException here; ReadTreeProperty behaves the same.
        /// </summary>
        private static KeyValuePair<string, object> ReadWindowProperty(Window item, PropertyInfo property)
        {
            return new KeyValuePair<string, object>(property.Name, property.GetValue(item, null));
        }

        private static KeyValuePair<string, object> ReadTreeProperty(ITreeForm tree, PropertyInfo property)
        {
            return new KeyValuePair<string, object>(property.Name, property.GetValue(tree, null));
        }

        /// <summary>
        /// The group tabs' filter: a tab lists the groups of its own type; a tenant chosen in the
        /// filter box (not the "All" entry, ID int.MinValue) keeps only that tenant's groups.
        /// </summary>
        private static bool GroupsFilter(Group group, BaseHardwareClass tenant, GlobalHardwareType groupType)
        {
            // A group of another type never appears on this tab, whatever tenant is selected.
            if (group == null || group.GroupType != groupType)
                return false;
            // A null tenant is treated like the "All" entry.
            return tenant == null || tenant.ID == int.MinValue || group.TenantID == tenant.ID;
        }

        /// <summary>
        /// Compares the commands with ==, so the button must hold the same command object, or one
        /// for which == returns true.
        /// </summary>
        private static bool IsCommandButton(BarButtonItem x, ICommand command)
        {
            return x.Command == command;
        }

        #endregion
    }
}
