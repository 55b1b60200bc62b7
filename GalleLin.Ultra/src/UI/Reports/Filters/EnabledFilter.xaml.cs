/*
 * Presents a named yes/no report filter as two radio buttons whose labels and initial state come
 * from the constructor overloads. Each overload chains down to the default one, which sets an
 * empty name and builds the UI. The Enabled value is three-state: true, false, or null when
 * neither button is checked. Checking either button raises PropertyChanged.
 */
using GalleLin.ReportCommon.Filters;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class EnabledFilter : UserControl, IReportFilter, IEnabledFilter
    {
        public EnabledFilter()
        {
            // Set before InitializeComponent so the parameterless constructor leaves a non-null
            // name.
            this.FilterName = string.Empty;

            this.InitializeComponent();
        }

        public EnabledFilter(string name, string displayName)
            : this()
        {
            this.FilterName = name;
            this.NameControl.Text = displayName;
        }

        public EnabledFilter(string name, string displayName, bool? value)
            : this(name, displayName)
        {
            // A null value checks neither button, leaving Enabled null until the user picks one.
            if (value == true)
            {
                this.EnabledControl.IsChecked = true;
            }
            else if (value == false)
            {
                this.Disabled.IsChecked = true;
            }
        }

        public EnabledFilter(string name, string displayName, string trueDisplayName, string falseDisplayName)
            : this(name, displayName)
        {
            this.EnabledControl.Content = trueDisplayName;
            this.Disabled.Content = falseDisplayName;
        }

        public EnabledFilter(string name, string displayName, string trueDisplayName, string falseDisplayName, bool value)
            : this(name, displayName, trueDisplayName, falseDisplayName)
        {
            // Only the true button's state is set here; the false button is not touched.
            this.EnabledControl.IsChecked = value;
        }
        public string FilterName { get; private set; }

        public bool? Enabled
        {
            get
            {
                // True wins if both buttons report checked, since it is tested first.
                if (this.EnabledControl.IsChecked == true)
                {
                    return true;
                }
                else if (this.Disabled.IsChecked == true)
                {
                    return false;
                }

                return null;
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

        #endregion

        /// <summary>
        /// Both buttons share this handler, so selecting either one notifies listeners.
        /// </summary>
        private void RadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.RaisePropertyChanged("RF." + "Enabled");
        }
    }
}
