/*
 * Lists cardholder drop-down entities and saves a sequence of them; unlike ICardholderFields.Save,
 * this Save returns a sequence of CardholderDropDownEntity.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface IDropDownFields
    {
        Task<IEnumerable<CardholderDropDownEntity>> GetList(CancellationToken token = default);
        Task<IEnumerable<CardholderDropDownEntity>> Save(IEnumerable<CardholderDropDownEntity> fields, CancellationToken token = default);

    }
}
