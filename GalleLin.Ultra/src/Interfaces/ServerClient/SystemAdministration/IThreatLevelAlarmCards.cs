/*
 * Asynchronous contract to list cardholders, optionally narrowed by a CardholderFistLetter value,
 * and to read and update threat level alarm cards.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IThreatLevelAlarmCards
    {
        Task<IEnumerable<CardholderBase>> CardsGetList(CardholderFistLetter firstLetter, CancellationToken token = default);

        /// <summary>
        /// Because the token is optional here, CardsGetList() with no arguments binds to this
        /// overload, while passing a CardholderFistLetter selects the other one.
        /// </summary>
        Task<IEnumerable<CardholderBase>> CardsGetList(CancellationToken token = default);

        Task<IEnumerable<ThreatLevelAlarmCards>> GetList(CancellationToken token = default);

        Task Update(ThreatLevelAlarmCards alarmCards, CancellationToken token = default);
    }


}
