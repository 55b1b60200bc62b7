/*
 * Gives the operator-command tree form a one-item list and sends the selected command's data
 * through the form's content holder. GetItemsSource does no server work: it binds a new collection
 * holding one placeholder entry and returns an already completed task.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Business.Interfaces.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Common;

namespace GalleLin.Ultra.UI.OperatorCommands
{  
    public class OperatorCommandCache : CacheBase
    {
        public OperatorCommandCache(GlobalData globalData) : base(globalData)
        {

        }

        internal Task GetItemsSource(ITreeForm form)
        {
            var operatorCommand = new ViewModels.Common.OperatorCommand()
            {
                Name = "Operator command"
            };


            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = new ObservableCollection<ViewModels.Common.OperatorCommand>() { operatorCommand};
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.RefreshItemSorting();

            form.ItemsSortedSourceSorceCompletelySet = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies CommandID, HardwareType, ObjectID and ObjectType from the item, read as a
        /// HotCommand, into a CommandMessage; the result is true whenever the send completes, and
        /// any exception from the send reaches the caller.
        /// </summary>
        internal async Task<bool> SendCommand(ITreeForm form, IBaseClass data)
        {
            HotCommand command = (HotCommand)data;
            await form.ContentHolder.SendCommandAsync(new GalleLin.Common.CommandMessage { CommandID = command.CommandID, HardwareType = command.HardwareType, ObjectID = command.ObjectID, ObjectType = command.ObjectType });

            return true;
        }
    }
}
