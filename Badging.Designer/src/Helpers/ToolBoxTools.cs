/*
 * Tools the form offers: Pointer selects, the others create elements.
 */
namespace Badging.Designer.Helpers
{
    public enum ToolBoxTools
    {
        Pointer,
        Rectangle,
        Ellipse,
        Text,
        Image,
        Barcode,
    }
}
