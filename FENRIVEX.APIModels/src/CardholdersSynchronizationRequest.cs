/*
 * Names a company by token and lists its cards as plain integer IDs.
 */
using System.Collections.Generic;

namespace FENRIVEX.APIModels
{
    public class CardholdersSynchronizationRequest
    {
        public string CompanyToken { get; set; }

        public IEnumerable<int> Cards { get; set; }
    }
}
