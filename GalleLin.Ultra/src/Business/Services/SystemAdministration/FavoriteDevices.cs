/*
 * Loads the favorite device list from a server client interface into an observable collection,
 * reporting progress through an optional ILongTask. The marker is started before the request and
 * finished on both the success and failure paths. On failure the exception is logged and passed to
 * HttpExceptionParcer.RequestErrorParce, and an empty collection is returned rather than an
 * exception thrown.
 */
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.ObjectModel;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using System.Windows;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.Business.Services.SystemAdministration;

public class FavoriteDevices : IFavoriteDevices
{
    private readonly Ultra.Interfaces.ServerClient.SystemAdministration.IFavoriteDevices favoriteDevices;
    private readonly ILoggerAdapter<FavoriteDevices> logger;
    public FavoriteDevices(ILoggerAdapter<FavoriteDevices> logger, Ultra.Interfaces.ServerClient.SystemAdministration.IFavoriteDevices favoriteDevices)
    {
        this.logger = logger;
        this.favoriteDevices = favoriteDevices;
    }
    public async Task<ObservableCollection<FavoriteDevice>> GetList(UIElement owner, ILongTask? LongTask = null)
    {
        ObservableCollection<FavoriteDevice>? result = null;
        // An owner implementing ILongTask overrides the LongTask argument.
        if (owner is ILongTask longTask)
            LongTask = longTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadFavoriteDevices);
        try
        {
            var res = await favoriteDevices.GetList().ConfigureAwait(false);
            foreach (var item in res)
            {
                item.EndEdit();
            }
            result = new ObservableCollection<FavoriteDevice>(res);
            LongTask?.LongTask?.Finish(LongTaskType.LoadFavoriteDevices);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            // Finishing here as well keeps the marker from staying started when the request
            // throws.
            LongTask?.LongTask?.Finish(LongTaskType.LoadFavoriteDevices);
            HttpExceptionParcer.RequestErrorParce(owner, ex, null);
        }
        return result ?? new ObservableCollection<FavoriteDevice>();
    }
    enum LongTaskType
    {
        LoadFavoriteDevices,
    }
}
