using GalleLin.Common;

namespace GalleLin.ClientCommon
{
    /// <summary>
    /// Customer options the client reads as text labels, numbered as the CustomerOption they are
    /// stored under (the server reads the report logo from CustomerOption.ReportLogoImage).
    /// </summary>
    public enum CustomerOptionLabel : long
    {
        ReportLogoText = (long)CustomerOption.ReportLogoImage,
    }
}
