/*
 * Retrieves hot commands from the server client, calls EndEdit on each one, and returns them in an
 * ObservableCollection. The owner element is checked first for an ILongTask implementation, which
 * replaces the optional LongTask argument. The LoadHotCommands task is started before the awaited
 * call and finished in both outcomes. Exceptions are logged under this instance's full name and
 * reported through HttpExceptionParcer, and an empty collection is returned in their place.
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
public class HotCommands : IHotCommands
{
    private readonly ILoggerAdapter<HotCommands> logger;
    private readonly Ultra.Interfaces.ServerClient.Common.IHotCommands hotCommand;

    public HotCommands(ILoggerAdapter<HotCommands> logger, Ultra.Interfaces.ServerClient.Common.IHotCommands hotCommand)
    {
        this.logger = logger;
        this.hotCommand = hotCommand;
    }

    public async Task<ObservableCollection<ClientCommon.WebServiceModels.HotCommand>> GetList(UIElement owner, ILongTask LongTask = null)
    {
        ObservableCollection<ClientCommon.WebServiceModels.HotCommand> items = null;
        if (owner is ILongTask longTask)
            LongTask = longTask;

        LongTask?.LongTask?.Start(LongTaskType.LoadHotCommands);
        try
        {
            // Once the await completes, the code after it may not run on the caller's context,
            // because ConfigureAwait(false) is used.
            var response = await hotCommand.GetList().ConfigureAwait(false);
            foreach (var item in response)
                item.EndEdit();
            items = new ObservableCollection<ClientCommon.WebServiceModels.HotCommand>(response);

            LongTask?.LongTask?.Finish(LongTaskType.LoadHotCommands);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this));
            LongTask?.LongTask?.Finish(LongTaskType.LoadHotCommands);
            HttpExceptionParcer.RequestErrorParce(owner, ex);
        }
        // The null-coalescing fallback covers the exception path, where items was never assigned.
        return items ?? new ObservableCollection<ClientCommon.WebServiceModels.HotCommand>();
    }

    enum LongTaskType
    {
        LoadHotCommands,
        HotCommandChangeTenant
    }
}
