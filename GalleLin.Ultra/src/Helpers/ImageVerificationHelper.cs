/*
 * Turns access-control event messages into image verification entries that show who presented a
 * card, either in a panel docked in the main window or as separate pop-up windows.
 * ImageVerificationCheck is the entry point: it filters each event against the configured
 * categories, allowed events and doors, then resolves the cardholder, card format, card status and
 * any visitor/tenant limits before handing the result to the UI dispatcher. In docked mode the
 * entries live in the shared ImageVerificationSource collection, and the panel is opened on demand
 * and closed when that collection is emptied through ImageVerificationClose or
 * ImageVerificationDisabledCommand. In pop-up mode the open windows are tracked in a list guarded
 * by a lock object, and each window removes itself through a callback given at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ModalWindows;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Layout.Core;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.UI.EventMonitor;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using System.Windows.Threading;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Both modes cap how many entries are visible at once with the WindowsOnScreen setting, where
    /// zero means no cap.
    /// </summary>
    public class ImageVerificationHelper : IImageVerification, ICacheConsumer
    {
        /// <summary>
        /// Pop-up windows currently tracked for the WindowsOnScreen cap; stays null until the first
        /// event passes every filter, and is read and changed under
        /// OpenedImageVerificationWindowsLocked.
        /// </summary>
        private List<ImageVerification> OpenedImageVerificationWindows;
        /// <summary>
        /// Entries shown by the docked panel, oldest at index 0 so trimming can drop the front;
        /// changed only from dispatcher callbacks or the UI-side close and disable handlers.
        /// </summary>
        public ObservableCollection<ImageVerificationData> ImageVerificationSource { get; private set;}
        /// <summary>
        /// Passed to the card format lookup as the UI element it works against.
        /// </summary>
        public FrameworkElement FrameworkElement { get { return Application.Current.MainWindow; } }

        private readonly GlobalData globalData;
        private readonly IServiceProvider serviceProvider;
        public ImageVerificationHelper(GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
            this.ImageVerificationSource = new ObservableCollection<ImageVerificationData>();
        }

        /// <summary>
        /// Empties every docked entry and removes the panel, regardless of the ShowInPopUp setting.
        /// </summary>
        public void ImageVerificationDisabledCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.ImageVerificationSource.Clear();
            CloseImageVerificationLayout();
        }

        /// <summary>
        /// A null argument removes nothing but still lets the panel close when the list is already
        /// empty.
        /// </summary>
        public void ImageVerificationClose(ImageVerificationData data)
        {
            if (data != null)
                this.ImageVerificationSource.Remove(data);
            // The panel is only closed in docked mode; if ImageVerificationSettings is null the
            // comparison is false, so the panel stays open.
            if (globalData.ImageVerificationSettings?.ShowInPopUp==false && ImageVerificationSource.Count == 0)
            {
                CloseImageVerificationLayout();
            }
        }

        /// <summary>
        /// Returns without doing anything unless settings exist, the event's category is
        /// configured, the event is allowed, the origin is a card and the event's door is listed.
        /// </summary>
        public async Task ImageVerificationCheck(EventMessage eventMessage)
        {
            if (globalData.ImageVerificationSettings is not null)
            {
                if (globalData.ImageVerificationSettings.Events.ContainsKey(eventMessage.EventCategoryID))
                {
                    {
                        // An empty AllowedEvents array lets every event of the category through;
                        // otherwise the event ID must be listed.
                        if (globalData.ImageVerificationSettings.Events[eventMessage.EventCategoryID].AllowedEvents.Length == 0 ||
                            globalData.ImageVerificationSettings.Events[eventMessage.EventCategoryID].AllowedEvents.Contains(eventMessage.EventID))
                        {
                            // Events that originate from an event message count only when they
                            // carry a card number above zero. The door match needs both the
                            // instance ID and the hardware type converted from the event's object
                            // type, so an ID shared by different hardware kinds does not match.
                            if ((eventMessage.OriginType == ObjectType.Card ||
                            (eventMessage.OriginType == ObjectType.EventMessage && eventMessage.EncodedCardNumber > 0))
                            && globalData.ImageVerificationSettings?.Doors?.Any(x => x.ObjectID == eventMessage.InstanceID && x.HardwareType == Common.Converter.ObjectType2HardwareType(eventMessage.ObjectType)) == true)
                            {
                                if (OpenedImageVerificationWindows == null)
                                {
                                    OpenedImageVerificationWindows = new List<ImageVerification>();
                                }
                                ImageVerificationData data = new ImageVerificationData();
                                data.CardholderID = eventMessage.OriginID;
                                data.EncodedCardNumber = eventMessage.EncodedCardNumber;
                                data.FacilityCode = eventMessage.FacilityCode;
                                data.ObjectName = eventMessage.InstanceName;
                                data.TransactionTime = eventMessage.EventDate;
                                // When ValidCards has entries, an event ID not in that array marks
                                // the card invalid before the cardholder is even looked up; an
                                // empty array skips this check.
                                if (globalData.ImageVerificationSettings.Events[eventMessage.EventCategoryID].ValidCards.Length > 0 && (globalData.ImageVerificationSettings.Events[eventMessage.EventCategoryID].ValidCards.Contains(eventMessage.EventID) == false))
                                {
                                    data.CardStatus = "Invalid card";
                                }
                                Cardholder cardHolder = null;
                                // Events without a cardholder ID are resolved by card number and
                                // facility code; if no cardholder is found the ID falls back to 0.
                                if (data.CardholderID == 0 && data.EncodedCardNumber > 0)
                                {
                                    cardHolder = await serviceProvider.GetRequiredService<ICardholders>().GetByCard(data.EncodedCardNumber, (short)data.FacilityCode);
                                    data.CardholderID = cardHolder?.ID ?? 0;
                                }
                                // Card formats come from the cache first; they are fetched from
                                // the server only when the cache holds none and a cardholder is
                                // known.
                                var cardFormats = globalData.Cache.Get<CardFormat>();
                                if (data.CardholderID > 0)
                                {
                                    try
                                    {
                                        if (cardFormats == null)
                                        {
                                            // The format request runs through the UI dispatcher
                                            // with the main window, and a non-null result is
                                            // stored in the cache so later events skip the
                                            // request.
                                            await Application.Current.Dispatcher.Invoke(async () =>
                                            {
                                                cardFormats = await serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ICardFormats>().Get(FrameworkElement);
                                                if (cardFormats != null)
                                                {
                                                    globalData.Cache.AddToCache<CardFormat>(this, cardFormats);
                                                }
                                            });
                                        }
                                        // A cardholder already found by card number is reused
                                        // instead of being fetched again by ID.
                                        if (cardHolder == null)
                                        {
                                            cardHolder = await serviceProvider.GetRequiredService<ICardholders>().Get(data.CardholderID);
                                        }
                                    }
                                    catch { }
                                }
                                if (cardHolder is not null)
                                {
                                    data.FirstName = cardHolder.FirstName;
                                    data.LastName = cardHolder.LastName;
                                    data.MiddleName = cardHolder.MiddleName;
                                    // Only the image types are copied into the entry, not the
                                    // image content.
                                    foreach (var item in cardHolder.Images)
                                    {
                                        data.Images.Add(item.ImageType);
                                    }
                                    // Finds the card matching both the event's card number and
                                    // facility code; the first match sets the format name and may
                                    // override an earlier status, then the loop stops. If no card
                                    // matches, format and status keep their earlier values.
                                    foreach (var card in cardHolder.Cards)
                                    {
                                        if (card.EncodedCardNumber == data.EncodedCardNumber && card.FacilityCode == data.FacilityCode)
                                        {
                                            var cardFormat = cardFormats?.FirstOrDefault(x => x.ID == card.CardFormat);
                                            if (cardFormat != null)
                                            {
                                                data.CardFormat = cardFormat.Name;
                                            }
                                            if (card.Active == false)
                                            {
                                                data.CardStatus = "Card is Not Active";
                                            }
                                            break;
                                        }
                                    }
                                    data.CardholderType = cardHolder.CardholderType;
                                    // Visitor/tenant limits are only looked up when the license
                                    // enables that feature, and only for tenants or for visitors
                                    // that have at least one owner.
                                    if (globalData.License.IsFeatureEnabled(OptionalFeatures.VisitorTenantControl))
                                    {
                                        if ((cardHolder.Owners.Count > 0 && cardHolder.CardholderType == CardholderType.Visitor) || cardHolder.CardholderType == CardholderType.Tenant)
                                        {
                                            var visitorTenants = serviceProvider.GetRequiredService<IVisitorTenants>();
                                            int? visitorId = null;
                                            int? tenantId = null;
                                            // For a Tenant the cardholder's ID is passed as the
                                            // first GetLimits argument, for a Visitor as the
                                            // second; the other argument stays null.
                                            if (cardHolder.CardholderType == CardholderType.Tenant)
                                                visitorId = cardHolder.ID;
                                            else if (cardHolder.CardholderType == CardholderType.Visitor)
                                                tenantId = cardHolder.ID;

                                            if (tenantId.HasValue || visitorId.HasValue)
                                            {
                                                var limits = await visitorTenants.GetLimits(visitorId, tenantId);
                                                // A limit of zero allowed leaves the limit section
                                                // hidden. Otherwise the limit counts as reached when
                                                // used is at or above allowed, e.g. 5 used of 5
                                                // allowed sets IsLimitReached. Limit types other
                                                // than Day and Year leave the text unset.
                                                if (limits.Allowed > 0)
                                                {
                                                    data.VisitorTanantVisibility = System.Windows.Visibility.Visible;
                                                    data.IsLimitReached = limits.Used >= limits.Allowed;
                                                    switch (limits.LimitType)
                                                    {
                                                        case VisitorTenantLimit.Day:
                                                            data.VisitorTenantText = $"Tenant used {limits.Used} of {limits.Allowed} visitors days";
                                                            break;
                                                        case VisitorTenantLimit.Year:
                                                            data.VisitorTenantText = $"Tenant had {limits.Used} of {limits.Allowed} visitors this year";
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when no cardholder could be loaded, so the entry is
                                    // shown with an unknown name and an invalid status.
                                    data.LastName = "Unknown cardholder";
                                    data.CardStatus = "Invalid card";
                                }
                                // Zero or negative IDs, such as an unresolved card, are replaced
                                // with int.MaxValue before the entry is shown.
                                if (data.CardholderID < 1)
                                {
                                    data.CardholderID = int.MaxValue;
                                }
                                if (!globalData.ImageVerificationSettings.ShowInPopUp)
                                {
                                    // Runs on the UI thread because the panel and the bound
                                    // collection belong to it. With WindowsOnScreen 3 and three
                                    // entries present, adding a fourth makes the count 4, so the
                                    // loop removes index 0 once and the three newest remain.
                                    await Application.Current.Dispatcher.BeginInvoke(delegate ()
                                    {
                                        this.OpenImageVerificationPanel();
                                        this.ImageVerificationSource.Add(data);
                                        while (this.ImageVerificationSource.Count > globalData.ImageVerificationSettings.WindowsOnScreen &&
                                        globalData.ImageVerificationSettings.WindowsOnScreen > 0)
                                        {
                                            this.ImageVerificationSource.RemoveAt(0);
                                        }
                                    });
                                }
                                else
                                {
                                    await Application.Current.Dispatcher.BeginInvoke(delegate ()
                                    {
                                        // The window is built on the UI thread with a callback
                                        // that takes it out of the tracked list under the lock, so
                                        // closed windows free a slot.
                                        Controls.ImageVerification control = serviceProvider.GetService<Controls.ImageVerification>();
                                        ImageVerification win = new ImageVerification(control, globalData, data, delegate (ImageVerification self)
                                        {
                                            lock (OpenedImageVerificationWindowsLocked)
                                            {
                                                OpenedImageVerificationWindows.Remove(self);
                                            }
                                        });
                                        // With a cap set, the window list is checked and changed
                                        // under the lock; with WindowsOnScreen 0 the window is
                                        // shown without being tracked.
                                        if (globalData.ImageVerificationSettings.WindowsOnScreen != 0)
                                        {
                                            lock (OpenedImageVerificationWindowsLocked)
                                            {
                                                // Below the cap the new window is tracked and shown
                                                // owned by the main window with its icon. At the
                                                // cap, e.g. limit 2 with two windows tracked, the
                                                // oldest window is closed and the new one is added
                                                // and shown.
                                                if (OpenedImageVerificationWindows.Count < globalData.ImageVerificationSettings.WindowsOnScreen)
                                                {
                                                    OpenedImageVerificationWindows.Add(win);
                                                    Application.Current.Dispatcher.BeginInvoke(delegate ()
                                                    {
                                                        win.Icon = Application.Current.MainWindow.Icon;
                                                        win.Owner = Application.Current.MainWindow;
                                                        win.Show();
                                                    });
                                                }
                                                else
                                                {
                                                    OpenedImageVerificationWindows[0].Close();
                                                    OpenedImageVerificationWindows.Add(win);
                                                    Application.Current.Dispatcher.BeginInvoke(delegate ()
                                                    {
                                                        // The new window gets the entry as its data context
                                                        // and is restored from the minimized state before it
                                                        // is shown.
                                                        win.DataContext = data;
                                                        if (win.WindowState == WindowState.Minimized)
                                                        {
                                                            win.WindowState = WindowState.Normal;
                                                        }
                                                        win.Show();
                                                    });
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(delegate ()
                                            {
                                                win.Icon = Application.Current.MainWindow.Icon;
                                                win.Owner = Application.Current.MainWindow;
                                                win.Show();
                                            });
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lock object for OpenedImageVerificationWindows, taken both when adding windows and in
        /// each window's removal callback.
        /// </summary>
        object OpenedImageVerificationWindowsLocked = new object();
        /// <summary>
        /// Shows the docked panel, reusing an existing one found by name so repeated events never
        /// add a second panel.
        /// </summary>
        void OpenImageVerificationPanel()
        {
            // Does nothing when the main window does not implement IMainWindow, as it has no dock
            // manager to use.
            if (Application.Current.MainWindow is not IMainWindow window) return;

            LayoutPanel pnlToFind1 = DockLayoutManagerExtension.GetItems(window.DockManager).FirstOrDefault(x => x.Name == OpenedWindowTypes.ImageVerificationPanel.ToString()) as LayoutPanel;

            if (pnlToFind1 != null)
            {
                pnlToFind1.IsActive = true;
                return;
            }

            // A new panel is docked on the right, named after the panel type so later searches
            // find it, filled with the holder view from the application's service provider and
            // given a width of 400.
            LayoutPanel pnl1 = window.DockManager.DockController.AddPanel(DockType.Right) as LayoutPanel;
            pnl1.Name = OpenedWindowTypes.ImageVerificationPanel.ToString();
            pnl1.ToolTip = pnl1.Caption = "Image Verification";
            pnl1.Content = ((App)(Application.Current)).serviceProvider.GetRequiredService<ImageVerivicationHolder>();
            pnl1.IsActive = true;
            pnl1.ItemWidth = new GridLength(400);
        }


        /// <summary>
        /// Closes the panel found by name; if no panel exists this does nothing, and any exception
        /// thrown while closing it is ignored.
        /// </summary>
        void CloseImageVerificationLayout()
        {
            if (Application.Current.MainWindow is not IMainWindow window) return;

            LayoutPanel pnlToFind = DockLayoutManagerExtension.GetItems(window.DockManager).FirstOrDefault(x => x.Name == OpenedWindowTypes.ImageVerificationPanel.ToString()) as LayoutPanel;

            if (pnlToFind != null)
            {
                try
                {
                    window.DockManager.DockController.Close(pnlToFind);
                }
                catch { }
            }
        }
    }
}
