using System;
using System.Runtime.InteropServices;
using System.Numerics;

namespace GalleLin.Communicators.DcdCommunicator
{
    #region [Enums]
    /// <summary>
    /// Stage of a driver operation. It has the same name as the event-code enum in the Driver
    /// namespace, so qualify it where both are in scope.
    /// </summary>
    internal enum EventType
    {
        Starting,
        Completed,
        Failed
    }
    #endregion
}

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    #region [structs]
    /// <summary>
    /// Structure holding information about a user
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct SENDUSERCODE
    {
        /// <summary>
        /// Fields are packed with no padding. BigInteger is a managed type, so this struct cannot
        /// be marshalled as a fixed binary layout.
        /// </summary>
        public READERSETUP.Signifier bSignifier;  //!< Identify the kind of data are in FullCardNumber field
        public BigInteger FullCardNumber;         //!< User's Full Card Number
        public byte bTimezone;                    //!< Timezone assigned to the user
        public UInt16 wUserPIN;                    //!< User's PIN. Range 0 to 20000
        public BigInteger CardNumber;
        public BigInteger Facility;
    }
    #endregion
}
