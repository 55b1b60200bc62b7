/*
 * Reports whether the OS is Windows NT at version 6.2 or later, the version number Windows 8
 * carries.
 */
using System;

namespace GalleLin.Ultra.Extentions
{
    public static class OperatingSystemExtension
    {
        private static readonly Version Windows8Version = new(6, 2);
        public static bool IsWin8OrHigher(this OperatingSystem that)
        {
            if (that.Platform != PlatformID.Win32NT)
            {
                return false;
            }
            return that.Version.CompareTo(Windows8Version) >= 0;
        }
    }
}
