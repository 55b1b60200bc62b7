/*
 * Cancellable client for cardholder templates and the searches over them. Add returns an int,
 * Update and Delete return nothing, and both search methods return Cardholder objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface ICardholderTemplates
    {
        Task<int> Add(CardholderTemplate template, CancellationToken token = default);
        Task<IEnumerable<CardholderTemplate>> GetList(CancellationToken token = default);
        Task Update(CardholderTemplate template, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
        /// <summary>
        /// MaxRowCount defaults to int.MaxValue, so leaving it out sets no smaller cap;
        /// CustomSearch has the same default.
        /// </summary>
        Task<IEnumerable<Cardholder>> Search(CardholderTemplate template, int MaxRowCount = int.MaxValue, CancellationToken token = default);
        Task<IEnumerable<Cardholder>> CustomSearch(CustomSearch template, int MaxRowCount = int.MaxValue, CancellationToken token = default);
    }
}
