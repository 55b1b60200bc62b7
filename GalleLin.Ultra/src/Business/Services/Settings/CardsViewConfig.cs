/*
 * Fetches the card view configuration list through the server-client service and returns it as an
 * ObservableCollection, reporting progress to an optional long-task tracker. GetList starts the
 * tracker, awaits the list, sets IsFullObject and calls EndEdit on every item, wraps the items and
 * finishes the tracker. On any exception it logs the error, finishes the tracker and passes the
 * owner and exception to HttpExceptionParcer, then returns an empty collection instead of
 * throwing.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Services.Settings
{
    using Helpers = GalleLin.Common.Helpers;
    /// <inheritdoc />
    public class CardsViewConfig : ICardsViewConfig
    {
        #region field(s)

        private readonly ILoggerAdapter<CardsViewConfig> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Settings.ICardsViewConfig cardsView;

        #endregion field(s)

        #region constructor(s)

        /// <inheritdoc />
        public CardsViewConfig(ILoggerAdapter<CardsViewConfig> logger, GalleLin.Ultra.Interfaces.ServerClient.Settings.ICardsViewConfig cardsView)
        {
            this.logger = logger;
            this.cardsView = cardsView;
        }

        #endregion constructor(s)

        #region methods

        /// <inheritdoc />
        public async Task<ObservableCollection<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>? res = null;
            // If the owner itself implements ILongTask, it replaces whatever tracker the caller
            // passed in.
            if (owner is ILongTask x) LongTask = x;
            LongTask?.LongTask?.Start(LongTaskType.LoadCardsViewConfig);
            try
            {
                // ConfigureAwait(false) lets the code after this await, including Finish and the
                // error handler, run off the caller's synchronization context.
                var list = await cardsView.GetList().ConfigureAwait(false);
                foreach (var i in list)
                {
                    BaseClass k = i;
                    k.IsFullObject = true;
                    k.EndEdit();
                }
                res = new ObservableCollection<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>(list);
                LongTask?.LongTask?.Finish(LongTaskType.LoadCardsViewConfig);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadCardsViewConfig);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // res stays null only when the try block threw before assigning it, so a failed load
            // returns a new empty collection rather than null.
            return res ?? [];
        }

        #endregion methods

        private enum LongTaskType
        {
            LoadCardsViewConfig,
        }
    }
}
