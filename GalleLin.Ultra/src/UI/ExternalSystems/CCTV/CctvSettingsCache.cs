/*
 * Loads and saves the CCTV settings shown in a tree form, and keeps the last loaded settings in
 * this cache. Save accepts only a CctvSettings model, sends it to the server service and copies
 * its clip-on-alarm flag into the global data. Get fills the CctvSettings view by fetching tenants
 * and settings at the same time, then binding both to the view.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV;

public class CctvSettingsCache : CacheBase
{
    private enum LongTaskType
    {
        UpdateCctvSettings,
    }

    /// <summary>
    /// Set only by Get from the server result; Save does not update it.
    /// </summary>
    public GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings? CctvSettings
    {
        get; internal set;
    }

    public CctvSettingsCache(GlobalData globalData)
        : base(globalData)
    {
    }

    public async Task<bool> Save(
        Ultra.Interfaces.ITreeForm form, IBaseClass data)
    {
        // Started before the type check, so each of the three return paths below calls Finish.
        form.LongTask.Start(LongTaskType.UpdateCctvSettings);

        if (data is not GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvSettings setting)
        {
            form.LongTask.Finish(LongTaskType.UpdateCctvSettings);
            return false;
        }

        var service = ((App)Application.Current).serviceProvider.GetService<Interfaces.ServerClient.ExternalSystems.ICctvSettings>();

        try
        {
            await service.Save(setting);
            setting.EndEdit();
            // Closing the saved edit and opening a new one leaves the model in edit mode after the
            // save.
            setting.BeginEdit();
            // A missing Mgi section turns clip creation off.
            globalData.CreateClipOnAlarm = setting.Mgi?.CreateClipOnAlarm ?? false;
        }
        catch (System.Exception ex)
        {
            form.LongTask.Finish(LongTaskType.UpdateCctvSettings);
            HttpExceptionParcer.RequestErrorParce(
                form.ContentHolder, ex, null);
            return false;
        }

        form.LongTask.Finish(LongTaskType.UpdateCctvSettings);
        return true;
    }

    internal async Task Get(Ultra.Interfaces.ITreeForm form)
    {
        // Nothing is fetched unless the form's holder currently shows the CctvSettings view.
        if (((System.Windows.Controls.ContentControl)form.ContentHolder).Content is not CctvSettings control)
        {
            return;
        }

        var provider = ((App)Application.Current).serviceProvider;

        var tennats = provider.GetService<Business.Interfaces.HardwareConfiguration.ITenants>();
        var settings = provider.GetService<Business.Interfaces.ExternalSystems.ICctvSettings>();

        // Both requests run concurrently; the continuation stores the settings result on this
        // cache.
        await Task.WhenAll(
            Extentions.DataReceiverHelper.GetServerData(this, form, globalData, () => tennats.Get(form.ContentHolder, form)),
            settings.Get(form.ContentHolder, form).ContinueWith(t => this.CctvSettings = t.Result)
            );

        // Read from the global cache after the tenant request has finished, then sorted by name.
        control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
        ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ClientCommon.ByNameSorter();

        control.CctvSettingsData = this.CctvSettings;
    }
}
