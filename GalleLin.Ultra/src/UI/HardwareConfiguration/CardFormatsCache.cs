/*
 * Loads, validates, saves and deletes card formats for a tree-based editing form, and keeps the
 * CardFormat list in globalData.Cache in step with the server. GetItemsSource fetches through the
 * list service, then binds the cached collection to the form's sorted view. Save and Delete call
 * the server service first and change the cache only after the call succeeds, so a failed request
 * leaves the local list as it was. CheckEnableDelete asks the user and the server whether a card
 * format may be removed, while Delete makes no checks of its own.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.Logging;
using System.Windows;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ICardFormatsService = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.ICardFormats;

namespace GalleLin.Ultra.UI.HardwareConfiguration;

public class CardFormatsCache : CacheBase
{
    private readonly ILoggerAdapter<CardFormatsCache> logger;
    /// <summary>
    /// Used only to fill the cache through GetServerData; adds, updates, deletes and the delete
    /// check go through cardFormats instead.
    /// </summary>
    private readonly ICardFormats cardFormatsList;
    private readonly ICardFormatsService cardFormats;

    public CardFormatsCache(ILoggerAdapter<CardFormatsCache> logger,
                        ICardFormats cardFormatsList,
                        ICardFormatsService cardFormats,
                        GlobalData globalData) : base(globalData)
    {
        this.logger = logger;
        this.cardFormatsList = cardFormatsList;
        this.cardFormats = cardFormats;
    }

    public async Task GetItemsSource(ITreeForm form)
    {
        logger.LogInformation(this.GetFullName());

        // Awaited before binding, so the cache already holds the server data when it becomes the
        // view's source.
        await this.GetServerData(form, globalData, () => cardFormatsList.Get(form.ContentHolder, form));

        // The flag stays false while the source and its sorter are swapped in, and turns true only
        // once both are in place.
        form.ItemsSortedSourceSorceCompletelySet = false;
        // The cast on the next line needs the view to be a ListCollectionView, which WPF creates
        // for list sources.
        form.ItemsSortedSource.Source = globalData.Cache.Get<CardFormat>();
        ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        CardFormat cf = (CardFormat)data;

        string errorText = string.Empty;

        // Names are compared case-insensitively and the record's own ID is excluded: renaming
        // 'HID' to 'hid' on the same record passes, but a new record (ID int.MaxValue) named 'hid'
        // fails if ID 7 is already 'HID'. A null cache skips the check.
        if (globalData.Cache.Get<CardFormat>()?.Any(x => x.Name.ToLower() == cf.Name.ToLower() && x.ID != cf.ID) == true)
        {
            errorText = string.Format("Card Format with name '{0}' already exists", cf.Name);
        }

        if (!string.IsNullOrEmpty(errorText))
        {
            ThemedMessageBox.Show("Card Format validation",
                                 errorText.Trim(),
                                 MessageBoxButton.OK,
                                 MessageBoxResult.OK,
                                 new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveCardFormats);
        // int.MaxValue marks a record not yet stored on the server, so it goes through Add and is
        // then appended to the cache; any other ID is sent as an Update.
        if (cf.ID == int.MaxValue)
        {
            try
            {
                await cardFormats.Add(cf, new CancellationToken());

                // EndEdit then BeginEdit commits the saved values and opens a new edit session for
                // further changes.
                cf.EndEdit();
                cf.BeginEdit();

                form.LongTask.Finish(LongTaskType.SaveCardFormats);
            }
            catch (Exception e)
            {
                logger.LogError(e, this.GetFullName() + " Add.");
                form.LongTask.Finish(LongTaskType.SaveCardFormats);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            // Added to the cache only after the server accepted it, so a failed Add leaves no
            // unsaved entry in the list.
            globalData.Cache.Get<CardFormat>()?.Add(cf);
        }
        else
        {
            try
            {
                await cardFormats.Update(cf, new CancellationToken());
                cf.EndEdit();
                cf.BeginEdit();
            }
            catch (Exception e)
            {
                logger.LogError(e, this.GetFullName() + " Update.");
                form.LongTask.Finish(LongTaskType.SaveCardFormats);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }

            // An updated record is already in the cache, so only the form's sorting is refreshed.
            form.RefreshItemSorting();
        }

        cf.EndEdit();
        cf.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveCardFormats);
        return true;
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteCardFormats);
        try
        {
            await cardFormats.Delete(data.ID, new CancellationToken());
        }
        catch (Exception e)
        {
            logger.LogError(e, this.GetFullName());
            form.LongTask.Finish(LongTaskType.DeleteCardFormats);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            return false;
        }

        // Removed from the cache only after the server delete succeeded; the cast expects data to
        // be a CardFormat.
        globalData.Cache.Get<CardFormat>()?.Remove((CardFormat)data);
        form.LongTask.Finish(LongTaskType.DeleteCardFormats);
        return true;
    }

    public async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass cls)
    {
        if (ThemedMessageBox.Show("Card Format deleting...",
                                  "Do you really want to delete current card format?",
                                  MessageBoxButton.YesNo,
                                  MessageBoxResult.Yes,
                                  new ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start(LongTaskType.DeleteCardFormats);
        try
        {
            // The server returns text naming objects that still use this format; any
            // non-whitespace text blocks the delete, while null, empty or whitespace allows it.
            string objects = await cardFormats.CheckForDelete(cls.ID, new CancellationToken());
            if (!string.IsNullOrWhiteSpace(objects))
            {
                form.LongTask.Finish(LongTaskType.DeleteCardFormats);
                _ = ThemedMessageBox.Show("Card Format deleting...",
                                         "Current Card Format used by:" + Environment.NewLine + objects + Environment.NewLine + "Delete child objects before deleting this Card Format",
                                         MessageBoxButton.OK,
                                         MessageBoxResult.OK,
                                         new ThemedMessageBoxParameters(MessageBoxImage.Warning) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen });
                return false;
            }

            form.LongTask.Finish(LongTaskType.DeleteCardFormats);
            return true;
        }
        catch (Exception e)
        {
            // A failed check reports the error and refuses the delete.
            form.LongTask.Finish(LongTaskType.DeleteCardFormats);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            return false;
        }
    }

    /// <summary>
    /// Keys for form.LongTask; each Start with a value is matched by a Finish with the same value
    /// before the methods return.
    /// </summary>
    private enum LongTaskType
    {
        LoadCardFormats,
        SaveCardFormats,
        DeleteCardFormats
    }
}
