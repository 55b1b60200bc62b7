/*
 * Retrieves hot command groups from the server client and returns them as an ObservableCollection
 * for binding in the UI. Each group has EndEdit called. IsFullObject is not set here, unlike the
 * cardholder loaders. The LoadHotCommands long task brackets the request and is finished whether
 * the call succeeds or fails. Any exception is logged and handed to HttpExceptionParcer with the
 * owner, and the caller receives an empty collection.
 */
using GalleLin.Ultra.Business.Interfaces.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using System.Collections.ObjectModel;
using System.Windows;

namespace GalleLin.Ultra.Business.Services.Common;
using Helpers = GalleLin.Common.Helpers;
public class HotCommandGroups : IHotCommandGroups
{
    private readonly ILoggerAdapter<HotCommandGroups> logger;
    private readonly Ultra.Interfaces.ServerClient.Common.IHotCommandGroups hotCommand;

    public HotCommandGroups(ILoggerAdapter<HotCommandGroups> logger, Ultra.Interfaces.ServerClient.Common.IHotCommandGroups hotCommand)
    {
        this.logger = logger;
        this.hotCommand = hotCommand;
    }

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.HotCommandGroup>> GetList(UIElement owner, ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.HotCommandGroup> items = null;
        if (owner is ILongTask longTask)
            LongTask = longTask;

        // Finish is called separately in the try and catch blocks rather than in a finally block,
        // so each path must keep its own call.
        LongTask?.LongTask?.Start(LongTaskType.LoadHotCommands);
        try
        {
            var response = await hotCommand.GetList().ConfigureAwait(false);
            foreach (var item in response)
                item.EndEdit();
            items = new ObservableCollection<ClientCommon.WebServiceModels.HotCommandGroup>(response);

            LongTask?.LongTask?.Finish(LongTaskType.LoadHotCommands);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            LongTask?.LongTask?.Finish(LongTaskType.LoadHotCommands);
            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }
        // A failed load returns a new empty collection, not null, so callers can bind the result
        // directly.
        return items ?? new ObservableCollection<ClientCommon.WebServiceModels.HotCommandGroup>();
    }

    enum LongTaskType
    {
        LoadHotCommands,
        HotCommandChangeTenant
    }
}
