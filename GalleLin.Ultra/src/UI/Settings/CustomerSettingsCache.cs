/*
 * Fetches customer settings from the server on first use and keeps that one instance, which it
 * hands to the CustomerSettings control and sends back on save. Each operation wraps its work in a
 * LongTask start and finish on the form. On failure it finishes the task, reports the error
 * through the form's content holder and stops. After a load or a successful save, EndEdit then
 * BeginEdit runs on the instance, so the next edit session starts from the values just fetched or
 * saved.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using CustomerSettingsModel = GalleLin.ClientCommon.WebServiceModels.CustomerSettings;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Loads the company's settings once for the settings screen and saves them.
    /// </summary>
    public class CustomerSettingsCache(
        GlobalData globalData,
        ICustomerSettings customerSettings
    ) : CacheBase(globalData)
    {
        private readonly ICustomerSettings customerSettings = customerSettings;
        /// <summary>
        /// Null until the first successful fetch; later calls reuse it, so reopening the screen
        /// does not fetch again.
        /// </summary>
        private CustomerSettingsModel CustomerSettingsData;

        public async Task PreLoadCache(ITreeForm form)
        {
            // Does nothing unless the form is showing the CustomerSettings control, since the data
            // is assigned to that control.
            if (form.ContentHolder.Content is not CustomerSettings control) return;

            form.LongTask.Start(LongTaskType.LoadCustomerSettings);
            try
            {
                if (CustomerSettingsData == null)
                {
                    CustomerSettingsData = await customerSettings.Get();
                    CustomerSettingsData.EndEdit();
                    CustomerSettingsData.BeginEdit();
                }
            }
            catch (Exception e)
            {
                // The task is finished before the error is reported, and the control keeps
                // whatever data it had.
                form.LongTask.Finish(LongTaskType.LoadCustomerSettings);
                form.ContentHolder.RequestErrorParce(e);
                return;
            }

            control.CustomerSettingsData = CustomerSettingsData;

            form.LongTask.Finish(LongTaskType.LoadCustomerSettings);
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateCustomerSettings);
            try
            {
                await customerSettings.Save(CustomerSettingsData);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.UpdateCustomerSettings);
                form.ContentHolder.RequestErrorParce(e);
                return false;
            }

            // Runs only after the save succeeds, so a failed save leaves the current edit session
            // open.
            CustomerSettingsData.EndEdit();
            CustomerSettingsData.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateCustomerSettings);
            return true;
        }

        private enum LongTaskType
        {
            LoadCustomerSettings,
            UpdateCustomerSettings
        }
    }
}
