/*
 * Keeps one company-information object fetched from the product-registration service and hands it
 * to the settings view. PreLoadCache fetches it only on the first call and reuses it afterwards.
 * Save sends that same cached object back, so edits made through the view are what get saved. Each
 * operation brackets its work with a long-task start and finish, and routes any exception to the
 * content holder's error handling.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public class ProductRegistrationCache(
        GlobalData globalData,
         IProductRegistration productRegistration
    ) : CacheBase(globalData)
    {
        private readonly IProductRegistration productRegistration = productRegistration;
        /// <summary>
        /// Stays null until the first successful PreLoadCache; later calls reuse this instance.
        /// </summary>
        private CompanyInformation ProductRegistration;

        public async Task PreLoadCache(ITreeForm form)
        {
            // When another view is shown, nothing else happens, not even the long-task indicator.
            if (form.ContentHolder.Content is not ProductRegistration control) return;

            form.LongTask.Start(LongTaskType.LoadProductRegistration);
            try
            {
                if (ProductRegistration == null)
                {
                    ProductRegistration = await productRegistration.Get();
                    ProductRegistration.EndEdit();
                    ProductRegistration.BeginEdit();
                }
                
            }
            catch (Exception e)
            {
                // Returns before the data is assigned to the control.
                form.LongTask.Finish(LongTaskType.LoadProductRegistration);
                form.ContentHolder.RequestErrorParce(e);
                return;
            }

            control.ProductRegistrationData = ProductRegistration;

            form.LongTask.Finish(LongTaskType.LoadProductRegistration);
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateProductRegistration);
            try
            {
                await productRegistration.Save(ProductRegistration);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.UpdateProductRegistration);
                form.ContentHolder.RequestErrorParce(e);
                return false;
            }

            // Repeats the EndEdit and BeginEdit pair used after loading, only once the save has
            // succeeded.
            ProductRegistration.EndEdit();
            ProductRegistration.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateProductRegistration);
            return true;
        }

        /// <summary>
        /// Keys that pair each Start call with its matching Finish call.
        /// </summary>
        private enum LongTaskType
        {
            LoadProductRegistration,
            UpdateProductRegistration
        }
    }
}
