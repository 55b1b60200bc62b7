/*
 * Offers a drop-down of every GlobalHardwareType value, each keyed by its integer and shown by its
 * description attribute. An "All" entry under key 0 is added and selected initially. The chosen
 * key is read back as the enum, and each selection change raises PropertyChanged for
 * GlobalHardwareType.
 */
using GalleLin.ReportCommon.Filters;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class GlogalHardwareTypeFilter : UserControl, IReportFilter, IGlobalHardwareTypeFilter
    {
        public GlogalHardwareTypeFilter()
        {
            this.InitializeComponent();

            var d = Enum.GetValues<GalleLin.Common.GlobalHardwareType>().ToDictionary(e => (int)e, e => GalleLin.Common.AttributeHelper.GetDescriptionAttribute(e));
            // The indexer overwrites the description of a member whose value is 0, or adds key 0
            // if no member has it.
            d[0] = "All";
            HardwareTypesList.SelectedValuePath = "Key";
            HardwareTypesList.DisplayMemberPath = "Value";
            HardwareTypesList.ItemsSource = d;
            HardwareTypesList.SelectedValue = 0;
        }

        public GlogalHardwareTypeFilter(GalleLin.Common.GlobalHardwareType value) : this()
        {
            // The value is cast to int so it matches the dictionary keys; a value with no entry
            // leaves nothing selected.
            this.HardwareTypesList.SelectedValue = (int)value;
        }

        public GalleLin.Common.GlobalHardwareType GlobalHardwareType
        {
            get {
                // With nothing selected, the getter falls back to All.
                if (this.HardwareTypesList.SelectedValue != null && this.HardwareTypesList.SelectedValue is int)
                {
                    return (GalleLin.Common.GlobalHardwareType)this.HardwareTypesList.SelectedValue;
                }

                return GalleLin.Common.GlobalHardwareType.All;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IReportFilter Members

        public bool ValidateFilterValues()
        {
            return true;
        }

        private void HardwareTypesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.GlobalHardwareType));
        }
        #endregion

    }
}
