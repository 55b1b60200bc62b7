/*
 * Keeps the client-side cache of MagCard fields in step with the server, following the same
 * pattern as the door cache. GetItems loads the fields into the form's sorted item source. Save
 * checks that the name is unique before adding or updating the field through the injected client.
 * Delete asks for confirmation, then deletes on the server before removing the cached entry.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// Changes the shared AssaAbloyMagCardField collection in globalData.Cache, so any view bound
    /// to it reflects adds and removes.
    /// </summary>
    public class MagCardFieldsCache : CacheBase
    {
        enum LongTaskType : int
        {
            SaveMagCardField,
            DeleteMagCardField
        }

        private readonly ILoggerAdapter<MagCardFieldsCache> logger;
        private readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IMagCardFields magCardFields;

        public MagCardFieldsCache(GlobalData globalData, ILoggerAdapter<MagCardFieldsCache> logger, Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IMagCardFields magCardFields) :
            base(globalData)
        {
            this.logger = logger;
            this.magCardFields = magCardFields;
        }

        /// <summary>
        /// The list service is resolved from the application's service provider on each call. The
        /// data is fetched before the form's source is replaced.
        /// </summary>
        internal async Task GetItems(ITreeForm form)
        {
            IMagCardFields list = ((App)Application.Current).serviceProvider.GetRequiredService<IMagCardFields>();
            await this.GetServerData<AssaAbloyMagCardField>(form, globalData, () => list.GetList(form.ContentHolder, form));

            // The completeness flag is false while the source and the name sort are swapped in and
            // returns to true afterwards.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AssaAbloyMagCardField>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Returns true only when the server call succeeds. A duplicate name or a failed request
        /// returns false and leaves the cache unchanged.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            ObservableCollection<AssaAbloyMagCardField> ControllersCache = globalData.Cache.Get<AssaAbloyMagCardField>();
            AssaAbloyMagCardField ctrl = (AssaAbloyMagCardField)data;
            string str = string.Empty;
            // Names are compared ignoring case, and the field being saved is excluded by ID, so
            // "Track" clashes with another field's "TRACK" but not with itself.
            if (ControllersCache.Any<AssaAbloyMagCardField>(x => x.Name.ToLower() == ctrl.Name.ToLower() && x.ID != ctrl.ID))
            {
                str = string.Format("MagCard field with name '{0}' already exists", ctrl.Name);
            }
            if (!string.IsNullOrEmpty(str))
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show("MagCard field validation", str,
                    MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveMagCardField);
            try
            {
                // int.MaxValue marks a field not yet stored on the server. Add returns the ID that
                // replaces it.
                if (ctrl.ID == int.MaxValue)
                {
                    ctrl.ID = await magCardFields.Add(ctrl, default);
                    ctrl.IsFullObject = true;
                    // The field is added to the cache only after the server accepts it.
                    ControllersCache.Add(ctrl);
                }
                else
                {
                    await magCardFields.Update(ctrl, default);
                }
                // Closes the saved edit and opens a new one, so the field stays in edit mode.
                ctrl.EndEdit();
                ctrl.BeginEdit();
            }
            catch (Exception ex)
            {
                // LongTask is finished on the error path too, so the started task is always
                // closed.
                form.LongTask.Finish(LongTaskType.SaveMagCardField);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null); return false;
            }

            form.LongTask.Finish(LongTaskType.SaveMagCardField);
            return true;
        }

        /// <summary>
        /// Any answer other than Yes cancels and returns false before a task is started.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (
                DevExpress.Xpf.Core.ThemedMessageBox.Show("MagCard field deleting...", "Do you really want to delete current MagCard field?",
                    MessageBoxButton.YesNo,
                    MessageBoxResult.Yes,
                    new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }) != MessageBoxResult.Yes)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.DeleteMagCardField);
            try
            {
                // First throws when the ID is not cached. The catch block then reports the error
                // and returns false, and no server delete is sent.
                AssaAbloyMagCardField current = globalData.Cache.Get<AssaAbloyMagCardField>().First(x => x.ID == data.ID);
                await magCardFields.Delete(data.ID, default);
                // The cache entry is removed only after the server delete succeeds.
                globalData.Cache.Get<AssaAbloyMagCardField>().Remove(current);
                form.LongTask.Finish(LongTaskType.DeleteMagCardField);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteMagCardField);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null); return false;
            }

            return true;
        }
    }
}
