/*
 * Code-behind for the face-recognition settings panel inside a tree form. On Loaded it finds the
 * parent ITreeForm and hides the buttons and list panels that don't apply. The two sync buttons
 * pass work to the MgiFaceRecognitionCache of the tree's selected root item. Cardholder groups in
 * the grid are added and edited through a modal FaceRecognitionCardholderEdit dialog, which is
 * given the GroupIDs already in use.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using static GalleLin.Ultra.Interfaces.IUIType;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public partial class MgiFaceRecognitionSettings : UserControl, Interfaces.IGetDataContext, Interfaces.IUIType
	{
        private Interfaces.ITreeForm tree;
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Filled with face-recognition cameras by MgiFaceRecognitionCache.Get; it is created
        /// before InitializeComponent, so it is not null while the markup loads.
        /// </summary>
        public CollectionViewSource CamerasSource { get; private set; }
        /// <summary>
        /// Set by MgiFaceRecognitionCache.Get; while it is null, GetDataContext returns a new empty
        /// instance.
        /// </summary>
        public FaceRecognitionSettings FaceRecognitionSettings { get; set; }
        public MgiFaceRecognitionSettings(IServiceProvider serviceProvider)
        {
            this.CamerasSource = new CollectionViewSource();
            this.InitializeComponent();
            this.serviceProvider = serviceProvider;
        }

        public UIInterface UIType => UIInterface.FaceRecognition;

        /// <summary>
        /// Does nothing in the designer or without a parent ITreeForm; otherwise it stores the tree
        /// for the button handlers, hides delete, new and list controls, and disables scrolling of
        /// the content holder.
        /// </summary>
        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            this.tree = this.FindParent<Interfaces.ITreeForm>();
            if (this.tree == null) return;
            this.tree.ShowHideButtons(this);
            this.tree.DeleteButtonControl.Visibility = Visibility.Collapsed;
            this.tree.NewButtonControl.Visibility = Visibility.Collapsed;
            this.tree.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            this.tree.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.tree.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        /// <summary>
        /// Runs only when the selected root item's Cache is an MgiFaceRecognitionCache; it uses the
        /// tree stored by the Loaded handler.
        /// </summary>
        private async void FullDownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.tree.RootTreeSelectedItem.Cache is MgiFaceRecognitionCache cache)) return;
            await cache.FacesSync(this.tree);
        }

        private async void FullCameraDownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.tree.RootTreeSelectedItem.Cache is MgiFaceRecognitionCache cache)) return;
            await cache.CamerasSync(this.tree);
        }

        /// <summary>
        /// Hands the tree form the loaded settings, or an empty FaceRecognitionSettings before any
        /// load.
        /// </summary>
        public BaseHardwareClass GetDataContext() => this.FaceRecognitionSettings ?? new FaceRecognitionSettings();

        /// <summary>
        /// Removes the grid's selected group from the CadrholderGroups of the settings bound as
        /// DataContext.
        /// </summary>
        private void CardholderGroup_Delete(object sender, RoutedEventArgs e)
        {
            ((FaceRecognitionSettings)this.DataContext).CadrholderGroups.Remove((FaceRecognitionCardholderGroup)this.CardholderGroupsGrid.SelectedItem);
        }

        /// <summary>
        /// The dialog edits a clone, so the selected row changes only if the dialog returns true;
        /// Update then copies the edited values back, and HasChanges marks the settings as
        /// modified.
        /// </summary>
        private void CardholderGroup_Edit(object sender, RoutedEventArgs e)
        {
            var dialog = this.serviceProvider.GetRequiredService<FaceRecognitionCardholderEdit>();
            dialog.SetDataContext(((FaceRecognitionSettings)this.DataContext).CadrholderGroups.Select(x => x.GroupID), ((FaceRecognitionCardholderGroup)this.CardholderGroupsGrid.SelectedItem).Clone());
            if(Window.GetWindow(this).ShowChildModal(dialog) == true)
            {
                ((FaceRecognitionCardholderGroup)this.CardholderGroupsGrid.SelectedItem).Update(dialog.CardholderGroup);
                ((FaceRecognitionSettings)this.DataContext).HasChanges = true;
            }
        }

        /// <summary>
        /// The dialog is owned by the hosting window and uses its icon; the new group is added only
        /// when the dialog returns true.
        /// </summary>
        private void CardholderGroup_Add(object sender, RoutedEventArgs e)
        {
            var dialog = this.serviceProvider.GetRequiredService<FaceRecognitionCardholderEdit>();
            dialog.SetDataContext(((FaceRecognitionSettings)this.DataContext).CadrholderGroups.Select(x => x.GroupID), new FaceRecognitionCardholderGroup());
            dialog.Owner = Window.GetWindow(this);
            dialog.Icon = dialog.Owner.Icon;
            if (dialog.Owner.ShowChildModal(dialog) == true)
            {
                ((FaceRecognitionSettings)this.DataContext).CadrholderGroups.Add(dialog.CardholderGroup);
            }
        }

        /// <summary>
        /// A double-click on a row opens the same edit dialog for the selected group.
        /// </summary>
        private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            CardholderGroup_Edit(sender, e);
        }
    }
}
