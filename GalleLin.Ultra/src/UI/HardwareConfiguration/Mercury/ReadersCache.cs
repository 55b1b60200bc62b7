/*
 * Loads Mercury reader data and its lookup lists from the server into the shared globalData.Cache,
 * binds them to a tree form's views, and keeps that cache in step with server-side add, update and
 * delete. PreLoadCache fills the controller, time period, card format and reader technology lists,
 * which InitNewObject later reads to choose defaults for a new reader. GetItemsSource loads the
 * readers themselves, and Save validates against that same cached list. Deletion takes two calls:
 * CheckEnableDelete confirms with the user and the server and starts the DeleteReader long task,
 * which Delete then finishes. Server failures are passed to RequestErrorParce and reported to the
 * caller as false.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

using IReaderTechnologies = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IReaderTechnologies;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    public class ReadersCache : CacheBase
    {
        private readonly ILoggerAdapter<ReadersCache> logger;
        /// <summary>
        /// Server client used for CheckForDelete, Delete, Add and Update; the reader list itself is
        /// fetched through the business-layer IReaders that GetItemsSource resolves.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IReaders readers;

        public ReadersCache(
            GlobalData globalData,
            ILoggerAdapter<ReadersCache> logger,
            GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IReaders readers)
            : base(globalData)
        {
            this.logger = logger;
            this.readers = readers;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // Only a Readers control has the lookup collection sources filled below; any other
            // content leaves the method with nothing loaded.
            if (form.ContentHolder.Content is not Readers control)
            {
                return;
            }

            var controllers = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IControllers>();
            var timePeriods = ((App)Application.Current).serviceProvider.GetRequiredService<ITimePeriods>();
            var cardFormats = ((App)Application.Current).serviceProvider.GetRequiredService<ICardFormats>();
            var readerTechonology = ((App)Application.Current).serviceProvider.GetRequiredService<IReaderTechnologies>();
            // The four lookup requests run in parallel, and GetServerData stores each result in
            // globalData.Cache, which the bindings below read once all four have completed.
            await Task.WhenAll(new[]
            {
                DataReceiverHelper.GetServerData<MercuryController>(this, form, globalData, () => controllers.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<TimePeriod>(this, form, globalData, () => timePeriods.GetList(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<CardFormat>(this, form, globalData, () => cardFormats.Get(form.ContentHolder, form)),
                DataReceiverHelper.GetServerData<MercuryReaderTechnology>(this, form, globalData, () => readerTechonology.GetList(form.ContentHolder, form)),
            });

            // Each CollectionViewSource gets the cached list as its source, and its view is then
            // cast so that a name-based CustomSort can be applied.
            control.ControllersSource.Source = globalData.Cache.Get<MercuryController>();
            ((ListCollectionView)control.ControllersSource.View).CustomSort = new ByNameSorter();

            control.TimePeriodComboSource.Source = globalData.Cache.Get<TimePeriod>();
            ((ListCollectionView)control.TimePeriodComboSource.View).CustomSort = new ByNameSorter();

            control.ReaderTechnologySource.Source = globalData.Cache.Get<MercuryReaderTechnology>();
            ((ListCollectionView)control.ReaderTechnologySource.View).CustomSort = new ByNameSorter();

            // Card formats are copied into CardFormatSource already ordered by name rather than
            // sorted through a view, and a missing cached list is treated as empty.
            foreach (var item in (globalData.Cache.Get<CardFormat>() ?? Enumerable.Empty<CardFormat>()).OrderBy(x => x.Name))
            {
                control.CardFormatSource.Add(item);
            }

            // The form's filter is built from the controller list, so it must run after the
            // controllers are in the cache.
            await form.SetFilterBySource(globalData.Cache.Get<MercuryController>());
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            var rdrs = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IReaders>();
            // The fetched readers land in globalData.Cache and are read back on the next line, so
            // the later Save and Delete calls work on this same list.
            await DataReceiverHelper.GetServerData<MercuryReader>(this, form, globalData, () => rdrs.GetList(form.ContentHolder, form));

            var data = globalData.Cache.Get<MercuryReader>();
            foreach (var item in data)
            {
                // Pads each reader's card format list with blank CardFormat entries up to
                // PublicConst.CardFormatsPerReader. Because the body runs before the test, one
                // entry is added before the count is checked.
                do
                {
                    item.CardFormats.Add(new CardFormat());
                }
                while (item.CardFormats.Count < Common.Mercury.PublicConst.CardFormatsPerReader);
                // Padding changes the object, so its change flag is cleared to keep freshly loaded
                // readers from showing as edited.
                item.HasChanges = false;
            }

            // The flag stays false while the source and its sort are replaced and is set back to
            // true once the rebuild is done, so readers of the flag can tell a rebuild is in
            // progress.
            form.ItemsSortedSourceSorceCompletelySet = false;

            form.ItemsSortedSource.Source = data;
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            ((form.ContentHolder.DataContext as IBaseClass) as System.ComponentModel.IEditableObject)?.EndEdit();
            ((form.ContentHolder.DataContext as IBaseClass) as System.ComponentModel.IEditableObject)?.BeginEdit();

            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            try
            {
                // The server delete runs first, and the cached copy is removed only after it
                // succeeds. If no cached reader has this ID, First throws and the catch reports it
                // the same way as a server error.
                await readers.Delete(data.ID);
                var readerCache = globalData.Cache.Get<MercuryReader>();
                var delContr = readerCache.First(x => x.ID == data.ID);
                readerCache.Remove(delContr);
                // Finishes the DeleteReader task that CheckEnableDelete started, on both the
                // success path and the failure path.
                form.LongTask.Finish(LongTaskType.DeleteReader);
            }
            catch (Exception httpRequestException)
            {
                form.LongTask.Finish(LongTaskType.DeleteReader);
                form.ContentHolder.RequestErrorParce(httpRequestException);
                return false;
            }

            return true;
        }

        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not MercuryReader reader)
            {
                return;
            }

            // New readers start with a fixed model and offline mode, and the technology and
            // controller fall back to the first cached entry, or 0 when the cache is empty.
            reader.MRModelID = GalleLin.Common.Mercury.MRModel.MR1600;
            reader.OfflineReaderMode = OfflineReaderMode.WholeFacility;

            if (reader.ReaderTechnologyID == 0)
            {
                reader.ReaderTechnologyID = globalData.Cache.Get<MercuryReaderTechnology>()?.FirstOrDefault()?.ID ?? 0;
            }

            if (reader.ControllerID == 0)
            {
                reader.ControllerID = globalData.Cache.Get<MercuryController>()?.FirstOrDefault()?.ID ?? 0;
            }

            // Collects the sorted numbers already used on the same controller, channel and SIO, so
            // the new reader gets the lowest free number on that address.
            var numbers = globalData.Cache.Get<MercuryReader>()
                ?.Where(x => x.ControllerID == reader.ControllerID && x.Channel == reader.Channel && x.Sio == reader.Sio)
                ?.OrderBy(x => x.Number)
                ?.Select(x => x.Number)
                ?.ToArray() ?? Array.Empty<int>();
            if (numbers.Length == 0)
            {
                reader.Number = 0;
            }
            else if (numbers.Length != 0)
            {
                // Looks for a gap below the highest used number. For used numbers {0,1,3},
                // Range(0,3) minus them leaves {2}, so the reader gets 2. For {0,1,2} there is no
                // gap, so it gets the count, 3.
                var numb = Enumerable.Range(0, numbers[^1]).Except(numbers).ToArray();
                if (numb.Length != 0)
                {
                    reader.Number = (byte)numb[0];
                }
                else
                {
                    reader.Number = (byte)numbers.Length;
                }
            }

            if (reader.Number > 255)
            {
                reader.Number = 0;
            }
        }

        internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
        {
            // Deletion stops unless the user answers Yes.
            if (ThemedMessageBox.Show("Reader deleting...", "Do you really want to delete current reader?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }) != MessageBoxResult.Yes)
            {
                return false;
            }

            // DeleteReader is left running when this method returns true, and Delete is expected
            // to finish it. CheckDeleteReader covers only the server check.
            form.LongTask.Start(LongTaskType.DeleteReader);
            form.LongTask.Start(LongTaskType.CheckDeleteReader);
            try
            {
                // The server returns text listing whatever still uses the reader. Any non-blank
                // text blocks the deletion and is shown to the user.
                var text = await readers.CheckForDelete(data.ID);
                form.LongTask.Finish(LongTaskType.CheckDeleteReader);

                if (!string.IsNullOrWhiteSpace(text))
                {
                    ThemedMessageBox.Show("Reader deleting...", "Current reader used by:" + Environment.NewLine + text, MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });

                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception measuredServiceNotReadyException)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteReader);
                form.ContentHolder.RequestErrorParce(measuredServiceNotReadyException);
                return false;
            }
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var readerCache = globalData.Cache.Get<MercuryReader>();
            var reader = (MercuryReader)data;
            var error = string.Empty;
            // Names are compared case-insensitively, and the reader itself is excluded by ID so
            // that saving it unchanged passes.
            if (readerCache.Any(x => x.Name.ToLower() == reader.Name.ToLower() && x.ID != reader.ID))
            {
                error = string.Format("Reader with name '{0}' already exists", reader.Name);
            }

            // The address is the combination of controller, model, channel, SIO and number. If
            // both checks fail, this message replaces the name message, so only the address error
            // is shown.
            if (readerCache.Any(x => x.ControllerID == reader.ControllerID && x.MRModelID == reader.MRModelID && x.Channel == reader.Channel && x.Sio == reader.Sio && x.Number == reader.Number && x.ID != reader.ID))
            {
                error = string.Format("Reader with address '{0}:{1}:{2}:{3}' already exists", reader.MRModelID, reader.Channel, reader.Sio, reader.Number);
            }

            if (!string.IsNullOrEmpty(error))
            {
                ThemedMessageBox.Show("Reader validation", error, MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveReader);

            try
            {
                // An ID of int.MaxValue marks a reader not yet stored on the server. Add returns
                // the real ID, and only new readers are appended to the cache, because edited ones
                // are already the cached instances.
                if (((IBaseClass)reader).ID == int.MaxValue)
                {
                    ((IBaseClass)reader).ID = await readers.Add(reader);
                    reader.IsFullObject = true;
                    readerCache.Add(reader);
                }
                else
                {
                    await readers.Update(reader);
                }

                // Committing and then reopening the edit session makes the saved values the new
                // baseline for later edits.
                reader.EndEdit();
                reader.BeginEdit();
            }
            catch (Exception serviceNotInitializedException)
            {
                form.LongTask.Finish(LongTaskType.SaveReader);
                form.ContentHolder.RequestErrorParce(serviceNotInitializedException);
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveReader);

            return true;
        }

        /// <summary>
        /// Keys that pair each LongTask.Start with its matching Finish; each operation must finish
        /// the key it started.
        /// </summary>
        private enum LongTaskType
        {
            SaveReader,
            CheckDeleteReader,
            DeleteReader
        }
    }
}
