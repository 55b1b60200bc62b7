/*
 * Caches a database's cardholder drop-down entries and rewrites import row cells between entry
 * names and IDs. Initialize must run first: it opens the database, loads the entries into the
 * shared maps and sets the logger. ProcessDropDownEntities then replaces names in mapped drop-down
 * columns with their IDs and can create unknown entries. TrySetValueById maps an ID back to its
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;
using GalleLin.Common;
using Microsoft.Extensions.Logging;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class DropDownEntitiesHelper : IDropDownEntitiesHelper
    {
        private readonly IMillenniumNet millenniumNet;
        /// <summary>
        /// Keyed by field and entry name, compared through DropDownDictionaryComparer, so "sales"
        /// finds an entry stored as "Sales".
        /// </summary>
        public Dictionary<Tuple<Common.CardholderField, string>, int> DropDownEntitiesNameToID { get; private set; }
        public Dictionary<int, string> DropDownEntitiesIDToName { get; private set; }
        public HashSet<int> DropDownEntitiesFieldIDs { get; private set; }
        public int DropDownEntryAdded { get; private set; }
        private IImportLogger logger;

        public DropDownEntitiesHelper(IMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
            DropDownEntitiesNameToID = new Dictionary<Tuple<Common.CardholderField, string>, int>(new DropDownDictionaryComparer());
            DropDownEntitiesIDToName = new Dictionary<int, string>();
            DropDownEntitiesFieldIDs = new HashSet<int>();
            DropDownEntryAdded = 0;
        }

        /// <summary>
        /// Every entity's FieldID is recorded, even when its name is empty, so such a field still
        /// counts as a drop-down field. Later entities with the same field and case-insensitive
        /// name overwrite earlier IDs.
        /// </summary>
        public async Task Initialize(string DatabaseName, IImportLogger logger)
        {
            this.logger = logger;
            millenniumNet.ChangeDatabase(DatabaseName);
            await millenniumNet.OpenAsync();

            foreach (CardholderDropDownEntity item in await millenniumNet.CardholderDropDownEntities_GetListAsync())
            {
                if (!DropDownEntitiesFieldIDs.Contains((int)item.FieldID))
                {
                    DropDownEntitiesFieldIDs.Add((int)item.FieldID);
                }

                if (!string.IsNullOrEmpty(item.Name))
                {
                    CardholderField _cfField = item.FieldID.ToEnum<CardholderField>();
                    DropDownEntitiesNameToID[new Tuple<CardholderField, string>(_cfField, item.Name)] = item.ID;
                    DropDownEntitiesIDToName[item.ID] = item.Name;
                }
            }
        }

        /// <summary>
        /// Only columns whose system column is a drop-down field are handled. Null and DBNull cells
        /// are skipped.
        /// </summary>
        public async Task ProcessDropDownEntities(DataRow row, List<CardholderFieldMap> fieldsMap, bool doesNeedPreImport)
        {
            IEnumerable<CardholderFieldMap> ddFields = fieldsMap.Where(x => DropDownEntitiesFieldIDs.Contains(x.SystemColumnID));

            foreach (CardholderFieldMap item in ddFields)
            {
                if ((row[item.UserColumnID] == null) || Convert.IsDBNull(row[item.UserColumnID]))
                {
                    continue;
                }

                // A cell that is not a string becomes null here and is left unchanged.
                string dropDownEntryName = row[item.UserColumnID] as string;

                if (!string.IsNullOrEmpty(dropDownEntryName))
                {
                    // "NULL" in any case resets the cell to -1.
                    if (string.Compare(dropDownEntryName, "NULL", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        _ResetDropDownValue(row, item.UserColumnID);
                        continue;
                    }

                    CardholderField _cfField = item.SystemColumnID.ToEnum<CardholderField>();
                    // Known name: if the cached ID is 7, the cell becomes 7.
                    if (DropDownEntitiesNameToID.ContainsKey(new Tuple<CardholderField, string>(_cfField, dropDownEntryName)))
                    {
                        _ReplaceDropDownEntryNameToId(row, item.UserColumnID, _cfField, dropDownEntryName);
                        continue;
                    }

                    // Unknown names are added to the database and cached, so later rows reuse the
                    // new ID without another insert.
                    if (doesNeedPreImport)
                    {
                        CardholderDropDownEntity _res = await millenniumNet.CardholderDropDownEntities_AddAsync(new CardholderDropDownEntity { FieldID = (CardholderField)item.SystemColumnID, Name = dropDownEntryName });
                        DropDownEntitiesNameToID[new Tuple<CardholderField, string>(_cfField, dropDownEntryName)] = _res.ID;
                        _ReplaceDropDownEntryNameToId(row, item.UserColumnID, _cfField, dropDownEntryName);
                        await logger.Write("Unknown drop down entry '{0}' has been imported", dropDownEntryName);
                        ++DropDownEntryAdded;
                        continue;
                    }
                    else
                    {
                        // With pre-import disabled, the cell is cleared and a warning is logged.
                        row[item.UserColumnID] = DBNull.Value;
                        row.AcceptChanges();
                        await logger.Write("Missing drop down entry '{0}' from column '{1}' has been ignored because Import unknown items is disabled", LogLevel.Warning, dropDownEntryName, item.UserColumnName);
                    }
                }
            }
        }

        /// <summary>
        /// AcceptChanges after each write leaves the row marked unchanged.
        /// </summary>
        private void _ResetDropDownValue(DataRow row, int userColumnID)
        {
            row[userColumnID] = (int)-1;
            row.AcceptChanges();
        }

        private void _ReplaceDropDownEntryNameToId(DataRow row, int userColumnID, CardholderField cfFiled, string dropDownEntryName)
        {
            row[userColumnID] = DropDownEntitiesNameToID[new Tuple<CardholderField, string>(cfFiled, dropDownEntryName)];
            row.AcceptChanges();
        }

        /// <summary>
        /// Writes the name for an int ID into row[columnName] and returns true. It returns false,
        /// leaving the row unchanged, for a field that is not a drop-down field, a value that is
        /// not an int, or an unknown ID.
        /// </summary>
        public bool TrySetValueById(DataRow row, string columnName, CardholderFieldMap item, object value)
        {
            if (DropDownEntitiesFieldIDs.Contains(item.SystemColumnID))
            {
                if (value is int && DropDownEntitiesIDToName.ContainsKey((int)value))
                {
                    row[columnName] = DropDownEntitiesIDToName[(int)value];
                    return true;
                }
            }

            return false;
        }
    }
}
