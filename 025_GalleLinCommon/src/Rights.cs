namespace GalleLin.Common
{
    /// <summary>
    /// The values run from 1 to 5 and are not single bits; AddUpdate = 3 is not ReadOnly combined
    /// with another flag. They form a plain list, and 0 is not a named level.
    /// </summary>
    public enum Rights
    {
        NoAccess = 0x01,
        ReadOnly = 0x02,
        AddUpdate = 0x03,
        Delete = 0x04,
        FullAccess = 0x05
    }
}
