namespace GalleLin.Common
{
    /// <summary>
    /// How operators pass the two-factor authentication required for all operators.
    /// </summary>
    public enum TFARequiredType
    {
        TOTP,
        Email
    }
}
