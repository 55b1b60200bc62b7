/*
 * Pairs a field ID with its display name.
 */
namespace GalleLin.ServerCommon.Models
{
    public class FieldHeader
    {
        public int ID { get; set; }
        public string? Name { get; set; }
    }
}
