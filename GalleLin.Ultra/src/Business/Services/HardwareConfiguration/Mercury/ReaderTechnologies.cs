/*
 * Fetches card standards (reader technologies) from the server client and returns them as an
 * observable collection, with progress reported to an optional long-task indicator. Each returned
 * item is flagged as a full object and then has EndEdit called. The items are then wrapped and the
 * task is finished. On any exception the error is logged, the task is finished and the error is
 * shown through HttpExceptionParcer for the owner. An empty collection is returned in that case.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury;

/// <summary>
/// Стандарты карт
/// </summary>
public class ReaderTechnologies : Interfaces.HardwareConfiguration.Mercury.IReaderTechnologies
{
    readonly ILoggerAdapter<ReaderTechnologies> logger;
    readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IReaderTechnologies readerTechnologies;
    readonly Ultra.Models.GlobalData globalData;
    /// <inheritdoc cref="ReaderTechnologies"/>
    public ReaderTechnologies(ILoggerAdapter<ReaderTechnologies> logger,
        GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IReaderTechnologies readerTechnologies,
        Ultra.Models.GlobalData globalData
        )
    {
        this.logger = logger;
        // Server client whose GetList provides the raw list of standards.
        this.readerTechnologies = readerTechnologies;
        this.globalData = globalData;
    }

    enum LongTaskType
    {
        LoadReaderTechnologies
    }

    /// <summary>
    /// Получить список стандартов карт
    /// </summary>
    public async Task<ObservableCollection<MercuryReaderTechnology>> GetList(UIElement owner, ILongTask? LongTask = null) {
        ObservableCollection<MercuryReaderTechnology> data = null;
        // An owner that implements ILongTask wins over the LongTask parameter.
        if (owner is ILongTask)
            LongTask = (ILongTask)owner;
        LongTask?.LongTask?.Start(LongTaskType.LoadReaderTechnologies);
        try {
            // ConfigureAwait(false) lets the continuation, including the collection construction,
            // run away from the UI context.
            var items = await readerTechnologies.GetList().ConfigureAwait(false);
            foreach (var item in items)
            {
                // IsFullObject is set before EndEdit, so EndEdit sees each item already marked as
                // complete.
                item.IsFullObject = true;
                item.EndEdit();
            }
            data = new ObservableCollection<MercuryReaderTechnology>(items);
            // The same LoadReaderTechnologies key is passed to Finish on both the success path and
            // the error path.
            LongTask?.LongTask?.Finish(LongTaskType.LoadReaderTechnologies);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(GetList)));
            LongTask?.LongTask?.Finish(LongTaskType.LoadReaderTechnologies);
            // The exception is handed to the owner's error handling and not rethrown. A null list
            // from the server also ends up here through the foreach.
            Ultra.Extentions.HttpExceptionParcer.RequestErrorParce(owner, ex);
        }
        // Callers get an empty collection instead of null when the load failed.
        return data ?? new ObservableCollection<MercuryReaderTechnology>();
    }

}
