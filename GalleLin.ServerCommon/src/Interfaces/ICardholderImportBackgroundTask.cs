/*
 * Contract for starting a cardholder import from a file in the background, driven by import rules
 * and a list of mappings from file columns to cardholder fields. The optional parameters default
 * to no logger, no event callback, an empty tenant and no tenant auto-detection, so callers may
 * pass only the core arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;
using IServerImportLogger = GalleLin.ServerCommon.Services.CardholdersImport.Interfaces.IImportLogger;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICardholderImportBackgroundTask
    {        
        
        Task CardholderImportStart(int companyID,
            int? operatorID,
            ExportFileFormat exportFormat,
            ImportRules importRules,
            bool headerIncluded,
            string filePath,
            List<CardholderFieldMap> fields,
            bool importNewDropDownEntries,
            bool DontReplaceAccessLevel,
            IServerImportLogger logger = null,
            System.Action<HardwareEventMessage> sendEvent = null,
            string AssignToTenant = "",
            bool AutoDetectTenantID = false);
    }
}
