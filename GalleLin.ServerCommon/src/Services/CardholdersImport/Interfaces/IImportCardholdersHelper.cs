/*
 * Declares what a cardholder import helper offers: two Initialize overloads that share company ID,
 * database name, field map, employee-ID uniqueness flag, logger, working directory and event
 * callback; Import and Delete over an import table and a local table; summary logging; collection
 * of full cardholder data; and read-only HasChanges and ImportResult, plus settable image and
 * signature source paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    public interface IImportCardholdersHelper
    {
        /// <summary>
        /// Import data to access control cardholders data 
        /// </summary>
        /// <param name="DontReplaceAccessLevel">This flag used to indicate that the import process should't 
        /// reset access-levels which are not created from the import process</param>
        Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, bool importNewDropDownEntries, string workingDirPath, string imagesPath, string signPath, bool DontReplaceAccessLevel, Action<HardwareEventMessage> sendEvent, string AssignToTenant);
        /// <summary>
        /// Narrower overload that leaves out the drop-down entry flag, the image and signature
        /// paths, the access-level flag and the tenant to assign.
        /// </summary>
        Task Initialize(int CompanyID, string DatabaseName, List<CardholderFieldMap> fieldsMap, bool IsEmployeeIDIsUnique, IImportLogger importLogger, string workingDirPath, Action<HardwareEventMessage> sendEvent);
        Task Import(DataTable importTable, DataTable localTable, ImportRules importRules, bool AutoDetectTenantID);
        Task Delete(DataTable importTable, DataTable localTable);
        Task LogSummary();
        Task LogSummaryDeleted();
        Task<DataTable> CollectCardholdersFullData(int? operatorID, int[]? IDs = null);
        bool HasChanges { get; }
        CardholderImportCardholder ImportResult { get; }
        string ImagesSourcePath { get; set; }
        string SignsSourcePath { get; set; }
    }
}
