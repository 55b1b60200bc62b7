/*
 * Lists cars, and lists CardholderCar entries filtered by three nullable parameters that default
 * to null, so GetCardholderCars() with no arguments passes no filter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICars
    {
        Task<IEnumerable<Car>> GetCars(CancellationToken token = default);
        Task<IEnumerable<CardholderCar>> GetCardholderCars(int? CardholderID = null, int? CarID = null, CardholderType? cardholderType = null, CancellationToken token = default);
    }
}
