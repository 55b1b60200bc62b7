/*
 * Dialog for choosing which user group a face recognition cardholder entry maps to. The
 * constructor builds a name-sorted view of the cached user-type groups, filtered by GroupFilter.
 * Callers must then call SetDataContext with the IDs of groups already in use and the entry being
 * edited, which refreshes the view. OK requires a selected group, copies its name into the entry
 * and closes with a true dialog result.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public partial class FaceRecognitionCardholderEdit : ThemedWindow
    {
        /// <summary>
        /// IDs of groups already taken by other entries; stays null until SetDataContext runs.
        /// </summary>
        private IEnumerable<int> UsedCardholdersGroup;

        public CollectionViewSource GroupListSource { get; }

        public static readonly DependencyProperty CardholderGroupProperty = DependencyProperty.Register(
            nameof(CardholderGroup), typeof(FaceRecognitionCardholderGroup), typeof(FaceRecognitionCardholderEdit), new PropertyMetadata());

        public FaceRecognitionCardholderGroup CardholderGroup
        {
            get { return (FaceRecognitionCardholderGroup)GetValue(CardholderGroupProperty); }
            set { SetValue(CardholderGroupProperty, value); }
        }

        public FaceRecognitionCardholderEdit(GlobalData globalData)
        {
            GroupListSource = new CollectionViewSource
            {
                Source = globalData.Cache.Get<Group>().Where(x => x.GroupType == GlobalHardwareType.Users)
            };

            GroupListSource.View.SortDescriptions.Clear();
            GroupListSource.View.SortDescriptions.Add(new System.ComponentModel.SortDescription { PropertyName = nameof(Group.Name), Direction = System.ComponentModel.ListSortDirection.Ascending });
            // Until SetDataContext supplies both inputs they are null, so the filter hides every
            // group and the list starts empty.
            GroupListSource.View.Filter = GroupFilter;

            InitializeComponent();
        }

        public void SetDataContext(IEnumerable<int> UsedCardholdersGroup, FaceRecognitionCardholderGroup CardholderGroup)
        {
            this.UsedCardholdersGroup = UsedCardholdersGroup;
            this.CardholderGroup = CardholderGroup;

            // Refresh re-runs GroupFilter with the new used IDs and the edited entry.
            GroupListSource.View.Refresh();
        }

        private bool GroupFilter(object x)
        {
            bool result = false;

            if (x is not Group group) return result;

            // Groups used elsewhere are hidden, but the edited entry's own group stays visible:
            // with used IDs {3, 5} and the entry on group 5, group 3 is hidden while group 5 and
            // all other groups show.
            if (UsedCardholdersGroup is not null)
                result = !UsedCardholdersGroup.Contains(group.ID);

            if (CardholderGroup is not null)
                result |= CardholderGroup.GroupID == group.ID;

            return result;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the dialog open and shows a stop message until a group is picked.
            if (GroupList.SelectedItem is not Group)
            {
                ThemedMessageBox.Show("Face recognition cardholder group validation", "Cardholder group not selected", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Stop, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            CardholderGroup.Name = ((Group)GroupList.SelectedItem).Name;
            DialogResult = true; Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is left unset, so ShowDialog returns false to the caller.
            Close();
        }
    }
}
