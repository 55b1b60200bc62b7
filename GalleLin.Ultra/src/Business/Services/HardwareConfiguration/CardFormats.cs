/*
 * Loads card formats from the server client and returns them as an ObservableCollection for WPF
 * binding. Get reports progress through an optional long-task object and marks each loaded item as
 * full before calling EndEdit on it. On any exception it logs the error, hands it to the owner
 * element and returns an empty collection instead of null.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;
using System.Windows;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration
{
    public class CardFormats : ICardFormats
    {
        private readonly ILoggerAdapter<CardFormats> logger;
        private readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.ICardFormats cardFormats;

        public CardFormats(ILoggerAdapter<CardFormats> logger,
            Ultra.Interfaces.ServerClient.HardwareConfiguration.ICardFormats cardFormats)
        {
            this.logger = logger;
            this.cardFormats = cardFormats;
        }

        public async Task<ObservableCollection<CardFormat>> Get(UIElement owner, Ultra.Interfaces.ILongTask? LongTask = null)
        {
            ObservableCollection<CardFormat>? result = null;

            // An owner that implements ILongTask replaces whatever LongTask argument was passed.
            if (owner is Ultra.Interfaces.ILongTask)
                LongTask = (Ultra.Interfaces.ILongTask)owner;

            LongTask?.LongTask?.Start(LongTaskType.LoadCardFormats);

            try
            {
                // ConfigureAwait(false) lets the rest of the method run off the UI thread. A null
                // value makes the foreach below throw, and the catch handles that.
                IEnumerable<CardFormat>? value = await cardFormats.Get().ConfigureAwait(false);

                foreach (BaseClass baseClass in value)
                {
                    baseClass.IsFullObject = true;
                    baseClass.EndEdit();
                }

                result = new ObservableCollection<CardFormat>(value);
                LongTask?.LongTask?.Finish(LongTaskType.LoadCardFormats);
            }
            catch(Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                LongTask?.LongTask?.Finish(LongTaskType.LoadCardFormats);
                owner.RequestErrorParce(ex);
            }

            return result ?? new();
        }

        private enum LongTaskType
        {
            LoadCardFormats
        }
    }
}
