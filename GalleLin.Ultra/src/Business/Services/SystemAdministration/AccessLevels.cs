/*
 * Loads access levels through the injected client and returns them as an ObservableCollection.
 * Progress is reported to an optional long-task indicator, which is started before the fetch and
 * finished on both success and failure. Failures are logged and reported against the owner, and
 * the caller gets an empty collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;


namespace GalleLin.Ultra.Business.Services.SystemAdministration;
using Helpers = GalleLin.Common.Helpers;

public class AccessLevels : Interfaces.SystemAdministration.IAccessLevels
{
    private readonly ILoggerAdapter<AccessLevels> logger;
    private readonly IAccessLevels accessLevels;

    public AccessLevels(ILoggerAdapter<AccessLevels> logger, IAccessLevels accessLevels)
    {
        this.logger = logger;
        this.accessLevels = accessLevels;
    }


    public async Task<ObservableCollection<AccessLevel>> GetList(UIElement owner, ILongTask? LongTask = null)
    {
        ObservableCollection<AccessLevel>? result = null;

        // An owner that itself implements ILongTask takes precedence over the LongTask argument.
        if (owner is ILongTask x)
            LongTask = x;

        LongTask?.LongTask?.Start(LongTaskType.LoadAccessLevels);

        try
        {
            IEnumerable<AccessLevel> list = (await accessLevels.GetList().ConfigureAwait(false));
            // EndEdit is called on every item, viewed as a BaseClass, before any of them reaches
            // the collection.
            foreach (BaseClass item in list)
                item.EndEdit();

            result = new ObservableCollection<AccessLevel>(list);

            LongTask?.LongTask?.Finish(LongTaskType.LoadAccessLevels);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            // Finish is repeated here so the indicator started above is also closed when the fetch
            // throws.
            LongTask?.LongTask?.Finish(LongTaskType.LoadAccessLevels);
            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }

        // result stays null after a failure, so callers get an empty collection rather than null.
        return result ?? new();
    }

    private enum LongTaskType
    {
        LoadAccessLevels
    }
}
