/*
 * Starts a cardholder export for one company and operator, with the chosen format, fields, cards,
 * tenants, images flag and cardholder IDs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICardholderExportBackgroundTask
    {
        Task CardholderExportStart(int companyID, int operatorID, ExportFileFormat exportFormat, List<CardholderFieldMap> fields, List<int> cards, List<int> tenants, bool incudeImages, int[] IDs);
    }
}
