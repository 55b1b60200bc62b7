/*
 * A WPF control that pairs a numeric tag label with a door object and shows doors split into an
 * unassigned view and an assigned view. On load it hides the hosting tree form's standard buttons
 * and device list. If the license lacks the feature, it shows an information box and closes a
 * matching docked doors panel, when one is found. Assigning builds a new door record from the
 * selected door and the entered label and sends it through the injected door service. It then
 * reloads the form's cache and updates the message shown. Editing clones a grid row into a dialog
 * and copies the changes back only when the dialog is confirmed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.Ultra.UI.Cardholders;

public partial class FENRIVEXTags : IGetDataContext, IUIType, ICancelForm
{
    /// <summary>
    /// The label starts at 100000. The filters read 0 as "no tag" and any positive value as
    /// assigned.
    /// </summary>
    public static readonly DependencyProperty TagLabelProperty = DependencyProperty.Register(
        nameof(TagLabel),
        typeof(int),
        typeof(FENRIVEXTags),
        new(100000));

    /// <summary>
    /// The assign handler needs this property and the combo box's selected item to both be non-null
    /// before it sends anything.
    /// </summary>
    public static readonly DependencyProperty SelectedDoorProperty = DependencyProperty.Register(
        nameof(SelectedDoor),
        typeof(FENRIVEXDoor),
        typeof(FENRIVEXTags),
        new(null));

    /// <summary>
    /// The outcome text of the last assign attempt. Control_Loaded resets it to empty, together
    /// with its colour.
    /// </summary>
    public static readonly DependencyProperty AssignMessageProperty = DependencyProperty.Register(
        nameof(AssignMessage),
        typeof(string),
        typeof(FENRIVEXTags),
        new(string.Empty));

    public static readonly DependencyProperty AssignMessageColorProperty = DependencyProperty.Register(
        nameof(AssignMessageColor),
        typeof(Brush),
        typeof(FENRIVEXTags),
        new(Brushes.Black));

    /// <summary>
    /// Null until Control_Loaded finds a parent tree form. The assign handler does nothing while it
    /// stays null.
    /// </summary>
    private ITreeForm? form;
    private readonly GlobalData globalData;
    private readonly IUMCDoors fenrivexDoors;
    private readonly IServiceProvider serviceProvider;

    public FENRIVEXTags(GlobalData globalData, IUMCDoors fenrivexDoors, IServiceProvider serviceProvider)
    {
        this.globalData = globalData;
        this.fenrivexDoors = fenrivexDoors;
        this.serviceProvider = serviceProvider;
        // Both view sources are created before InitializeComponent, so they are not null while the
        // components initialize.
        AvailableDoorsSource = new();
        AssignedTagsSource = new();
        InitializeComponent();
    }

    public Common.UIInterface UIType { get { return Common.UIInterface.FENRIVEXTags; } }

    public int TagLabel { get => (int)GetValue(TagLabelProperty); set => SetValue(TagLabelProperty, value); }

    public FENRIVEXDoor? SelectedDoor { get => (FENRIVEXDoor?)GetValue(SelectedDoorProperty); set => SetValue(SelectedDoorProperty, value); }

    public string AssignMessage { get => (string)GetValue(AssignMessageProperty); set => SetValue(AssignMessageProperty, value); }

    public Brush AssignMessageColor { get => (Brush)GetValue(AssignMessageColorProperty); set => SetValue(AssignMessageColorProperty, value); }

    public FENRIVEXDoors? FENRIVEXDoorsLists { get; set; }

    public CollectionViewSource AvailableDoorsSource { get; set; }

    public CollectionViewSource AssignedTagsSource { get; set; }

    /// <summary>
    /// The same member is passed to LongTask.Start and LongTask.Finish so that both calls refer to
    /// one task.
    /// </summary>
    private enum LongTaskType
    {
        [Description("Assigning FENRIVEX Tag...")]
        AssigningFENRIVEXTag
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        AssignMessageColor = Brushes.Black;
        AssignMessage = string.Empty;
        // Without a parent form the rest of the setup is skipped, including the license check.
        form = this.FindParent<ITreeForm>();
        if (form == null)
        {
            return;
        }

        form.ShowHideButtons(this);
        form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        form.NewButtonControl.Visibility = Visibility.Collapsed;
        form.SaveButtonControl.Visibility = Visibility.Collapsed;
        form.CancelButtonControl.Visibility = Visibility.Collapsed;

        form.ChangeListControlVisibility(DeviceListVisibility: Visibility.Collapsed);
        form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

        if (!globalData.License.IsFeatureEnabled(OptionalFeatures.FENRIVEXFeature))
        {
            var mainWindow = this.GetMainWindow();
            if (mainWindow == null)
            {
                return;
            }

            // Matches a panel named exactly after the doors window type, or one whose name
            // continues after that type and a double underscore, such as "FENRIVEXDoors__2".
            var panel = mainWindow.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Name == OpenedWindowTypes.FENRIVEXDoors.ToString() || x.Name.StartsWith($"{OpenedWindowTypes.FENRIVEXDoors}__"));
            if (panel == null)
            {
                return;
            }

            ThemedMessageBox.Show(
                title: "FENRIVEX Tags",
                messageBoxText: "Open doors with your mobile phone.\r\n \r\n•     Open door with a click on your phone\r\n•     Easy to set-up\r\n•     Works on all readers powered through Millennium Ultra\r\n \r\nFor quotes and questions, contact customer service at customerservice@vendor.example or call 1-555-010-0100\r\n",
                button: MessageBoxButton.OK,
                defaultResult: MessageBoxResult.OK,
                new(
                    icon: MessageBoxImage.Information,
                    richContent: false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
            // Runs after the modal box returns, so the panel closes only once the user has
            // dismissed the message.
            mainWindow.DockManager.DockController.Close(panel);
        }
    }

    private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A null new context leaves the current filtered views untouched.
        if(e.NewValue != null)
        {
            RefreshFilters();
        }
    }

    private async void AssignButton_Click(object sender, RoutedEventArgs e)
    {
        if (form == null)
        {
            return;
        }

        if (SelectedDoor == null || AvailableDoorsComboBox.SelectedItem == null)
        {
            AssignMessageColor = Brushes.Orange;
            AssignMessage = "Object is not selected";
            return;
        }

        try
        {
            form.LongTask?.Start(LongTaskType.AssigningFENRIVEXTag);
            // A fresh object carries only the ID, the object type and the label, so the selected
            // door is not changed by the call.
            var doorToAssign = new FENRIVEXDoor()
            {
                ID = SelectedDoor.ID,
                ObjectType = SelectedDoor.ObjectType,
                TagLabel = TagLabel
            };
            // With CancellationToken.None the request cannot be cancelled from this control.
            await fenrivexDoors.Assign(doorToAssign, CancellationToken.None);
            // The cache is reloaded after a successful assign so that both filtered lists pick up
            // the new tag. This only happens when the root tree item holds a FENRIVEXCache.
            if (form.RootTreeSelectedItem.Cache is FENRIVEXCache data)
            {
                // The cache is reloaded only when the root tree item holds a FENRIVEXCache.
                await data.FENRIVEXTagsPreLoadCache(form);
            }

            AssignMessageColor = Brushes.DarkGreen;
            AssignMessage = $"Tag {TagLabel} has been successfully assigned to the object";
        }
        catch (ExecutionException ex)
        {
            AssignMessageColor = Brushes.Red;
            // Errors marked visible to the user appear inline in red. Any other ExecutionException
            // goes to a message box. The return still runs the finally block.
            if (ex.IsVisibleToUser)
            {
                AssignMessage = ex.Message;
                return;
            }

            ThemedMessageBox.Show("Assigning tag", ex.Message,
                MessageBoxButton.OK, MessageBoxResult.OK, new(icon: MessageBoxImage.Information, richContent: false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
        }
        catch (Exception ex)
        {
            // Other exceptions only show a box, so the inline message and its colour keep their
            // earlier values.
            ThemedMessageBox.Show("Assigning tag", ex.Message,
                MessageBoxButton.OK, MessageBoxResult.OK, new(icon: MessageBoxImage.Information, richContent: false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
        }
        finally
        {
            // Runs on success, on failure and on the early return alike, so the long task started
            // above is always finished.
            form?.LongTask?.Finish(LongTaskType.AssigningFENRIVEXTag);
        }
    }

    #region Filters
    /// <summary>
    /// A door with label 0 counts as available and one with label 5 as assigned. A negative label
    /// or a non-door item matches neither filter.
    /// </summary>
    public bool AvailableFilter(object item) => item is FENRIVEXDoor door && door.TagLabel == 0;

    public bool AssignedFilter(object item) => item is FENRIVEXDoor door && door.TagLabel > 0;

    private void RefreshView(ICollectionView collectionView)
    {
        // Only a ListCollectionView is refreshed. A null view or any other view type is left as it
        // is.
        if (collectionView is ListCollectionView listCollectionView)
        {
            listCollectionView.Refresh();
        }
    }

    private void RefreshFilters()
    {
        RefreshView(AvailableDoorsSource.View);
        RefreshView(AssignedTagsSource.View);
    }
    #endregion

    private void EditButton_Click(object sender, RoutedEventArgs e)

    {
        // Reads the row from the grid cell data behind the clicked button. A click from anything
        // else returns early.
        var rowData = ((sender as Button)?.DataContext as EditGridCellData)?.Row as FENRIVEXDoor;
        if (rowData == null)
        {
            return;
        }

        var editWindow = serviceProvider.GetService<FENRIVEXTag>();
        // The dialog edits a clone, so cancelling leaves the row in the grid unchanged.
        var clonedRow = rowData.Clone();
        editWindow.DataContext = clonedRow;
        var result = editWindow.ShowDialog();
        // A null dialog result is treated as false, so nothing is copied back.
        if (result.GetValueOrDefault() == true)
        {
            // The confirmed clone is copied into the original row, and the filters are reapplied
            // because the label may have moved the row between the views.
            rowData.Update(clonedRow);
            RefreshFilters();
        }
    }

    #region IGetDataContext

    public BaseHardwareClass GetDataContext()
    {
        // Returns an empty doors object when no lists have been set.
        return FENRIVEXDoorsLists ?? new FENRIVEXDoors();
    }

    #endregion

    #region ICancelForm

    public void Cancel()
    {
        // Cancelling only reapplies both filters. No edits are reverted here.
        RefreshFilters();
    }
    #endregion
}
