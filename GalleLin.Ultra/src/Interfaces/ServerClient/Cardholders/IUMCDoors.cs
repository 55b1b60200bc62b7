/*
 * Works on a FENRIVEXDoors value and on single FENRIVEXDoor items. GetList returns the
 * FENRIVEXDoors value and Update takes it whole, while Assign and UpdateDoor each take one door.
 * CardSynchronize takes only a token.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    /// <summary>
    /// FENRIVEX doors.
    /// </summary>
    public interface IUMCDoors
    {
        Task<FENRIVEXDoors> GetList(CancellationToken token = default);
        Task Update(FENRIVEXDoors fenrivexDoors, CancellationToken token = default);
        Task Assign(FENRIVEXDoor fenrivexDoors, CancellationToken token = default);
        Task UpdateDoor(FENRIVEXDoor fenrivexDoor, CancellationToken token = default);
        Task CardSynchronize(CancellationToken token = default);
    }
}
