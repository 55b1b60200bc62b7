/*
 * Fetches the SMTP settings from the server once, keeps them, and hands the same object to the
 * e-mail settings control whenever it is the form's content. Saving sends that cached object back
 * while a long task is shown, then reports success or failure to the caller.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public class EMailSettingsCache(GlobalData globalData, ISmtpSettings smtpSettings) : CacheBase(globalData)
    {
        private readonly ISmtpSettings smtpSettings = smtpSettings;
        private SmtpSettings? SmtpSettingsCached;
        public async Task PreLoadCache(ITreeForm form)
        {
            if (((ContentControl)form.ContentHolder).Content is not EMailSettings emailSettingsControl) return;

            // Only the first call fetches, so later calls give the control the same instance and
            // its unsaved edits remain.
            if (SmtpSettingsCached is null)
            {
                SmtpSettingsCached = await smtpSettings.Get();
                // Ends any open edit session and starts a fresh one on the loaded values.
                SmtpSettingsCached.EndEdit();
                SmtpSettingsCached.BeginEdit();
            }
            emailSettingsControl.Settings = SmtpSettingsCached;
        }
        private enum LongTaskType { UpdateSmtpSettings };
        public async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateSmtpSettings);
            try
            {
                // Sends the cached object, so PreLoadCache must have loaded it first.
                await smtpSettings.Save(SmtpSettingsCached!);

            }
            catch (Exception ex)
            {
                // The long task is finished on both the failure and success paths.
                form.LongTask.Finish(LongTaskType.UpdateSmtpSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            SmtpSettingsCached!.EndEdit();
            SmtpSettingsCached!.BeginEdit();
            form.LongTask.Finish(LongTaskType.UpdateSmtpSettings);
            return true;
        }
    }
}
