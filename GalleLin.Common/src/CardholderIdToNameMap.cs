using GalleLin.Common.Interfaces;

namespace GalleLin.Common
{
    /// <summary>
    /// The cardholder fields by ID (CardholderField), named as the enum names them; Undefined is
    /// left out.
    /// </summary>
    public class CardholderIdToNameMap : ICardholderIdToNameMap
    {
        public Dictionary<int, string> FieldIDtoName { get; } = Enum.GetValues<CardholderField>()
            .Where(field => field != CardholderField.Undefined)
            .GroupBy(field => (int)field)
            .ToDictionary(group => group.Key, group => group.First().ToString());
    }
}
