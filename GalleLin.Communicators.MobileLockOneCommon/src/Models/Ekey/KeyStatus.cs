namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    /// <summary>
    /// Unknown is 0, the default when no status was read. The other values are the service's status
    /// codes.
    /// </summary>
    public enum KeyStatus
    {
        Unknown = 0,
        Normal = 110401,
        Pending = 110402,
        Freezed = 110405,
        Deleted = 110408,
        Reseted = 110410,
        KeyAuthori = 110411 // no file gives the service's code for an authorised eKey; stubs/MobileLockOneCloud answers with this one
    }
}
