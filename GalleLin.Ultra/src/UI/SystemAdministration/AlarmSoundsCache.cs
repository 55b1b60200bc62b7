/*
 * Keeps the client-side list of alarm sounds in step with the server and with the local folder of
 * sound files. GetList loads sounds into the shared cache and binds them, sorted, to a tree form.
 * Save checks a sound's name, sends the sound to the server, optionally uploads a local file and
 * copies it into the sound folder, then updates the cache. Delete removes a sound on the server,
 * locally and from the sound alarm mappings. Save and Delete wrap their server work in a form long
 * task, and every return path after it starts also finishes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

using Microsoft.Extensions.DependencyInjection;

using DevExpress.Xpf.Core;

using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;

using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public class AlarmSoundsCache : CacheBase
    {
        /// <summary>
        /// Server client that Save and Delete use for add, update, file upload and delete calls.
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmSounds alarmSounds;

        public AlarmSoundsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmSounds alarmSounds) : base(globalData)
        {
            this.alarmSounds = alarmSounds;
        }

        /// <summary>
        /// Fetches the sound list through a service resolved from the application's provider, then
        /// rebinds the form's sorted view to the cached AlarmSound collection.
        /// </summary>
        internal async Task GetList(Interfaces.ITreeForm form)
        {
            var app = (App)Application.Current;

            var alarmSoundsList = app.serviceProvider.GetService<IAlarmSounds>();
            await Extentions.DataReceiverHelper.GetServerData(this, form, globalData, () =>
            {
                return alarmSoundsList!.Get(form.ContentHolder, form);
            });

            // The flag is lowered while the source and sorter are swapped, and raised only after
            // both are set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AlarmSound>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> Save(Interfaces.ITreeForm form, IBaseClass data)
        {
            var op = (AlarmSound)data;

            var validationErrorString = string.Empty;
            // Names are compared case-insensitively against every other cached sound, so "Bell"
            // and "bell" with different IDs fail. The sound's own ID is skipped, so saving it
            // under its own name passes.
            if (globalData.Cache.Get<AlarmSound>().Any(x => x.Name.ToLower() == op.Name.ToLower() && x.ID != op.ID))
            {
                validationErrorString = $"Alarm Sound with name '{op.Name}' already exists";
            }

            if (!string.IsNullOrEmpty(validationErrorString))
            {
                ThemedMessageBox.Show("Alarm Sound validation",
                    validationErrorString,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    });
                return false;
            }

            var app = (App)Application.Current;
            var filesHelper = app.serviceProvider.GetService<IFilesHelper>();

            form.LongTask.Start(LongTaskType.SaveAlarmSound);

            // An ID of int.MaxValue marks a sound not yet on the server; only this branch adds the
            // sound to the cache.
            if (op.ID == int.MaxValue)
            {
                //если предполагается, что в Description есть ссылка на файл, то загружаем его
                if (filesHelper!.Exists(op.Description))
                {
                    try
                    {
                        // The server assigns the real ID on upload, and the local copy is named
                        // from it, so ID 7 with revision 1 gives "7-1.mp3".
                        op.ID = (await alarmSounds.UploadSoundFile(op)).ID;
                        op.Revision = 1; //начальная ревизия
                        filesHelper.FileCopy(op.Description, Path.Combine(((App)Application.Current).AlarmSoundFolder, $"{op.ID}-{op.Revision}.mp3"), false);
                        // The path in Description was only the upload source, so it is cleared
                        // after the copy.
                        op.Description = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        form.LongTask.Finish(LongTaskType.SaveAlarmSound);
                        Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        var r = await alarmSounds.Add(op);
                        // Without a file, the sound is created by a plain add, and the server's
                        // returned data is merged into op.
                        op.Update(r);
                    }
                    catch (Exception ex)
                    {
                        form.LongTask.Finish(LongTaskType.SaveAlarmSound);
                        Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                        return false;
                    }
                }

                globalData.Cache.Get<AlarmSound>().Add(op);
            }
            else
            {
                //если предполагается, что в Description есть ссылка на файл, то загружаем его
                if (File.Exists(op.Description)) 
                {
                    try
                    {
                        // Each upload to an existing sound takes its new revision from the
                        // server's reply.
                        op.Revision = (await alarmSounds.UploadSoundFile(op)).Revision;
                        // Old copies are deleted before the new file is copied. The pattern
                        // "7-*.mp3" would also match the new "7-2.mp3" if the order were reversed.
                        DeleteOldSoundFiles(op.ID, filesHelper!);
                        filesHelper!.FileCopy(op.Description, Path.Combine(((App)Application.Current).AlarmSoundFolder, $"{op.ID}-{op.Revision}.mp3"), false);
                        op.Description = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        form.LongTask.Finish(LongTaskType.SaveAlarmSound);
                        Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        await alarmSounds.Update(op);
                    }
                    catch (Exception ex)
                    {
                        form.LongTask.Finish(LongTaskType.SaveAlarmSound);
                        Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                        return false;
                    }
                }
                // The view is re-sorted because the edit may have changed the name it sorts by.
                form.RefreshItemSorting();
            }
            // Commits the edit and at once opens a new one, so the form keeps editing the same
            // object.
            op.EndEdit();
            op.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveAlarmSound);
            return true;
        }

        private void DeleteOldSoundFiles(int ID, IFilesHelper filesHelper)
        {
            // Matches every revision of one sound: ID 7 matches "7-1.mp3" and "7-3.mp3" but not
            // "17-1.mp3".
            foreach (var item in filesHelper.GetFiles(((App)Application.Current).AlarmSoundFolder, $"{ID.ToString()}-*.mp3"))
            {
                filesHelper.DeleteFile(item, false);
            }
        }


        /// <summary>
        /// Asks for confirmation, deletes the sound on the server, then removes its local files. If
        /// either step throws, the cache and alarm mappings stay untouched and false is returned.
        /// </summary>
        internal async Task<bool> Delete(Interfaces.ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show("Sound deleting...", $"Do you really want to delete current sound?",
                                    MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                    new ThemedMessageBoxParameters(MessageBoxImage.Question)
                                    {
                                        Owner = Window.GetWindow(form.ContentHolder),
                                        ShowActivated = true,
                                        AllowTextSelection = true,
                                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                                    }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.AlarmSoundsDelete);

            try
            {
                var app = (App)Application.Current;
                var filesHelper = app.serviceProvider.GetService<IFilesHelper>();

                await alarmSounds.Delete(data.ID);

                DeleteOldSoundFiles(data.ID, filesHelper!);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.AlarmSoundsDelete);
                Extentions.HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            // Only after a successful delete does the sound leave the cache. Keys of matching
            // SoundAlarms entries are collected with ToArray first, so the collection is not
            // changed while it is being enumerated.
            globalData.Cache.Get<AlarmSound>().Remove((AlarmSound)data);
            //Delete alarm configurations containing current sound
            foreach (var item in globalData.SoundAlarms.Where(x => x.Value == data.ID).Select(x => x.Key).ToArray())
            {
                globalData.SoundAlarms.Remove(item);
            }
            form.LongTask.Finish(LongTaskType.AlarmSoundsDelete);
            return true;
        }

        /// <summary>
        /// Keys passed to LongTask Start and Finish to pair the begin and end of each operation.
        /// </summary>
        private enum LongTaskType
        {
            SaveAlarmSound,
            AlarmSoundsDelete
        }
    }
}
