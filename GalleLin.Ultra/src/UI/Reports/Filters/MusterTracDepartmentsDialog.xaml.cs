/*
 * Lets the user pick which departments a report filter covers, showing them as a checklist. The
 * dialog is constructed first, then Load fetches the departments through IReportData, puts a "<Not
 * set>" entry with ID 0 at the top, binds the list through a name-sorted view source and
 * pre-checks the requested IDs. After the dialog closes, the caller reads Departments, where an
 * empty array means no filtering. OK only succeeds while at least one item is checked.
 */
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Common = GalleLin.Common;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class MusterTracDepartmentsDialog : Window
    {
        public LongTaskHelper LongTask { get; private set; }
        public CollectionViewSource DepartmentsViewSource { get; set; }

        private readonly IReportData _ReportData;

        private ObservableCollection<CardholderDropDownEntity> _Departments = new ObservableCollection<CardholderDropDownEntity>();

        /// <summary>
        /// The count compared here includes the "&lt;Not set&gt;" entry. With three loaded
        /// departments plus that entry, checking all four returns an empty array, while checking
        /// three returns their IDs.
        /// </summary>
        public int[] Departments
        {
            get
            {
                var deps = DepartmentsCheckList.SelectedItems.OfType<CardholderDropDownEntity>().Select(x => x.ID).ToArray();

                // Если выбраны все отделы из списка доступных, то возвращаем пустой массив, значит не будем фильтровать
                if (_Departments != null && _Departments.Count == deps.Length)
                {
                    return new int[0];
                }

                return deps;
            }
        }

        private enum LongTaskType
        {
            LoadItems,
        }

        public MusterTracDepartmentsDialog(IReportData reportData)
        {
            _ReportData = reportData;

            DepartmentsViewSource = new CollectionViewSource();

            InitializeComponent();

            LongTask = new LongTaskHelper();
        }

        /// <summary>
        /// Загружает список отделов
        /// </summary>
        /// <param name="selectedItems">массив ID - отделов которые нужно пометить как выбранные</param>
        public async void Load(int[] selectedItems)
        {
            // The task is finished after the try/catch, so it also ends when loading fails.
            // Because the method is async void, the caller cannot await it, and errors are handled
            // only inside it.
            LongTask.Start(LongTaskType.LoadItems);

            try
            {
                var departs = await _ReportData.DropDownEntitiesGetList(Common.CardholderField.Department);
                _Departments = new ObservableCollection<CardholderDropDownEntity>(departs);
                // Добавляем в начало списка запись "<Не установлено>"
                _Departments.Insert(0, new CardholderDropDownEntity { ID = 0, Name = "<Not set>" });

                DepartmentsViewSource.Source = _Departments;

                // The name sort applies only when the view is a ListCollectionView; otherwise the
                // items keep their loaded order.
                if (DepartmentsViewSource.View is ListCollectionView view)
                {
                    view.CustomSort = new ByNameSorter();
                }

                // A null or empty selection checks every entry, which mirrors the getter's rule
                // that an empty array means all departments.
                var selectAll = selectedItems == null || selectedItems.Length == 0;

                DepartmentsCheckList.SelectedItems.Clear();

                foreach (var dep in _Departments)
                {
                    // When not selecting all, only entries whose ID is in selectedItems are
                    // checked. Requested IDs that match no loaded entry are ignored.
                    if (!selectAll && !(selectedItems?.Contains(dep.ID) ?? false))
                    {
                        continue;
                    }

                    DepartmentsCheckList.SelectedItems.Add(dep);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is reported against this window, and the checklist is not
                // rebuilt.
                HttpExceptionParcer.RequestErrorParce(this, ex, null);
            }

            LongTask.Finish(LongTaskType.LoadItems);
        }

        private void DepartmentsCheckList_ItemSelectionChanged(object sender, Xceed.Wpf.Toolkit.Primitives.ItemSelectionChangedEventArgs e)
        {
            _ValidateTextBlock.Visibility = DepartmentsCheckList.SelectedItems.Any() ? Visibility.Hidden : Visibility.Visible;
        }

        private void _OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog returns without closing and shows the warning, so the user can check at
            // least one entry.
            if (!DepartmentsCheckList.SelectedItems.Any())
            {
                _ValidateTextBlock.Visibility = Visibility.Visible;
                DialogResult = null;
                return;
            }

            DialogResult = true;
            Close();
        }

        private void _CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void _SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (_Departments == null)
            {
                return;
            }

            DepartmentsCheckList.SelectedItems.Clear();

            foreach (var offc in _Departments)
            {
                DepartmentsCheckList.SelectedItems.Add(offc);
            }
        }

        private void _ClearAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (_Departments == null)
            {
                return;
            }

            DepartmentsCheckList.SelectedItems.Clear();
        }
    }
}
