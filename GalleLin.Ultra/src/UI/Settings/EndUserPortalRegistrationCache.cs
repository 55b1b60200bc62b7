/*
 * Loads the end-user portal registration settings from the server into a cached model, gives that
 * model to the settings view, and sends the same cached instance back on save. Get must succeed
 * before Save, because Save posts the field that Get fills. Each request runs inside a long-task
 * indicator that is finished on both success and failure, and request errors are reported to the
 * form's content holder.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public class EndUserPortalRegistrationCache : CacheBase
    {
        private readonly IEndUserPortalRegistration portalRegistration;
        /// <summary>
        /// Shared by Get and Save, and null until a Get succeeds.
        /// </summary>
        private GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration EndUserPortalRegistration;

        public EndUserPortalRegistrationCache(GlobalData globalData, IEndUserPortalRegistration portalRegistration) : base(globalData)
        {
            this.portalRegistration = portalRegistration;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateEndUserPortalRegistration);
            try
            {
                await this.portalRegistration.Save(EndUserPortalRegistration);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.UpdateEndUserPortalRegistration);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            // After a successful save, the edit session is ended and reopened, so the saved values
            // become the base for further edits. On failure the session is left untouched and
            // false is returned.
            EndUserPortalRegistration.EndEdit();
            EndUserPortalRegistration.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateEndUserPortalRegistration);


            return true;
        }

        internal async Task Get(ITreeForm form)
        {
            // Returns without a request unless the form currently shows the registration view.
            if (!(form.ContentHolder.Content is EndUserPortalRegistration control)) return;

            form.LongTask.Start(LongTaskType.LoadEndUserPortalRegistration);
            try
            {
                var endUserPortalRegistration = await portalRegistration.Get();
                this.EndUserPortalRegistration = endUserPortalRegistration;
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.LoadEndUserPortalRegistration);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return;
            }
            EndUserPortalRegistration.EndEdit();
            EndUserPortalRegistration.BeginEdit();
            control.EndUserPortalRegistrationData = EndUserPortalRegistration;

            form.LongTask.Finish(LongTaskType.LoadEndUserPortalRegistration);
            return;
        }
        /// <summary>
        /// Start and Finish must receive the same value.
        /// </summary>
        enum LongTaskType
        {
            LoadEndUserPortalRegistration,
            UpdateEndUserPortalRegistration
        }
    }
}
