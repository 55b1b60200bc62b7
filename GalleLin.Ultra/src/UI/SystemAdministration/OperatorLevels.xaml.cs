/*
 * Builds an operator level editor. The constructor adds a rights tab for each hardware type that
 * is Other or enabled by the license, and each of these tabs hosts an OperatorLevelRightControl
 * bound to OperatorRights. It also adds a Reports tab when the current operator has allowed
 * reports. When an OperatorLevel becomes the data context, its reports are filled and, the first
 * time only, hardware tabs without matching rights are removed. Loading disables the host tree
 * form's scroll bars, and unloading sets them back to Auto.
 */
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Models;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class OperatorLevels : UserControl, IValidateForm, IUIType
    {
        private ITreeForm? parent;
        private readonly GlobalData globalData;

        public UIInterface UIType => UIInterface.OperatorLevels;

        /// <summary>
        /// Set after the first pruning so later data contexts never prune again; removed tabs are
        /// not re-added.
        /// </summary>
        private bool TabsHidden;

        /// <summary>
        /// Read when an OperatorLevel becomes the data context and passed to its FillReports
        /// together with ReportTypes.
        /// </summary>
        public IEnumerable<ReportCategory> ReportCategories { get; internal set; }
        public IEnumerable<ReportType> ReportTypes { get; internal set; }

        public OperatorLevels(GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            InitializeComponent();

            // Distinct drops enum members that share a value, which would otherwise produce
            // duplicate tabs.
            foreach (HardwareType hardwareType in Enum.GetValues<HardwareType>().Distinct())
            {
                // Other is always shown; every other type needs the license to enable it.
                if (hardwareType != HardwareType.Other
                    && !globalData.License.IsHardwareEnabled(hardwareType))
                    continue;

                TabItem item = new TabItem();
                item.Header = hardwareType.GetDescriptionAttribute();
                OperatorLevelRightControl control = serviceProvider.GetService<OperatorLevelRightControl>();
                control.HardwareType = hardwareType;
                item.Content = control;
                RightsTabControl.Items.Add(item);

                // The path is resolved against the inherited DataContext, so each control follows
                // whichever level is currently set.
                control.SetBinding(OperatorLevelRightControl.OperatorRightSourceProperty,
                    new System.Windows.Data.Binding("OperatorRights"));
            }

            // This checks the logged-in operator's rights from globalData, not the rights of the
            // level being edited.
            if (globalData.OperatorRights.AllowedReports.Any())
            {
                TabItem item = new TabItem();
                item.Header = "Reports";

                ReportsRights reportsRights = serviceProvider.GetService<ReportsRights>();
                reportsRights.SetBinding(FrameworkElement.DataContextProperty,
                    new System.Windows.Data.Binding("ReportRights"));

                item.Content = reportsRights;
                RightsTabControl.Items.Add(item);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a tree form ancestor, the scroll bars and buttons are left unchanged.
            parent = this.FindParent<ITreeForm>();
            if (parent == null)
                return;

            parent.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            parent.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            parent.ShowHideButtons(this);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parent != null)
            {
                parent.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                parent.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            // Cleared so a later Unloaded without a new Loaded does not touch a stale form.
            parent = null;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is OperatorLevel operatorLevel)
            {
                operatorLevel.FillReports(ReportCategories, ReportTypes);

                if (!TabsHidden)
                    HideEmptyTabs(operatorLevel);
            }
        }

        private void HideEmptyTabs(OperatorLevel newValue)
        {
            // Only hardware tabs are candidates, so the Reports tab stays. The array copy lets
            // items be removed from Items while looping.
            TabItem[] tabList = RightsTabControl.Items.Cast<TabItem>()
                                                .Where(x => x.Content is OperatorLevelRightControl)
                                                .ToArray();

            for (int i = 0; i < tabList.Length; i++)
            {
                TabItem? item = tabList[i];

                // For example, if the level's rights contain only Other entries, every other
                // hardware tab is removed.
                if (item != null &&
                    !newValue.OperatorRights.Any(x => x.HardwareType == ((OperatorLevelRightControl)item.Content).HardwareType))
                {
                    RightsTabControl.Items.Remove(item);
                }
            }

            TabsHidden = true;
        }

        public bool Validate()
        {
            bool isValid = true;

            var textExpression = LevelName.GetBindingExpression(TextBox.TextProperty);

            // Pushes the typed text to the source so binding validation runs; HasError then
            // reflects its result.
            textExpression.UpdateSource();

            if (textExpression.HasError)
                isValid = false;

            return isValid;
        }
    }
}
