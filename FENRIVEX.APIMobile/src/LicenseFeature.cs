using System;

namespace FENRIVEX.APIMobile
{
    /// <summary>
    /// Flags on ulong allows up to 64 features to be combined, e.g. FENRIVEX | BLE equals 3.
    /// </summary>
    [Flags]
    public enum LicenseFeature : ulong
    {
        None = 0,
        FENRIVEX = 1,
        BLE = 2
    }
}
