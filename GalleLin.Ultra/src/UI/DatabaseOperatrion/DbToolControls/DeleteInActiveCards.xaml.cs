/*
 * Adds an inactive-card deletion tool to a tree form. On load it inserts a Run button into the
 * host ITreeForm's bottom panel, and on unload it removes it. Run marks the form busy under one
 * LongTaskType key and asks the server through ICardholders to delete inactive cards from
 * FromDate. If the server accepts, a long-operation monitor is registered with the main window.
 * Its callback ends the busy state and then either offers a CSV download named by the operation's
 * Context or reports completion. A refused request also ends the busy state and says a previous
 * task is still running.
 */
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Common;
using System;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.DatabaseOperatrion.DbToolControls
{
    /// <summary>
    /// Логика взаимодействия для DeleteInActiveCards.xaml
    /// </summary>
    public partial class DeleteInActiveCards : UserControl
    {
        /// <summary>
        /// The default is computed once, when the dependency property is registered during type
        /// initialization. It therefore stays one month before the day of first use and does not
        /// move if the application runs past midnight.
        /// </summary>
        public static readonly DependencyProperty FromDateProperty =
            DependencyProperty.Register("FromDate", typeof(DateTime), typeof(DeleteInActiveCards),
                new PropertyMetadata(DateTime.Today.AddMonths(-1)));
        public DateTime FromDate
        {
            get { return (DateTime)GetValue(FromDateProperty); }
            set { SetValue(FromDateProperty, value); }
        }

        /// <summary>
        /// Passed unchanged as the second argument of the server call; defaults to false.
        /// </summary>
        public static readonly DependencyProperty DeleteInActiveCardProperty =
            DependencyProperty.Register("DeleteInActiveCard", typeof(bool), typeof(DeleteInActiveCards),
                new PropertyMetadata(false));
        public bool DeleteInActiveCard
        {
            get { return (bool)GetValue(DeleteInActiveCardProperty); }
            set { SetValue(DeleteInActiveCardProperty, value); }
        }


        /// <summary>
        /// A non-null value means the button is currently in the form's panel. Loaded checks this
        /// so repeated Loaded events do not insert a second button.
        /// </summary>
        private Button runButton;

        /// <summary>
        /// Cached on load and used later by Unloaded and by both completion paths to end the busy
        /// state.
        /// </summary>
        private ITreeForm treeForm;

        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Start and Finish must use the same key, so every path that ends the operation finishes
        /// TaskActive.
        /// </summary>
        private enum LongTaskType
        {
            TaskActive
        }


        public DateTime Today
        {
            get { return DateTime.Today; }
        }


        /// <summary>
        /// Services are resolved only when needed: ICardholders on Run and IFileUploader on
        /// download.
        /// </summary>
        public DeleteInActiveCards(IServiceProvider serviceProvider)
        {
            InitializeComponent();
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// If no ITreeForm ancestor is found, nothing is created and runButton stays null, so a
        /// later Loaded event tries again. Inserting at index 0 puts Run before the form's own
        /// buttons.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (runButton is null)
            {
                treeForm = this.FindParent<ITreeForm>();
                if (treeForm is null)
                    return;

                runButton = new Button();
                runButton.Content = "Run";
                runButton.Click += RunButton_Click;
                runButton.MinWidth = 80;
                runButton.Margin = new Thickness(0, 0, 5, 0);
                treeForm.BottomButtonsStackPanel.Children.Insert(0, runButton);
            }
        }

        /// <summary>
        /// Looks up the parent form again rather than using the cached field. On success the busy
        /// state is not ended here, because RunTask's server response or monitor callback ends it.
        /// </summary>
        private async void RunButton_Click(object sender, RoutedEventArgs e)
        {
            ITreeForm formParent = this.FindParent<ITreeForm>();
            if (formParent is null)
                return;

            formParent.LongTask.Start(LongTaskType.TaskActive);

            // An exception from the server call ends the busy state and is shown to the user.
            try
            {
                await RunTask(FromDate, DeleteInActiveCard);
            }
            catch (Exception ex)
            {
                formParent.LongTask.Finish(LongTaskType.TaskActive);
                this.RequestErrorParce(ex);
            }
        }

        /// <summary>
        /// Unhooking the handler and clearing the field lets the next Loaded event add a fresh
        /// button instead of reusing this one.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (runButton is not null)
            {
                if (treeForm == null)
                    return;

                runButton.Click -= RunButton_Click;
                // Only the Run button is removed; buttons the form added itself stay.
                treeForm.BottomButtonsStackPanel.Children.Remove(runButton);
                runButton = null;
            }
        }

        /// <summary>
        /// A false reply from the server means the operation was not started. That case ends the
        /// busy state at once, while an accepted request leaves it to the monitor callback.
        /// </summary>
        private async Task RunTask(DateTime FromDate, bool DeleteCard)
        {
            var acceptTask = await serviceProvider.GetRequiredService<ICardholders>().DeleteInActiveCards(FromDate, DeleteCard);

            if (acceptTask)
            {
                IMainWindow mainWindow = (IMainWindow)Application.Current.MainWindow;
                // The callback runs when the monitored DeleteInActiveCards operation reports back.
                // A null info still ends the busy state but shows nothing.
                mainWindow.LongTaskMonitorHelper.StartLongTaskMonitor(new LongOperationMonitorItem()
                {
                    CallBack = (info, param) =>
                    {
                        treeForm?.LongTask?.Finish(LongTaskType.TaskActive);

                        if (info != null)
                        {
                            WhaitForComplete(info);
                        }
                    },
                    DisableAllCall = false,
                    OperationType = LongOperationInfo.LongOperationType.DeleteInActiveCards
                });
            }
            else
            {
                // Shows the refusal message through the control's Dispatcher so it is displayed on
                // the UI thread.
                Dispatcher.Invoke(() =>
                {
                    treeForm?.LongTask?.Finish(LongTaskType.TaskActive);
                    ThemedMessageBox.Show("Inactive cards delete",
                        "Task not started. Wait for previous task completed",
                        MessageBoxButton.OK,
                         MessageBoxResult.OK,
                         new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                         {
                             Owner = Window.GetWindow(this),
                             ShowActivated = true,
                             AllowTextSelection = true,
                             WindowStartupLocation = WindowStartupLocation.CenterOwner
                         });
                });
            }
        }


        /// <summary>
        /// A non-empty Context is treated as the name of a server file to download, but only while
        /// treeForm is set. Otherwise the completion message is shown instead.
        /// </summary>
        private async Task WhaitForComplete(LongOperationInfo info)
        {
            if (!string.IsNullOrEmpty(info.Context) && treeForm != null)
            {
                await DownloadFile(info.Context);
            }
            else
            {
                ThemedMessageBox.Show("Inactive cards", "Cardholders and inactive card deleted.",
                    MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }

        /// <summary>
        /// Cancelling the save dialog skips both the download and the message. The file is fetched
        /// with DownloadFileType.Unknown into the path the user chose.
        /// </summary>
        private async Task DownloadFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return;

            SaveFileDialog sd = new SaveFileDialog
            {
                Title = "Inactive cards",
                DefaultExt = ".csv",
                Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*"
            };

            if (sd.ShowDialog() == true)
            {
                // The callback drops this task, so a failed download is shown here.
                try
                {
                    await serviceProvider.GetService<IFileUploader>()!.DownloadFile(filename, DownloadFileType.Unknown, sd.FileName);
                }
                catch (Exception ex)
                {
                    this.RequestErrorParce(ex);
                    return;
                }
                // Reached only when the download finished without throwing, because the catch
                // block returns early.
                ThemedMessageBox.Show("Inactive cards", "File with inactive cards downloaded.",
                    MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }
    }
}
