/*
 * Login dialog that stores the caller's data provider and closes with a false dialog result when
 * cancelled.
 */
using Badging.DataProvider.Common;
using System.Windows;

namespace Badging.Common
{
    /// <summary>
    /// Interaction logic for LoginForm.xaml
    /// </summary>
    public partial class LoginForm : Window
    {
        IDataProvider dataInterface;

        public LoginForm(IDataProvider dataInterface)
        {
            this.dataInterface = dataInterface;

            InitializeComponent();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult reports the cancellation to a ShowDialog caller, and is only
            // allowed on a window opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }
    }
}
