/*
 * Exposes one getter-only dictionary mapping integer field IDs to names.
 */
using System.Collections.Generic;

namespace GalleLin.Common.Interfaces
{
    public interface ICardholderIdToNameMap
    {
        Dictionary<int, string> FieldIDtoName { get; }
    }
}
