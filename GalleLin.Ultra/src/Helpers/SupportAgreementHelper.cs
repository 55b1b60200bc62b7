/*
 * After sign-in, warns the operator when the support agreement has expired. Then, if the end user
 * portal registration has no site name, it opens the registration dialog modally over the owner.
 * The expiry check reads flags from the shared GlobalData, and the registration lookup goes
 * through IEndUserPortalRegistration. A failure in the lookup is logged rather than shown, so
 * sign-in carries on.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Settings;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Checks after sign-in that the site's support agreement is in order: says so when the support has
    /// expired (unless the operator hid the message for 15 days), and asks for the end user portal
    /// registration while the site has none.
    /// </summary>
    public class SupportAgreementHelper : ISupportAgreementHelper
    {
        private readonly GlobalData globalData;
        private readonly IEndUserPortalRegistration registration;
        private readonly IServiceProvider serviceProvider;
        private readonly ILoggerAdapter<SupportAgreementHelper> logger;

        public SupportAgreementHelper(GlobalData globalData, IEndUserPortalRegistration registration, IServiceProvider serviceProvider, ILoggerAdapter<SupportAgreementHelper> logger)
        {
            this.globalData = globalData;
            this.registration = registration;
            this.serviceProvider = serviceProvider;
            this.logger = logger;
        }

        public async Task VerifySupportAgreement(Window owner)
        {
            // The warning shows only when the operator has not hidden it, a visible-after time is
            // set, and that time has passed; a null time means no warning.
            if (!globalData.HideSupportExpiredMessageFor15Days
                && globalData.SupportExpiredMessageVisibleAfter.HasValue
                && globalData.SupportExpiredMessageVisibleAfter.Value <= DateTime.Now)
            {
                ThemedMessageBox.Show(owner.Title, "The support agreement has expired. Please contact your dealer to renew it.", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Warning) { Owner = owner, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            }

            try
            {
                var current = await registration.Get();
                // A null registration and an empty site name both count as unregistered.
                if (string.IsNullOrEmpty(current?.SiteName))
                {
                    var dialog = serviceProvider.GetRequiredService<EUPModal>();
                    dialog.Owner = owner;
                    // ShowDialog returns only when the dialog closes, so the returned task
                    // completes after the operator has dealt with it.
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, nameof(VerifySupportAgreement));
            }
        }
    }
}
