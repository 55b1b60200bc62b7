/*
 * Edits a cardholder auto-import configuration inside a hosting tree form: folder paths, a file
 * mask, optional tenant assignment, and an ordered list of field maps pairing system fields with
 * column names from the import file. GetDataContext supplies the first cached AutoImportConfig, or
 * a new one. The user builds FieldMaps by picking an available system field and typing a file
 * column name. Add, Remove, a DataContext change and Cancel each refresh
 * AvailableFieldListSource's view, so already-mapped fields drop out of or return to the available
 * list. Validate pushes the bound editor text to its source and requires at least one field map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    /// <summary>
    /// Interaction logic for AutoImportConfigure.xaml
    /// </summary>
    public partial class AutoImportConfigure : UserControl, IUIType, IValidateForm, IGetDataContext, ICancelForm
    {
        /// <summary>
        /// Found by searching up the tree on Loaded and stays null until then; its ContentHolder's
        /// window owns every message box shown here.
        /// </summary>
        private ITreeForm? treeForm = null;
        private readonly GlobalData globalData;

        /// <summary>
        /// Refreshing this view re-runs any filter on it, which is how the available list follows
        /// changes to FieldMaps.
        /// </summary>
        public CollectionViewSource AvailableFieldListSource { get; set; } = new CollectionViewSource();
        public CollectionViewSource TenantsSourceView { get; set; } = new CollectionViewSource();

        /// <summary>
        /// Holds the column name being typed for the next Add; the empty default keeps the Trim
        /// call in Add_Click from meeting null.
        /// </summary>
        public static readonly DependencyProperty FileFieldNameProperty =
            DependencyProperty.Register("FileFieldName", typeof(string), typeof(AutoImportConfigure), new PropertyMetadata(string.Empty));

        public string FileFieldName
        {
            get => (string)GetValue(FileFieldNameProperty);
            set => SetValue(FileFieldNameProperty, value);
        }

        public Common.UIInterface UIType => Common.UIInterface.CardholderAutoImportConfigure;

        /// <summary>
        /// In multi-customer mode the folder block is hidden and Validate skips the folder checks.
        /// Tenant assignment shows only when the Ad feature is licensed. The field map grid starts
        /// collapsed and becomes visible only in ControlWindow_SizeChanged, once a width can be
        /// set.
        /// </summary>
        public AutoImportConfigure(GlobalData globalData)
        {
            InitializeComponent();
            if (globalData.MultiCustomerMode)
            {
                FoldersConfigurationBlock.Visibility = Visibility.Collapsed;
            }
            this.globalData = globalData;
            if (!globalData.License.IsFeatureEnabled(OptionalFeatures.Ad))
            {
                AssignToTenant.Visibility = Visibility.Collapsed;
            }
            FieldMaps.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The host's New and Delete buttons and its list panes are hidden, since this form edits a
        /// single configuration record. Nothing is changed when no ITreeForm parent is found.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null)
            {
                return;
            }
            treeForm.DeleteButtonControl.Visibility = Visibility.Collapsed;
            treeForm.NewButtonControl.Visibility = Visibility.Collapsed;
            treeForm.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            if (AssignToTenant.Visibility == Visibility.Visible)
            {
                // Matches the tenant list's height to the AD settings block beside it, using the
                // block's height as laid out at load time.
                TenantsList.Height = AdSettingsBlock.ActualHeight;
            }
            // Turns off vertical scrolling in a hosting ScrollViewer, so the control is laid out
            // within the visible height.
            if (Parent is ScrollViewer sv)
            {
                sv.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

       

        /// <summary>
        /// A new configuration brings different FieldMaps, so the available list is filtered again.
        /// </summary>
        private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AvailableFieldListSource.View.Refresh();
        }

        /// <summary>
        /// Every binding is checked even after one fails, so all invalid editors are flagged at
        /// once. UpdateSource forces each binding's validation rules to run against the current
        /// text.
        /// </summary>
        public bool Validate()
        {
            bool validate = true;
            BindingExpression be = FileMask.GetBindingExpression(TextEditBase.TextProperty);
            be.UpdateSource();
            if (be.HasError)
            {
                validate = false;
            }

            if (!globalData.MultiCustomerMode)
            {
                be = HotFolder.GetBindingExpression(TextEditBase.TextProperty);
                be.UpdateSource();
                if (be.HasError)
                {
                    validate = false;
                }

                be = CompleteFolder.GetBindingExpression(TextEditBase.TextProperty);
                be.UpdateSource();
                if (be.HasError)
                {
                    validate = false;
                }

                be = ImageFolder.GetBindingExpression(TextEditBase.TextProperty);
                be.UpdateSource();
                if (be.HasError)
                {
                    validate = false;
                }

                be = SignatureFolder.GetBindingExpression(TextEditBase.TextProperty);
                be.UpdateSource();
                if (be.HasError)
                {
                    validate = false;
                }

                be = LogFolder.GetBindingExpression(TextEditBase.TextProperty);
                be.UpdateSource();
                if (be.HasError)
                {
                    validate = false;
                }
            }
            
            // A missing config or a null FieldMaps counts as zero maps, which fails validation and
            // shows the message box.
            if (((DataContext as AutoImportConfig)?.FieldMaps?.Count ?? 0) < 1)
            {
                validate = false;
                ThemedMessageBox.Show("Cardholder Auto Import", "Fields to import not configured", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(treeForm.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }
            return validate;
        }

        /// <summary>
        /// Uses only the first cached configuration; with an empty or missing cache a new default
        /// AutoImportConfig is returned.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            ObservableCollection<AutoImportConfig> config = this.globalData.Cache.Get<AutoImportConfig>();
            if (config?.Count > 0)
            {
                return config[0];
            }
            else
            {
                return new AutoImportConfig();
            }
        }

        /// <summary>
        /// Re-runs the available-field filter against whatever FieldMaps the current DataContext
        /// now holds.
        /// </summary>
        public void Cancel()
        {
            AvailableFieldListSource.View.Refresh();
        }

        /// <summary>
        /// Does nothing without a config or a selected map; the removed field reappears in the
        /// available list once the view refreshes.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            AutoImportConfig? autoImportConfig = DataContext as AutoImportConfig;
            if (autoImportConfig == null)
            {
                return;
            }
            CardholderFieldMap? CardholderFieldMap = FieldMaps.SelectedItem as CardholderFieldMap;
            if (CardholderFieldMap == null)
            {
                return;
            }
            autoImportConfig.FieldMaps.Remove(CardholderFieldMap);
            AvailableFieldListSource.View.Refresh();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            CardholderFieldMap? availableSystemField = AvailableList.SelectedItem as CardholderFieldMap;
            if (availableSystemField == null)
            {
                ThemedMessageBox.Show("Cardholder Auto Import", "System available field not selected", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(treeForm.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }
            // A name made only of whitespace is rejected, but a valid name is stored untrimmed.
            if (string.IsNullOrEmpty(FileFieldName.Trim()))
            {
                ThemedMessageBox.Show("Cardholder Auto Import", "File field name is empty", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(treeForm.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }
            
            AutoImportConfig? autoImportConfig = DataContext as AutoImportConfig;
            if (autoImportConfig == null)
            {
                return;
            }

            // A clone is mapped, so the item in the available list is not shared with the
            // configuration.
            CardholderFieldMap? CardholderFieldMap = (CardholderFieldMap)availableSystemField.Clone();
            CardholderFieldMap.UserColumnName = FileFieldName;
            autoImportConfig.FieldMaps.Add(CardholderFieldMap);
            // Every map is renumbered by position after the append; with maps A and B present,
            // adding C gives IDs 0, 1 and 2.
            for (int i = 0; i < autoImportConfig.FieldMaps.Count; i++)
            {
                autoImportConfig.FieldMaps[i].UserColumnID = i;
            }
            
            // Clears the input and the selection so the next Add starts fresh.
            FileFieldName = string.Empty;
            AvailableList.UnselectAll();

            AvailableFieldListSource.View.Refresh();
        }

        /// <summary>
        /// Returns true when there is no configuration, so every field shows. Hides items that are
        /// not CardholderFieldMap, and any field whose ID is already in FieldMaps.
        /// </summary>
        public bool AvailableListFilter(object Item)
        {
            AutoImportConfig? autoImportConfig = DataContext as AutoImportConfig;
            if (autoImportConfig == null)
            {
                return true;
            }

            CardholderFieldMap? systemField = Item as CardholderFieldMap;
            if (systemField == null)
            {
                return false;
            }

            return !autoImportConfig.FieldMaps.Where(x => x.ID == systemField.ID).Any();
        }

        /// <summary>
        /// Moves the selected map one place earlier, and does nothing when it is already first. For
        /// example, an item at index 2 is removed and reinserted at 1.
        /// </summary>
        private void Up_Click(object sender, RoutedEventArgs e)
        {
            CardholderFieldMap? CardholderFieldMap = FieldMaps.SelectedItem as CardholderFieldMap;
            if (CardholderFieldMap == null)
            {
                return;
            }
            AutoImportConfig? autoImportConfig = DataContext as AutoImportConfig;
            if (autoImportConfig == null)
            {
                return;
            }

            int index = autoImportConfig.FieldMaps.IndexOf(CardholderFieldMap);
            index--;
            if (index < 0)
            {
                return;
            }
            autoImportConfig.FieldMaps.Remove(CardholderFieldMap);
            autoImportConfig.FieldMaps.Insert(index, CardholderFieldMap);
            // Selects the moved item again so repeated clicks keep moving the same map.
            FieldMaps.SelectedItem = CardholderFieldMap;
        }

        /// <summary>
        /// Moves the selected map one place later. For example, with three maps and the selection
        /// at index 1, the target is 2, which is below 3. After removal the list has two items, so
        /// Insert(2) appends the map at the end.
        /// </summary>
        private void Down_Click(object sender, RoutedEventArgs e)
        {
            CardholderFieldMap? CardholderFieldMap = FieldMaps.SelectedItem as CardholderFieldMap;
            if (CardholderFieldMap == null)
            {
                return;
            }
            AutoImportConfig? autoImportConfig = DataContext as AutoImportConfig;
            if (autoImportConfig == null)
            {
                return;
            }

            int index = autoImportConfig.FieldMaps.IndexOf(CardholderFieldMap);
            index++;
            if (index >= autoImportConfig.FieldMaps.Count)
            {
                return;
            }
            autoImportConfig.FieldMaps.Remove(CardholderFieldMap);
            autoImportConfig.FieldMaps.Insert(index, CardholderFieldMap);
            FieldMaps.SelectedItem = CardholderFieldMap;
        }

        /// <summary>
        /// Double-clicking a mapped row removes it, the same as the Remove button.
        /// </summary>
        private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            Remove_Click(sender, e);
        }

        /// <summary>
        /// The first call while the grid is visible collapses it, so the grid's own width does not
        /// hold the holder's layout. It then retries once the application is idle and 100 ms have
        /// passed. On the retry the grid is collapsed, so its width is set from the space left.
        /// </summary>
        private void ControlWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (FieldMaps.Visibility == Visibility.Visible)
            {
                FieldMaps.Visibility = Visibility.Collapsed;
                Dispatcher.InvokeAsync(async () =>
                {
                    await Task.Delay(100);
                    // The retry is skipped if the grid became visible again in the meantime.
                    if (FieldMaps.Visibility == Visibility.Collapsed)
                    {
                        ControlWindow_SizeChanged(sender, e);
                    }
                }, DispatcherPriority.ApplicationIdle);
                return;
            }
            // Fills the holder's width minus the buttons panel and a 20-pixel margin; for example,
            // a 600 holder and an 80 panel give 500.
            FieldMaps.Width = GridHolder.ActualWidth - ButtonsPanel.ActualWidth - 20;
            FieldMaps.Visibility = Visibility.Visible;
            
        }
    }
}
