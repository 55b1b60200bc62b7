/*
 * Keeps a client-side list of threat level alarm cards, filled once from the alarmCards service
 * and bound to a tree form. PreLoadCache loads only while the list is empty, GetList binds the
 * current list to the form, and Save sends one edited card back. Both service calls show the
 * form's long-task indicator and pass exceptions to the form's content holder.
 */
using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    using ThreatLevelAlarmCardsModel = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards;

    internal class ThreatLevelAlarmCardsCache : CacheBase
    {
        /// <summary>
        /// PreLoadCache and Save dereference this with !, so it must be non-null before either of
        /// them is called.
        /// </summary>
        private readonly IThreatLevelAlarmCards? alarmCards;

        public ObservableCollection<ThreatLevelAlarmCardsModel> ThreatLevelAlarmCards { get; private set; }

        public ThreatLevelAlarmCardsCache(GlobalData globalData,
                                      IThreatLevelAlarmCards? alarmCards) : base(globalData)
        {
            // Starts empty, which is what makes the first PreLoadCache call fetch from the
            // service.
            ThreatLevelAlarmCards = [];
            this.alarmCards = alarmCards;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            if (ThreatLevelAlarmCards.Count == 0)
            {
                form.LongTask.Start(LongTaskType.LoadThreatLevelAlarmCards);

                try
                {
                    IEnumerable<ThreatLevelAlarmCardsModel> temp = await alarmCards!.GetList();
                    foreach (ThreatLevelAlarmCardsModel obj in temp)
                    {
                        // EndEdit then BeginEdit closes any open edit session on each fetched card
                        // and opens a new one before the card reaches the form.
                        obj.EndEdit();
                        obj.BeginEdit();
                    }

                    // This assigns a new collection instance rather than filling the old one, so
                    // GetList must run after loading for the form to see the cards.
                    ThreatLevelAlarmCards = new ObservableCollection<ThreatLevelAlarmCardsModel>(temp);
                }
                catch (Exception e)
                {
                    // On failure the list stays empty, so the next PreLoadCache call tries the
                    // load again.
                    form.LongTask.Finish(LongTaskType.LoadThreatLevelAlarmCards);
                    form.ContentHolder.RequestErrorParce(e);
                    return;
                }

                form.LongTask.Finish(LongTaskType.LoadThreatLevelAlarmCards);
            }
        }

        internal Task GetList(ITreeForm form)
        {
            // The flag is cleared while Source is swapped and set again afterwards, which brackets
            // the rebind for the form.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = ThreatLevelAlarmCards;
            form.QuickFilterTextBoxControl.Visibility = System.Windows.Visibility.Hidden;
            form.ItemsSortedSourceSorceCompletelySet = true;
            return Task.CompletedTask;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            ThreatLevelAlarmCardsModel op = (ThreatLevelAlarmCardsModel)data;
            form.LongTask.Start(LongTaskType.UpdateThreatLevelAlarmCards);

            try
            {
                await alarmCards!.Update(op);
            }
            catch (Exception e)
            {
                form.LongTask.Finish(LongTaskType.UpdateThreatLevelAlarmCards);
                form.ContentHolder.RequestErrorParce(e);
                return false;
            }

            // Reached only after a successful update. A failed update returns false earlier and
            // leaves the card's edit session open.
            op.EndEdit();
            op.BeginEdit();

            form.LongTask.Finish(LongTaskType.UpdateThreatLevelAlarmCards);

            return true;
        }

        private enum LongTaskType { LoadThreatLevelAlarmCards, UpdateThreatLevelAlarmCards }
    }
}
