/*
 * Handles ribbon commands that open the main window's docked views for cars, cardholders,
 * cardholder search and templates, visitors, blocked visitors and FENRIVEX doors. Each handler
 * works in the same order. It checks the user's access right, then asks ShowLayoutDocument whether
 * a document of that type already exists for the parameter and stops if one is returned. Otherwise
 * it builds the content and shows it as a new document. Content comes either from the DI
 * container, using the ribbon button's glyph as the icon, or from GetContent keyed by window type
 * and command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Cardholders;

namespace GalleLin.Ultra;

public partial class MainWindow : ThemedWindow, IMainWindow
{
   private readonly ILoggerAdapter<MainWindow> logger;
   private readonly GlobalData globalData;
   private readonly ICurrentThreatLevelSettings currentThreatLevel;
   private readonly IServiceProvider serviceProvider;
   private readonly ISavedWinPosition savedWinPosition;
   private ISpeechCommandService speechService;
   private System.Threading.Timer recognizedTextTimer;
   private bool logout;
   private bool layoutSaved;

   /// <summary>
   /// Command handler. The optional ObjectToOpen parameter carries an ID that becomes the
   /// cardholder to look up in a newly created view.
   /// </summary>
   private async void OpenCarsWindow(object sender, ExecutedRoutedEventArgs e)
   {
      var param = e.Parameter as ObjectToOpen;

      if (IsNoRightsForAccess(UIInterface.DisplayCars))
         return;

      // A non-null result means a document for this type and parameter was found, so no new view
      // is created. The access check runs before this, so a user without rights gets neither.
      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.Cars, param);
      if (layoutContent != null)
         return;

      // The ribbon button bound to the command supplies the glyph for the new document; without
      // that button the view is not opened.
      var buttonItem = FindRibbonButton(e.Command);
      if (buttonItem == null) return;

      // Resolved through the application's service provider, so this instance's lifetime follows
      // its registration there.
      var ctl = ((App)Application.Current).serviceProvider.GetRequiredService<Cars>();
      if (param != null)
         ctl.LookupCardholderID = param.ID;

      // The parameter is passed as null here because it has already been applied through
      // LookupCardholderID.
      await this.ShowLayoutDocument(ctl, OpenedWindowTypes.Cars, buttonItem.Glyph, null, true);
   }

   /// <summary>
   /// Awaitable body of the cardholders handler. It follows the same order as OpenCarsWindow, with
   /// an extra data load before the view is shown.
   /// </summary>
   private async Task OpenCardholdersWindow(ExecutedRoutedEventArgs e)
   {
      var param = e.Parameter as ObjectToOpen;

      if (IsNoRightsForAccess(UIInterface.DisplayCardholders))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.Cardholders, param);
      if (layoutContent != null)
         return;

      var buttonItem = FindRibbonButton(e.Command);
      if (buttonItem == null) return;

      var treeElem = ((App)Application.Current).serviceProvider.GetRequiredService<Cardholders>();
      if (param != null)
         treeElem.LookupCardholderID = param.ID;

      // Car data is fetched into the cardholders view only when the licence enables the Cards
      // feature. The injected serviceProvider field is used here, while the view itself comes from
      // the application's provider.
      if (globalData.License.IsFeatureEnabled(OptionalFeatures.Cards))
      {
         var cars = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICars>();
         // The fetch is awaited, so the list is loaded before the document is shown. treeElem is
         // passed both as the GetServerData target and as both arguments of GetList.
         await this.GetServerData(treeElem, globalData,
            () => cars.GetList(treeElem,
            treeElem));
      }

      await this.ShowLayoutDocument(treeElem, OpenedWindowTypes.Cardholders, buttonItem.Glyph, null, true);
   }

   /// <summary>
   /// Event-handler signature for command bindings; it only awaits the Task version.
   /// </summary>
   private async void OpenCardholdersWindow(object sender, ExecutedRoutedEventArgs e)
   {
      await OpenCardholdersWindow(e);
   }

   private async Task OpenCustomCardholdersSearchSettings(CardholderTemplateCache cache, ICommand command, ObjectToOpen openTo)
   {
      if (IsNoRightsForAccess(UIInterface.CustomSearchSettings))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.CustomCardholdersSearchSettings, openTo);
      if (layoutContent != null)
         return;

      // GetContent builds the view for the window type and command. A null result ends the open
      // without any message.
      var elem = GetContent(OpenedWindowTypes.CustomCardholdersSearchSettings,command);
      if (elem == null)
         return;

      await this.ShowLayoutDocument((TreeFormElement)elem, OpenedWindowTypes.CustomCardholdersSearchSettings, openTo);
   }

   private async Task OpenCardholdersSearchLayout(CardholderTemplateCache cache, ICommand command, ObjectToOpen openTo)
   {
      if (IsNoRightsForAccess(UIInterface.CESearch))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.CardholderSearch, openTo);
      if (layoutContent != null)
         return;

      var elem = GetContent(OpenedWindowTypes.CardholderSearch, command);
      if (elem == null)
         return;

      await this.ShowLayoutDocument((TreeFormElement)elem, OpenedWindowTypes.CardholderSearch, openTo);
   }

   private async Task OpenCustomCardholderTemplates(CardholderTemplateCache cache, ICommand command, ObjectToOpen openTo)
   {
      if (IsNoRightsForAccess(UIInterface.CustomCardholderTemplates))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.CardholdersTemplate, openTo);
      if (layoutContent != null)
         return;

      var elem = GetContent(OpenedWindowTypes.CardholdersTemplate, command);
      if (elem == null)
         return;

      await this.ShowLayoutDocument((TreeFormElement)elem, OpenedWindowTypes.CardholdersTemplate, openTo);
   }

   private async Task OpenCustomCardholdersSearch(CardholderTemplateCache cache, ICommand command, ObjectToOpen openTo)
   {
      if (IsNoRightsForAccess(UIInterface.CESearch))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.CustomCardholdersSearch, openTo);
      if (layoutContent != null)
         return;

      // Unlike the other GetContent-based openers, this one also requires a ribbon button for the
      // command before it builds content.
      var buttonItem = FindRibbonButton(command);
      if (buttonItem == null) return;

      var elem = GetContent(OpenedWindowTypes.CustomCardholdersSearch, command);
      if (elem == null)
         return;

      await this.ShowLayoutDocument((TreeFormElement)elem, OpenedWindowTypes.CustomCardholdersSearch, openTo);
   }

   private async void OpenCardholdersSearch(object sender, ExecutedRoutedEventArgs e)
   {
      // The cache is resolved once and handed to whichever opener matches.
      var cache = ((App)Application.Current).serviceProvider.GetRequiredService<CardholderTemplateCache>();

      // Commands are matched by reference against the resources of these names. A resource that is
      // missing or is not an ICommand yields null, so that branch is skipped. A command that
      // matches none of the four does nothing.
      if (e.Command == Application.Current.Resources["CustomCardholdersSearchSettings"] as ICommand)
      {
         await OpenCustomCardholdersSearchSettings(cache, e.Command, e.Parameter as ObjectToOpen);
      }
      else if (e.Command == Application.Current.Resources["CardholdersSearch"] as ICommand)
      {
         await OpenCardholdersSearchLayout(cache, e.Command, e.Parameter as ObjectToOpen);
      }
      else if (e.Command == Application.Current.Resources["CardholdersTemplate"] as ICommand)
      {
         await OpenCustomCardholderTemplates(cache, e.Command, e.Parameter as ObjectToOpen);
      }
      else if (e.Command == Application.Current.Resources["CustomCardholdersSearch"] as ICommand)
      {
         await OpenCustomCardholdersSearch(cache, e.Command, e.Parameter as ObjectToOpen);
      }
   }

   private async void OpenVisitorsWindow(object sender, ExecutedRoutedEventArgs e)
   {
      var param = e.Parameter as ObjectToOpen;

      if (IsNoRightsForAccess(UIInterface.DisplayVisitors))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.Visitors, param);
      if (layoutContent != null)
         return;

      var buttonItem = FindRibbonButton(e.Command);
      if (buttonItem == null) return;

      var visitors = ((App)Application.Current).serviceProvider.GetRequiredService<Visitors>();

      // Unlike cars and cardholders, the visitors view receives the parameter directly instead of
      // a lookup ID.
      await this.ShowLayoutDocument(visitors, OpenedWindowTypes.Visitors, buttonItem.Glyph, param, true);
   }

   private async void OpenBlockedVisitorsWindow(object sender, ExecutedRoutedEventArgs e)
   {
      if (IsNoRightsForAccess(UIInterface.DisplayBlockedVisitors))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.VisitorsBlocked, e.Parameter as ObjectToOpen);
      if (layoutContent != null)
         return;

      // The same parameter serves both the existing-document lookup and the new document.
      var elem = GetContent(OpenedWindowTypes.VisitorsBlocked,e.Command);
      if (elem == null)
         return;

      await this.ShowLayoutDocument((TreeFormElement)elem, OpenedWindowTypes.VisitorsBlocked, e.Parameter as ObjectToOpen);
   }

   private async void OpenFENRIVEXDoorsWindow(object sender, ExecutedRoutedEventArgs e)
   {
      if (IsNoRightsForAccess(UIInterface.DisplayFENRIVEXDoors))
         return;

      var layoutContent = await this.ShowLayoutDocument(OpenedWindowTypes.FENRIVEXDoors, e.Parameter as ObjectToOpen);
      if (layoutContent != null)
         return;

      var elem = GetContent(OpenedWindowTypes.FENRIVEXDoors, e.Command);
      if (elem == null)
         return;

      // The FENRIVEX doors content is a list of tree elements, so the cast and the overload differ from
      // the other views.
      await this.ShowLayoutDocument((List<TreeFormElement>)elem, OpenedWindowTypes.FENRIVEXDoors, e.Parameter as ObjectToOpen, 0);
   }

   /// <summary>
   /// Convenience overload that discards the integer out value of the full GetContent;
   /// layoutContent defaults to null.
   /// </summary>
   private object GetContent(OpenedWindowTypes type, ICommand command, DevExpress.Xpf.Docking.LayoutPanel layoutContent = null)
   {
      return GetContent(type, command, out int _, layoutContent);
   }
}
