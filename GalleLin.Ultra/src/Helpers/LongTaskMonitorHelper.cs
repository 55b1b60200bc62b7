/*
 * Polls the state of long-running server operations every two seconds and reacts when each one
 * finishes. StartLongTaskMonitor queues an item and starts a one-shot timer if none exists. Each
 * tick asks ILongOperations about the item's operation type, drops finished items, and runs their
 * callbacks and messages on the main window's dispatcher thread. It then re-arms the timer, or
 * tears it down when the queue is empty. Items flagged DisableAllCall pause the event reader when
 * they start; a success then runs the application's Logout command, while a failure resumes the
 * reader.
 */
using System;
using System.Timers;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces;
using Timer = System.Timers.Timer;

namespace GalleLin.Ultra.Helpers
{
    public class LongTaskMonitorHelper : ILongTaskMonitorHelper
    {
        /// <summary>
        /// Null while nothing is monitored; it is created by the first start and disposed by
        /// StopLongTaskMonitor, both under lock(this).
        /// </summary>
        private Timer longTaskTimer;
        /// <summary>
        /// Pending items; each tick iterates an array snapshot, so removing items during the loop
        /// does not disturb the enumeration.
        /// </summary>
        private SynchronizedCollection<GalleLin.Ultra.Models.LongOperationMonitorItem> operationToMonitor;
        readonly ILongOperations longOperations;

        /// <summary>
        /// Dereferenced on any tick that finishes an item with a callback or a message, so it must
        /// be assigned before then.
        /// </summary>
        public IMainWindow MainWindow { get; set; }
        public LongTaskMonitorHelper(ILongOperations longOperations)
        {
            operationToMonitor = new SynchronizedCollection<GalleLin.Ultra.Models.LongOperationMonitorItem>();
            this.longOperations = longOperations;
        }

        /// <summary>
        /// Also called from the tick while it already holds lock(this); Monitor locks are
        /// re-entrant, so this does not deadlock. Clearing the queue discards items still pending,
        /// and the handler is detached before the timer is disposed.
        /// </summary>
        public void StopLongTaskMonitor()
        {
            lock (this)
            {
                this.operationToMonitor.Clear();
                if (this.longTaskTimer != null)
                {
                    this.longTaskTimer.Enabled = false;
                    this.longTaskTimer.Elapsed -= longTaskTimer_Elapsed;
                    this.longTaskTimer.Dispose();
                    this.longTaskTimer = null;
                }
            }
        }

        public void StartLongTaskMonitor(GalleLin.Ultra.Models.LongOperationMonitorItem task)
        {
            // Event loading is stopped before the item is queued, so it stays paused even if the
            // first poll throws.
            if (task.DisableAllCall)
            {
                var app = (App)System.Windows.Application.Current;
                app.serviceProvider.GetRequiredService<IEventReaderHelper>().StopLoad();
            }
            lock (this)
            {
                this.operationToMonitor.Add(task);
                // Only one timer exists; later items join the running poll instead of starting
                // another one.
                if (this.longTaskTimer == null)
                {
                    this.longTaskTimer = new Timer(2 * 1000);
                    this.longTaskTimer.Elapsed += longTaskTimer_Elapsed;
                    // One-shot: the handler re-enables the timer only after finishing a whole
                    // pass, so passes never overlap even when Get is slow.
                    this.longTaskTimer.AutoReset = false;
                    this.longTaskTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// An item leaves the queue only when Get returns null, Success or Failed; any other state,
        /// or an exception, keeps it for the next tick.
        /// </summary>
        private async void longTaskTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var monitorOperation = this.operationToMonitor.ToArray();
            foreach (var item in monitorOperation)
            {
                try
                {
                    var info = await this.longOperations.Get(item.OperationType);
                    // A null result is handled the same way as a success.
                    if (info == null || info.Success)
                    {
                        this.operationToMonitor.Remove(item);
                        if (item.CallBack != null)
                        {
                            // Ticks and await continuations run off the UI thread, so the callback
                            // is normally posted asynchronously to the dispatcher rather than run
                            // inline.
                            if (!this.MainWindow.Window.Dispatcher.CheckAccess())
                            {
                                this.MainWindow.Window.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    item.CallBack.Invoke(info, item.Context);
                                }));
                            }
                            else
                            {
                                item.CallBack.Invoke(info, item.Context);
                            }

                        }
                        if (!string.IsNullOrEmpty(item.SuccessMessage))
                        {
                            // For DisableAllCall items the success message is handed to the Logout
                            // routed command instead of being shown, and the event reader is not
                            // restarted here.
                            if (item.DisableAllCall)
                            {
                                RoutedCommand routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                                Application.Current.Dispatcher.BeginInvoke(
                                new Action(() => { routedCmd?.Execute(item.SuccessMessage, Application.Current.MainWindow); }),
                                System.Windows.Threading.DispatcherPriority.Normal);
                            }
                            else
                            {
                                this.ShowMessage(item, item.SuccessMessage);
                            }
                        }   
                        continue;
                    }
                    if (info.Failed)
                    {
                        this.operationToMonitor.Remove(item);
                        if (item.CallBack != null)
                        {
                            if (!this.MainWindow.Window.Dispatcher.CheckAccess())
                            {
                                this.MainWindow.Window.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    item.CallBack.Invoke(info, item.Context);
                                }));
                            }
                            else
                            {
                                item.CallBack.Invoke(info, item.Context);
                            }

                        }
                        // A failure always shows its error text, while a success shows a box only
                        // when SuccessMessage is non-empty.
                        this.ShowMessage(item, info.Error);
                        // Resumes the event loading that StartLongTaskMonitor stopped for this
                        // item.
                        if (item.DisableAllCall)
                        {
                            var app = (App)System.Windows.Application.Current;
                            app.serviceProvider.GetRequiredService<IEventReaderHelper>().StartLoad();
                        }
                    }
                }
                catch
                {
                    // reattempt for the next iteration
                }
            }

            // Either tears down when nothing is left or re-arms the one-shot timer; the null check
            // covers StopLongTaskMonitor having run while this pass was working.
            lock (this)
            {
                if (this.operationToMonitor.Count == 0)
                {
                    this.StopLongTaskMonitor();
                }
                else if (this.longTaskTimer != null)
                {
                    this.longTaskTimer.Enabled = true;
                }
            }

        }

        /// <summary>
        /// Re-posts itself to the dispatcher when called off the UI thread, so the box always opens
        /// on the UI thread; the callback runs only after Show returns.
        /// </summary>
        private void ShowMessage(GalleLin.Ultra.Models.LongOperationMonitorItem item, string message, Action callback = null)
        {
            if (!this.MainWindow.Window.Dispatcher.CheckAccess())
            {
                this.MainWindow.Window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ShowMessage(item, message, callback);
                }));
                return;
            }
            var par = new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Information, false)
            {
                Owner = this.MainWindow.Window,
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // The item's own window, when set, replaces the main window both as owner and as the
            // source of the title.
            par.Owner = item.Owner == null ? this.MainWindow.Window : item.Owner;
            ThemedMessageBox.Show(item.Owner == null ? this.MainWindow.Window.Title : item.Owner.Title, message, MessageBoxButton.OK, MessageBoxResult.OK,par);
            callback?.Invoke();
        }
    }
}
