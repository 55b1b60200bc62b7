/*
 * Loads the blocked visitors through the business list into the global cache and shows them in the
 * form sorted by name. Save and Delete go through the server client. Each brackets its call with a
 * LongTask start and finish, finishes it on both paths, reports a failure through
 * HttpExceptionParcer and returns false. The cache is changed only after the server call succeeds.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Loads, saves and deletes the blocked visitors.
    /// </summary>
    public class VisitorsBlockedCache : CacheBase
    {
        /// <summary>
        /// These are the keys that pair each LongTask.Start with its Finish.
        /// </summary>
        private enum LongTaskType
        {
            SaveVisitorBlocked,
            DeleteVisitorBlocked
        }

        private readonly GalleLin.Ultra.Interfaces.ServerClient.Cardholders.IVisitorsBlocked visitorsBlocked;
        private readonly GalleLin.Ultra.Business.Interfaces.Cardholders.IVisitorsBlocked visitorsBlockedList;

        public VisitorsBlockedCache(GlobalData globalData,
            GalleLin.Ultra.Interfaces.ServerClient.Cardholders.IVisitorsBlocked visitorsBlocked,
            GalleLin.Ultra.Business.Interfaces.Cardholders.IVisitorsBlocked visitorsBlockedList) : base(globalData)
        {
            this.visitorsBlocked = visitorsBlocked;
            this.visitorsBlockedList = visitorsBlockedList;
        }

        public async Task GetItems(ITreeForm form)
        {
            await DataReceiverHelper.GetServerData<VisitorBlocked>(this, form, globalData, () => visitorsBlockedList.GetList(form.ContentHolder, form));

            // The flag is false while the source and its sort are being replaced and turns true
            // once both are set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<VisitorBlocked>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var visitor = (VisitorBlocked)data;

            form.LongTask.Start(LongTaskType.SaveVisitorBlocked);
            try
            {
                // An ID of int.MaxValue marks a visitor not yet on the server. Add returns the
                // real ID, and the visitor joins the cache only after that, or not at all if the
                // cache has no list.
                if (visitor.ID == int.MaxValue)
                {
                    visitor.ID = await visitorsBlocked.Add(visitor);
                    visitor.IsFullObject = true;
                    globalData.Cache.Get<VisitorBlocked>()?.Add(visitor);
                }
                else
                {
                    await visitorsBlocked.Update(visitor);
                    // Re-sorts after an update, because the name may have changed.
                    form.RefreshItemSorting();
                }
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveVisitorBlocked);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            // Reached only on success, so after a failed call the edit stays open. Ending the edit
            // and beginning a new one, in the IEditableObject manner, makes the saved values the
            // new starting point.
            visitor.EndEdit();
            visitor.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveVisitorBlocked);
            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteVisitorBlocked);
            try
            {
                await visitorsBlocked.Delete(data.ID);
                // The cache loses the visitor only after the server delete has succeeded; if the
                // delete throws, the cache is unchanged.
                globalData.Cache.Get<VisitorBlocked>()?.Remove((VisitorBlocked)data);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteVisitorBlocked);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.DeleteVisitorBlocked);
            return true;
        }
    }
}
