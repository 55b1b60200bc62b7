/*
 * Loads groups from a server client interface into an observable collection, with the same pattern
 * as the other list loaders. An optional ILongTask marker is started before the request and
 * finished on either path, and errors are logged and passed to
 * HttpExceptionParcer.RequestErrorParce.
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

public class Groups : IGroups
{
    private readonly Ultra.Interfaces.ServerClient.SystemAdministration.IGroups groups;
    private readonly ILoggerAdapter<Groups> logger;
    public Groups(ILoggerAdapter<Groups> logger, Ultra.Interfaces.ServerClient.SystemAdministration.IGroups groups)
    {
        this.logger = logger;
        this.groups = groups;
    }
    public async Task<ObservableCollection<Group>> GetList(UIElement owner, ILongTask? LongTask = null)
    {
        ObservableCollection<Group>? result = null;
        // An owner implementing ILongTask replaces whatever LongTask was passed in.
        if (owner is ILongTask longTask)
            LongTask = longTask;
        LongTask?.LongTask?.Start(LongTaskType.LoadGroups);
        try
        {
            var res = await groups.GetList().ConfigureAwait(false);
            foreach (var item in res)
            {
                item.EndEdit();
            }
            result = new ObservableCollection<Group>(res);
            LongTask?.LongTask?.Finish(LongTaskType.LoadGroups);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, this.GetFullName());
            LongTask?.LongTask?.Finish(LongTaskType.LoadGroups);
            HttpExceptionParcer.RequestErrorParce(owner, ex, null);
        }
        // A failed request yields an empty collection, so callers need no null check or exception
        // handling.
        return result ?? new ObservableCollection<Group>();
    }

    /// <summary>
    /// Key for the long-task marker; Start and Finish receive the same value so the two calls pair
    /// up.
    /// </summary>
    enum LongTaskType
    {
        LoadGroups,
    }
}
