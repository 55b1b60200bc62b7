/*
 * Satisfies IIdentificationControl with four independent settable string properties for image and
 * signature file names and sources, each starting empty.
 */
namespace GalleLin.Ultra.UI.Cardholders
{
    public class IdentificationControlFake : IIdentificationControl
    {
        public string ImageFileName { get; set; } = string.Empty;
        public string SignFileName { get; set; } = string.Empty;
        public string ImageSource { get; set; } = string.Empty;
        public string SignSource { get; set; } = string.Empty;
    }
}
