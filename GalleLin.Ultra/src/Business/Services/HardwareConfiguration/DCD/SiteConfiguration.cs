using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Data;
using Newtonsoft.Json;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Common.DCD.AutoConfig;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD
{
    using Helpers = GalleLin.Common.Helpers;
    /// <summary>
    /// The DCD site boards the server's auto-config search finds (the DCD communicator answers an
    /// AutoConfigSearch controller command with the boards' read configurations). They are kept in
    /// the cache as one collection, refilled by each new search.
    /// </summary>
    public class SiteConfiguration : ISiteConfiguration
    {
        private readonly ILoggerAdapter<SiteConfiguration> logger;
        private readonly IOperatorCommands operatorCommands;
        private readonly GlobalData globalData;

        public SiteConfiguration(ILoggerAdapter<SiteConfiguration> logger, IOperatorCommands operatorCommands, GlobalData globalData)
        {
            this.logger = logger;
            this.operatorCommands = operatorCommands;
            this.globalData = globalData;
        }

        /// <summary>
        /// searchButton true runs a new search and leaves the form's list alone (the caller reads
        /// the cache); false is the tree form's load: the last search is reused if there was one,
        /// and the form lists the boards.
        /// </summary>
        public async Task ReadItems(ITreeForm form, bool searchButton)
        {
            var list = globalData.Cache.Get<DCDSiteReadConfig>();
            if (list == null || searchButton)
            {
                form.LongTask.Start(LongTaskType.SearchBoards);
                try
                {
                    var found = await Search();
                    if (list == null)
                    {
                        list = new ObservableCollection<DCDSiteReadConfig>(found);
                        globalData.Cache.AddToCache<DCDSiteReadConfig>(form, list);
                    }
                    else
                    {
                        list.Clear();
                        foreach (var item in found)
                            list.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, Helpers.GetFullName(this));
                    form.ContentHolder.RequestErrorParce(ex);
                }
                finally
                {
                    form.LongTask.Finish(LongTaskType.SearchBoards);
                }
            }
            else
            {
                globalData.Cache.AddToCache<DCDSiteReadConfig>(form);
            }

            if (searchButton)
                return;

            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = list ?? new ObservableCollection<DCDSiteReadConfig>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Sends the search and polls its result for 30 seconds. The result is the boards' JSON, or
        /// the error text the communicator stored.
        /// </summary>
        private async Task<List<DCDSiteReadConfig>> Search()
        {
            var message = new CommandMessage
            {
                CommandID = HardwareCommands.AutoConfigSearch,
                HardwareType = HardwareType.DCD,
                ObjectType = ObjectType.Controller
            };
            await operatorCommands.SendOperatorCommand(message);

            var waitUntil = DateTime.Now.AddSeconds(30);
            do
            {
                var res = await operatorCommands.GetResult(message);
                if (res.Found)
                {
                    var result = new List<DCDSiteReadConfig>();
                    if (string.IsNullOrEmpty(res.Result))
                        return result;
                    if (!res.Result.TrimStart().StartsWith("["))
                        throw new ExecutionException(res.Result, true);
                    foreach (var config in JsonConvert.DeserializeObject<List<SiteReadConfig>>(res.Result))
                        result.Add(new DCDSiteReadConfig(config));
                    return result;
                }
                await Task.Delay(1000);
            } while (DateTime.Now < waitUntil);

            throw new ExecutionException("Command execution result is not received", true);
        }

        private enum LongTaskType
        {
            SearchBoards
        }
    }
}
