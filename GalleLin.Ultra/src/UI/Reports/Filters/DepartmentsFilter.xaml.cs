/*
 * Holds the department ids a report is filtered by. The list starts empty, can be seeded by
 * LoadData and is replaced through a selection dialog opened from a button. Only a dialog edit
 * raises PropertyChanged, and validation accepts any selection, including none.
 */
using GalleLin.ReportCommon.Filters;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ReportCommon;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class DepartmentsFilter : UserControl, IReportFilter, IDepartmentsFilter
    {
        public int[] Departments { get; private set; }
        private readonly IReportData _ReportData;

        public DepartmentsFilter(IReportData reportData)
        {
            _ReportData = reportData;
            Departments = new int[]{};
            InitializeComponent();
        }

        public void LoadData(int[] values = null)
        {
            // Null and empty input both become a fresh empty array, so this path hands callers an
            // empty array rather than null.
            if (values == null || values.Length == 0)
            {
                Departments = new int[]{};
            }
            else
            {
                Departments = values;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }

        }

        #endregion

        #region IReportFilter Members

        public bool ValidateFilterValues()
        {
            return true;
        }

        private void _FilterDepartmentsButton_Click(object sender, RoutedEventArgs e)
        {
            MusterTracDepartmentsDialog dialog = new MusterTracDepartmentsDialog(_ReportData);

            // Seeding the dialog with the current ids lets the user edit the existing selection
            // rather than start over.
            dialog.Load(Departments);

            // A cancelled or closed dialog yields false or null, so the previous selection is kept
            // and no notification is sent.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                Departments = dialog.Departments;
                RaisePropertyChanged("Departments");
            }
        }

        #endregion

    }
}
