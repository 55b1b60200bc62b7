/*
 * Loads the card expiration event settings from the server once, keeps them for the settings
 * screen, and saves them back. Load and save each wrap the server request in a LongTask
 * Start/Finish pair and report failures through the form's content holder. After a successful load
 * or save, the code ends the edit and starts a new one, so later changes begin from the values the
 * server holds.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public class EventsForCardsExpirationCache(GlobalData globalData, IEventsForCardsExpiration eventsForCards)
        : CacheBase(globalData)
    {
        public EventsForCardsExpirationSettings EventsForCardsExpiration { get; private set; }

        public async Task PreLoadCache(ITreeForm form)
        {
            // Later calls reuse the loaded settings; if Get throws, the property stays null and
            // the next call tries again.
            if (EventsForCardsExpiration == null)
            {
                form.LongTask.Start(LongTaskType.GetEvents);

                try
                {
                    EventsForCardsExpiration = await eventsForCards.Get();
                    EventsForCardsExpiration.EndEdit();
                    EventsForCardsExpiration.BeginEdit();
                }
                catch (Exception ex)
                {
                    // The task is finished before the error is shown, so the busy state does not
                    // stay on after a failure.
                    form.LongTask.Finish(LongTaskType.GetEvents);
                    ContentControl errorHolder = form.ContentHolder;
                    errorHolder.RequestErrorParce(ex);
                    return;
                }

                form.LongTask.Finish(LongTaskType.GetEvents);
            }
        }

        /// <summary>
        /// Returns false when the server call fails, and in that case no EndEdit or BeginEdit is
        /// run.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateEvents);

            try
            {
                await eventsForCards.Save(EventsForCardsExpiration);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdateEvents);
                ContentControl errorHolder = form.ContentHolder;
                errorHolder.RequestErrorParce(ex);
                return false;
            }

            // Ending and restarting the edit makes the saved values the starting point for further
            // changes.
            EventsForCardsExpiration.EndEdit();
            EventsForCardsExpiration.BeginEdit();
            form.LongTask.Finish(LongTaskType.UpdateEvents);


            return true;
        }

        /// <summary>
        /// Keys that pair each LongTask.Start with its matching Finish.
        /// </summary>
        private enum LongTaskType
        {
            GetEvents,
            UpdateEvents
        }
    }
}
