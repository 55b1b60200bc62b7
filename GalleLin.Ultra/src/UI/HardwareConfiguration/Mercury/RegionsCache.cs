/*
 * Loads Mercury regions, plus the tenants and readers their editor needs, into the shared
 * globalData cache, and binds them to a tree form. PreLoadCache fills the editor's tenant and
 * reader lists, and GetItems fills the form's region list, both sorted by name. Save and Delete
 * change the server first and then the cached collection, so the bound views follow without a
 * reload. Each server step is bracketed by LongTask Start and Finish, and failures go to
 * HttpExceptionParcer, which shows them and makes the method return false. FilterByTenant is the
 * per-item test for the form's tenant filter.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

#endregion

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury;

public class RegionsCache(
  GlobalData globalData,
  ILoggerAdapter<RegionsCache> logger,
  GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IRegions regions)
  : CacheBase(globalData)
{
  private enum LongTaskType
  {
    SaveRegion,
    CheckDeleteRegion,
    DeleteRegion
  }

  internal async Task PreLoadCache(
    ITreeForm form)
  {
    // Does nothing unless the form currently shows a Regions editor, because the sources set below
    // belong to that control.
    if (!(form.ContentHolder.Content is Regions control))
      return;
    ITenants tenants = ((App) Application.Current).serviceProvider.GetRequiredService<ITenants>();
    IReaders readers = ((App) Application.Current).serviceProvider.GetRequiredService<IReaders>();
    // Tenants and readers are fetched in parallel. Both must finish before their cached
    // collections are bound below.
    await Task.WhenAll(this.GetServerData<Tenant>(form, this.globalData,
      () => tenants.Get(form.ContentHolder, form)),
      this.GetServerData<MercuryReader>(form, this.globalData,
        () => readers.GetList(form.ContentHolder, form)));
    control.TenantListSource.Source = (object) this.globalData.Cache.Get<Tenant>();
    ((ListCollectionView) control.TenantListSource.View).CustomSort = (IComparer) new ByNameSorter();
    control.EntryReadersSource.Source = (object) this.globalData.Cache.Get<MercuryReader>();
    ListCollectionView entryView = (ListCollectionView) control.EntryReadersSource.View;
    entryView.CustomSort = (IComparer) new ByNameSorter();
    ((CollectionView) entryView).Filter =
      new Predicate<object>(control.AvailableReaderFilter);
    // Entry and exit lists bind the same cached reader collection but get separate views, so each
    // has its own sort and filter.
    control.ExitReadersSource.Source = (object) this.globalData.Cache.Get<MercuryReader>();
    ListCollectionView exitView = (ListCollectionView) control.ExitReadersSource.View;
    exitView.CustomSort = (IComparer) new ByNameSorter();
    ((CollectionView) exitView).Filter =
      new Predicate<object>(control.AvailableReaderFilter);
    // The tenant collection also feeds the form's filter selector, which goes with FilterByTenant.
    await form.SetFilterBySource(this.globalData.Cache.Get<Tenant>());
  }

  internal async Task GetItems(ITreeForm form)
  {
    GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IRegions list =
      ((App) Application.Current).serviceProvider
      .GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IRegions>();
    await this.GetServerData<MercuryRegion>(form, this.globalData,
      () => list.GetList(form.ContentHolder,
        form));
    // The flag is cleared while the source and its sorter are being replaced, and set again only
    // once both are in place.
    form.ItemsSortedSourceSorceCompletelySet = false;
    form.ItemsSortedSource.Source = (object) this.globalData.Cache.Get<MercuryRegion>();
    ((ListCollectionView) form.ItemsSortedSource.View).CustomSort =
      (IComparer) new ByNameSorter();
    form.ItemsSortedSourceSorceCompletelySet = true;
  }

  internal async Task<bool> Save(
    ITreeForm form,
    IBaseClass data)
  {
    ObservableCollection<MercuryRegion> RegionsCache = this.globalData.Cache.Get<MercuryRegion>();
    MercuryRegion region = (MercuryRegion) data;
    string errors = string.Empty;
    // A name clash ignores case and skips the region itself, so saving an existing region under
    // its own name is allowed.
    if (RegionsCache.Any<MercuryRegion>((Func<MercuryRegion, bool>) (x =>
      x.Name.ToLower() == region.Name.ToLower() && x.ID != region.ID)))
      errors = $"Region with name '{region.Name}' already exists";
    // A valid region needs at least one entry reader (IsOut false) and at least one exit reader
    // (IsOut true).
    if (Enumerable.Where<MercuryRegionReader>((IEnumerable<MercuryRegionReader>) region.Readers,
      (Func<MercuryRegionReader, bool>) (x => !x.IsOut)).Count<MercuryRegionReader>() == 0)
      errors = errors + Environment.NewLine + "Entry readers not properly configured";
    if (Enumerable.Where<MercuryRegionReader>((IEnumerable<MercuryRegionReader>) region.Readers,
      (Func<MercuryRegionReader, bool>) (x => x.IsOut)).Count<MercuryRegionReader>() == 0)
      errors = errors + Environment.NewLine + "Exit readers not properly configured";
    // Later messages are appended after a newline even when errors is empty, so Trim drops that
    // leading break. For example, with only the exit check failing, errors is a newline plus the
    // exit message, and just the message is shown.
    string message = errors.Trim();
    if (!string.IsNullOrEmpty(message))
    {
      ThemedMessageBoxParameters boxParameters = new(MessageBoxImage.Hand, false) {
        Owner = Window.GetWindow((DependencyObject) form.ContentHolder),
        ShowActivated = true,
        AllowTextSelection = true,
        WindowStartupLocation = WindowStartupLocation.CenterOwner
      };
      ThemedMessageBox.Show("Region validation", message, MessageBoxButton.OK, MessageBoxResult.OK,
        boxParameters);
      return false;
    }

    form.LongTask.Start((Enum) LongTaskType.SaveRegion);
    try
    {
      // An ID of int.MaxValue marks a region not yet stored. The server's Add returns the real ID,
      // and the region joins the cache only after that succeeds.
      if (region.ID == int.MaxValue)
      {
        region.ID = await regions.Add(region);
        region.IsFullObject = true;
        RegionsCache.Add(region);
      }
      else
        await regions.Update(region);

      // EndEdit then BeginEdit run only after the server call succeeds; on failure the catch
      // returns first.
      region.EndEdit();
      region.BeginEdit();
    }
    catch (Exception ex)
    {
      form.LongTask.Finish((Enum) LongTaskType.SaveRegion);
      HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
      return false;
    }

    form.LongTask.Finish((Enum) LongTaskType.SaveRegion);
    return true;
  }

  internal async Task<bool> Delete(
    ITreeForm form,
    IBaseClass data)
  {
    ThemedMessageBoxParameters boxParameters = new(MessageBoxImage.Question, false) {
      Owner = Window.GetWindow((DependencyObject) form.ContentHolder),
      ShowActivated = true,
      AllowTextSelection = true,
      WindowStartupLocation = WindowStartupLocation.CenterOwner
    };
    if (ThemedMessageBox.Show("Region deleting...", "Do you really want to delete current region?",
          MessageBoxButton.YesNo,
          MessageBoxResult.Yes,
          boxParameters) != MessageBoxResult.Yes)
      return false;
    form.LongTask.Start((Enum) LongTaskType.DeleteRegion);
    try
    {
      // The cached entry is found before the server delete, so the cache is changed only after the
      // delete succeeds. If no cached region has this ID, First throws, the catch reports the
      // error, and the server is not called.
      MercuryRegion remove = this.globalData.Cache.Get<MercuryRegion>()
        .First<MercuryRegion>((Func<MercuryRegion, bool>) (x => x.ID == data.ID));
      await regions.Delete(data.ID);
      this.globalData.Cache.Get<MercuryRegion>().Remove(remove);
      form.LongTask.Finish((Enum) LongTaskType.DeleteRegion);
    }
    catch (Exception ex)
    {
      form.LongTask.Finish((Enum) LongTaskType.DeleteRegion);
      HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
      return false;
    }

    return true;
  }

  /// <summary>
  /// An item passes when either argument is null, when the region's TenantID equals the tenant's
  /// ID, or when the tenant's ID is int.MinValue.
  /// </summary>
  internal bool FilterByTenant(MercuryRegion cls, Tenant baseClass) =>
    cls == null || baseClass == null || cls.TenantID == baseClass.ID || baseClass.ID == int.MinValue;
}
