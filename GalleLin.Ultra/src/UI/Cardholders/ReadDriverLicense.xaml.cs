using System;
using System.Threading;
using System.Windows;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.DriverLicenseModel;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Waits for the server's driver license reader (IReadDriverLicense.Read) and closes with
    /// DialogResult true and the read Data; Cancel or a failed read closes it without.
    /// </summary>
    public partial class ReadDriverLicense : ThemedWindow
    {
        private readonly IReadDriverLicense readDriverLicense;
        private readonly CancellationTokenSource token = new CancellationTokenSource();

        /// <summary>
        /// Seconds the server waits for the reader.
        /// </summary>
        public int TimeOut { get; set; } = 30;

        /// <summary>
        /// The license read; null until then.
        /// </summary>
        public DriverLicenseData Data { get; private set; }

        public ReadDriverLicense(IReadDriverLicense readDriverLicense)
        {
            this.readDriverLicense = readDriverLicense;
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Data = await readDriverLicense.Read(TimeOut, token.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
                DialogResult = false;
                return;
            }

            if (!token.IsCancellationRequested)
            {
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            token.Cancel();
        }
    }
}
