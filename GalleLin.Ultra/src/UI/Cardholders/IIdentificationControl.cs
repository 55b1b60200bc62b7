/*
 * Photo and signature file names and sources of a cardholder, as settable string properties.
 */
using System.Windows;

namespace GalleLin.Ultra.UI.Cardholders
{
    public interface IIdentificationControl
    {
        string ImageFileName { get; set; }
        string SignFileName { get; set; }
        string ImageSource { get; set; }
        string SignSource { get; set; }
    }

}
