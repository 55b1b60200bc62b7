/*
 * Contract for deleting, as a background job, the cardholders listed in a file of the given
 * format. Like the import task, it takes field mappings, a nullable operator, and an optional
 * logger and event callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;
using IServerImportLogger = GalleLin.ServerCommon.Services.CardholdersImport.Interfaces.IImportLogger;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICardholdersDeleteBackgroundTask
    {        
        Task CardholdersDeleteStart(int companyID,
            int? operatorID,
            ExportFileFormat FileFormat,
            bool headerIncluded,
            string filePath,
            List<CardholderFieldMap> fields,
            IServerImportLogger logger = null,
            System.Action<HardwareEventMessage> sendEvent = null);
    }
}
