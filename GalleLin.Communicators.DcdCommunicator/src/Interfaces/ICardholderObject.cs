/*
 * Contract for cardholder data on controllers: full and incremental downloads, resets and command
 * handling, plus queries for the last update time and for an object's card count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator.Interfaces
{
    internal interface ICardholderObject
    {
        RefreshTimer RefreshTimer { get; }

        /// <summary>
        /// reloadCardFormat is false when the caller omits it.
        /// </summary>
        Task FullDownload(CommandMessageEx cmndMsg, bool reloadCardFormat = false);

        Task<DateTime> GetLastUpdateTime(IEnumerable<OnlineState> onlineEnumerator);

        Task IncrementalDownload(CommandMessageEx cmndMsg);

        Task ProcessCommand(CommandMessageEx cmndMsg);

        Task Reset(CommandMessageEx cmndMsg);

        Task<DCDCardsMapCount> GetCardsCount(int objectID, ObjectType typeID);
    }
}
