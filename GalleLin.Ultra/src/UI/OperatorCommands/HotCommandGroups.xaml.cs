/*
 * A WPF user control edits the HotCommandGroup held in its DataContext. It moves HotCommand
 * entries from an available list into the group's Items and back, checks the group name binding,
 * and sends every item in the group as an operator command. Both lists are shown through
 * CollectionViewSources. AvailableListFilter hides commands that are already in the group, so each
 * change to Items is followed by RefreshFilter to keep the two lists apart.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Layout.Core;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Common;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    /// <summary>
    /// Interaction logic for HotCommandGroups.xaml
    /// </summary>
    public partial class HotCommandGroups : UserControl, IValidateForm, ICancelForm
    {
        public CollectionViewSource AvailableListSource { get; private set; }
        public CollectionViewSource AssignedListSource { get; private set; }

        private HotCommandItemComparer comparer;
        private readonly IOperatorCommands sendCommand;
      
        public HotCommandGroups(IOperatorCommands sendCommand)
        {
            // The assigned source is pointed at the current group's Items on each DataContext
            // change; these objects exist before InitializeComponent so the XAML can bind to them.
            this.AvailableListSource = new CollectionViewSource();
            this.AssignedListSource = new CollectionViewSource();
            this.comparer = new HotCommandItemComparer();
            this.sendCommand = sendCommand;
            InitializeComponent();
        }

        /// <summary>
        /// Forces the name box to push its text to the source now, so validation rules run even if
        /// focus never left the box; a binding error makes the form invalid.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            BindingExpression nameTextBinding = this.GroupNameBox.GetBindingExpression(TextEdit.TextProperty);
            nameTextBinding.UpdateSource();
            if (nameTextBinding.HasError)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Commands go out one at a time, each awaited before the next. The first failure ends the
        /// loop, so with three items and the second throwing, the first is already sent and the
        /// third never is; the error is reported and no success box appears.
        /// </summary>
        private async void SendCommandButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a group as DataContext the click does nothing.
            if (!(this.DataContext is HotCommandGroup dataContext))
            {
                return;
            }

            var success = false;

            try
            {
                foreach (var item in dataContext.Items)
                {
                   
                    await this.sendCommand.SendOperatorCommand(new CommandMessage()
                    {
                        CommandID = item.CommandID,
                        HardwareType = Converter.ObjectType2HardwareType(item.ObjectTypeID),
                        ObjectID = item.ObjectID,
                        ObjectType = item.ObjectTypeID
                    });
                }

                success = true;
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }

            if (success)
            {
                ThemedMessageBoxParameters mbp = new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                // The result is discarded because the box only offers OK; it is owned by and
                // centred on the hosting window.
                _ = ThemedMessageBox.Show("Hot Command Goups", "All commands successfully sent.", MessageBoxButton.OK, MessageBoxResult.OK, mbp);
            }
        }

        /// <summary>
        /// A null new DataContext changes nothing, so the assigned source keeps the previous
        /// group's Items; any other non-null value still refreshes both views.
        /// </summary>
        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                if (e.NewValue is HotCommandGroup launcher)
                {
                    this.AssignedListSource.Source = launcher.Items;
                    // The sort is set on the view itself, and it is cleared first so repeated
                    // DataContext changes don't stack duplicate Name sorts.
                    ListCollectionView realAssignedListSource = (ListCollectionView)this.AssignedListSource.View;
                    realAssignedListSource.SortDescriptions.Clear();
                    realAssignedListSource.SortDescriptions.Add(new System.ComponentModel.SortDescription() { PropertyName = "Name" });
                }

                this.RefreshFilter();
            }
        }

        /// <summary>
        /// A HotCommand is shown only while the group holds no item whose HotCommandID equals its
        /// ID; for example, a group item with HotCommandID 5 hides the command with ID 5. Without a
        /// group, or for a non-HotCommand item, nothing is shown.
        /// </summary>
        internal bool AvailableListFilter(object Item)
        {
            HotCommandGroup dataContext = this.DataContext as HotCommandGroup;
            HotCommand AvailableObject = Item as HotCommand;
            if (dataContext == null || AvailableObject == null)
            {
                return false;
            }

            if (dataContext.Items.Any(x => x.HotCommandID == AvailableObject.ID))//If already in the group do not display.
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refresh re-runs the filter and sort, which is needed because the filter reads the
        /// group's Items and WPF doesn't re-evaluate it on its own when they change.
        /// </summary>
        private void RefreshFilter()
        {
            if (this.AvailableListSource.View is ListCollectionView realAvailableListSource && realAvailableListSource != null)
            {
                realAvailableListSource.Refresh();
            }

            if (this.AssignedListSource.View is ListCollectionView realAssignedListSource && realAssignedListSource != null)
            {
                realAssignedListSource.Refresh();
            }
        }

        private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The add handler is reused with null arguments, which it never reads.
            if (e.ChangedButton == MouseButton.Left)
            {
                AddSelected_Click(null, null);
            }
        }

        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            // The direct cast assumes a group is bound, unlike the send handler which checks
            // first.
            HotCommandGroup realDataContext = (HotCommandGroup)this.DataContext;
            if (this.AvailableList.SelectedItems.Count == 0)
            {
                return;
            }
            foreach (HotCommand item in this.AvailableList.SelectedItems)
            {
                // Fields are copied into a new group item, keeping the source HotCommand's ID so
                // the filter can recognise it.
                realDataContext.Items.Add(new HotCommandGroupItem()
                {
                    HotCommandID = item.ID,
                    Name = item.Name,
                    CommandID = item.CommandID,
                    ObjectID = item.ObjectID,
                    ObjectTypeID = item.ObjectType
                });
            }

            this.RefreshFilter();
        }

        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            HotCommandGroup realDataContext = (HotCommandGroup)this.DataContext;

            // AvailableList.Items holds only the filtered, visible entries, so commands already in
            // the group are not added twice.
            foreach (HotCommand item in this.AvailableList.Items)
            {
                realDataContext.Items.Add(new HotCommandGroupItem()
                {
                    HotCommandID = item.ID,
                    Name = item.Name,
                    CommandID = item.CommandID,
                    ObjectID = item.ObjectID,
                    ObjectTypeID = item.ObjectType
                });
            }

            this.RefreshFilter();
        }

        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            HotCommandGroup realDataContext = (HotCommandGroup)this.DataContext;
            if (this.AssignedList.SelectedItems.Count == 0)
            {
                return;
            }

            // Selected items are copied first because each removal from Items changes
            // AssignedList.SelectedItems, and removing while enumerating it would throw.
            List<HotCommandGroupItem> removalItems = new List<HotCommandGroupItem>();
            foreach (HotCommandGroupItem item in this.AssignedList.SelectedItems)
            {
                removalItems.Add(item);
            }

            foreach (HotCommandGroupItem item in removalItems)
            {
                realDataContext.Items.Remove(item);
            }

            this.RefreshFilter();
        }

        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            HotCommandGroup realDataContext = (HotCommandGroup)this.DataContext;
            realDataContext.Items.Clear();
            this.RefreshFilter();
        }

        private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                RemoveSelected_Click(null, null);
            }
        }

        /// <summary>
        /// Cancel only refreshes the views; it does not undo changes already made to the group's
        /// Items.
        /// </summary>
        public void Cancel()
        {
            this.RefreshFilter();
        }
    }
}
