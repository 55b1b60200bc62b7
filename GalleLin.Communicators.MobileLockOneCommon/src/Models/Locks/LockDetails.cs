namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    /// <summary>
    /// Full settings of a single lock, including switches stored as 0 or 1 integers.
    /// </summary>
    public class LockDetails : ErrorModel
    {
        public int lockId { get; set; }                 //Lock ID
        public string? lockName { get; set; }                     //Lock name
        public string? lockAlias { get; set; }                      //Lock alias
        public string? lockMac { get; set; }                    //Lock MAC address, format XX:XX:XX:XX:XX:XX
        public string? noKeyPwd { get; set; }                     //Default passcode
        public int electricQuantity { get; set; }       //Current power. If it is a five-number stock lock, it represents the percentage. If it is a six-number padlock, it represents the number of five batteries.
        public string? featureValue { get; set; }              //Lock characteristic value, used to determine the feature supported by the lock
        /// <summary>
        /// Raw offset value as sent by the service; no conversion to a TimeSpan is applied here.
        /// </summary>
        public long timezoneRawOffset { get; set; }             //Lock time zone offset
        public string? modelNum { get; set; }                     //Lock model
        public string? hardwareRevision { get; set; }             //Hardware version
        public string? firmwareRevision { get; set; }             //Firmware version
        /// <summary>
        /// Value is kept as sent; its unit is not converted in this model.
        /// </summary>
        public int autoLockTime { get; set; }           //Automatic locking time
        public int lockSound { get; set; }              //Lock sound, 0-mute mode, 1-sound mode
        public int privacyLock { get; set; }            //Deadbolt, only the padlock has this field. 0-closed, 1-on
        public int tamperAlert { get; set; }            //Tamper alert, 0-off, 1-on
        public int resetButton { get; set; }            //Reset button, 0-closed, 1-on
        public int openDirection { get; set; }          //Open direction, 0-left open, 1-right open
        public int passageMode { get; set; }            //Pass mode, 0-no pass period, 1-have passage mode period
        public int passageModeAutoUnlock { get; set; }  //Pass the status of the mode sensing unlock, 0-off, 1-on
        /// <summary>
        /// Raw timestamp; unlike Lock there is no converted DateTimeOffset property here.
        /// </summary>
        public long date { get; set; }                  //Initialization lock timestamp
    }
}
