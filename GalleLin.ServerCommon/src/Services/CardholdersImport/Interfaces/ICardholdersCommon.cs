/*
 * Shared import data: a field ID to screen map, optional tenant loading on initialize, and a check
 * for whether a field is a card field.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    public interface ICardholdersCommon : ICardholderIdToNameMap
    {
        Dictionary<int, byte> FieldIDtoScreen { get; }
        Task Initialize(string DatabaseName, bool InitTenants);
        bool IsCardField(int fieldID);
    }
}
