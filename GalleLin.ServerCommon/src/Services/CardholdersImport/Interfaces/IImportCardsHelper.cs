using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    /// <summary>
    /// Contract for handling the card fields of each cardholder row, with running counts of what
    /// happened to cards.
    /// </summary>
    public interface IImportCardsHelper
    {
        int CardsAdded { get; }
        int CardsUpdated { get; }
        int CardsDeleted { get; }
        int CardsSkipped { get; }

        /// <summary>
        /// Obtain local cards and find all "card" fields
        /// </summary>
        /// <param name="DontReplaceAccessLevel">This flag used to indicate that the import process should't 
        /// reset access-levels which are not created from the import process</param>
        Task Initialize(string DatabaseName, IImportLogger importLogger,
            Func<int, bool> IsCardField,
            List<CardholderFieldMap> FieldsMap,
            Func<DataRow, string> DisplayNameParent,
            Dictionary<int, string> FieldIDtoName, 
            bool DontReplaceAccessLevel);

        /// <summary>
        /// Loads the local cards, so this has to run before ProcessCards.
        /// </summary>
        Task ObtainCards(DataTable table);
        /// <summary>
        /// Matches the cards of one import row against the local row for the given cardholder and
        /// adds, updates, deletes or skips them.
        /// </summary>
        Task ProcessCards(DataRow importRow, DataRow localRow, ImportRules importRules, int cardholderId, bool AutoDetectTenantID);
    }
}
