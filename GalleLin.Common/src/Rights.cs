/*
 * Access-right levels with distinct consecutive values, from NoAccess at 1 to notVisible at 35,
 * with the first five written in hex.
 */
namespace GalleLin.Common
{
    public enum Rights
    {
        /// <summary>
        /// These values are plain numbers, not bit flags: NoAccess | ReadOnly gives 3, which is
        /// AddUpdate. No member is 0, so the default value names none of them.
        /// </summary>
        NoAccess = 0x01,
        ReadOnly = 0x02,
        AddUpdate = 0x03,
        Delete = 0x04,
        FullAccess = 0x05,
        Absent = 6,
        Admin = 7,
        All = 8,
        AllRights = 9,
        Browse = 10,
        D = 11,
        Denied = 12,
        Deny = 13,
        Edit = 14,
        Full = 15,
        FullControl = 16,
        Manage = 17,
        NoRight = 18,
        NoRights = 19,
        None = 20,
        OnlyWrite = 21,
        Operator = 22,
        Read = 23,
        ReadWrite = 24,
        Readwrite = 25,
        UiElementUnAvailable = 26,
        Update = 27,
        View = 28,
        ViewControls = 29,
        ViewOnly = 30,
        W = 31,
        WD = 32,
        Write = 33,
        WriteRead = 34,
        notVisible = 35,
    }
}
