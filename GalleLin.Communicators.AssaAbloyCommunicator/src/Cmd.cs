using System;

namespace GalleLin.Communicators.AssaAbloyCommunicator {
  
  /// <summary>
  /// Logging detail level
  /// </summary>
  [Flags]
  public enum LogDetailEnum {

    /// <summary>
    /// No logging
    /// </summary>
    None = 0,

    /// <summary>
    /// Log the result of the communication
    /// </summary>
    Command = 0x0001,

    /// <summary>
    /// Log new events
    /// </summary>
    Event = 0x0002,

    /// <summary>
    /// Log exceptions that occur while communicating
    /// </summary>
    Error = 0x0004,

    /// <summary>
    /// Combine Command + Error
    /// </summary>
    Full = Command | Error,

    /// <summary>
    /// Log command, events and errors
    /// </summary>
    All = Event | Full,
  }

  /// <summary>
  /// Change state of an item being sent to a lock. None is the default value (0), so an item whose
  /// status is never set reads as unchanged.
  /// </summary>
  internal enum DownloadStatus {
    None,
    Update,
    Add,
    Remove,
  }
  /// <summary>
  /// Lock configuration item codes. The numeric values are the item identifiers, so renumbering a
  /// member changes which item is addressed. The codes are not contiguous, so never derive a code
  /// by counting from a neighbour.
  /// </summary>
  public enum Commands {
    CONFIGITEM_DST_SET                  = 35,  /*    bool   - On/Off                     */
    CONFIGITEM_DST_MODE                 = 36,  /*    uint8  - GMT Offset                 */
    /* Forward (daylight saving time)   */
    CONFIGITEM_DST_FORWARD_MONTH        = 37,  /*    uint8  - Index of Month (1-12)      */
    /// <summary>
    /// Day of month stops at 28, so the value exists in every month, including February.
    /// </summary>
    CONFIGITEM_DST_FORWARD_DOM          = 38,  /*    uint8  - Day of Month (1-28)        */
    /// <summary>
    /// Order of day picks the nth occurrence of the weekday within the month, for example 2 with a
    /// weekday of 1 means the second such day. Five occurrences do not happen in every month.
    /// </summary>
    CONFIGITEM_DST_FORWARD_OOD          = 39,  /*    uint8  - order of day (1-5)         */
    CONFIGITEM_DST_FORWARD_DOW          = 40,  /*    uint8  - Day of Week (1-7)          */
    CONFIGITEM_DST_FORWARD_HOUR         = 41,  /*    uint8  - Hour of Day (0-23)         */
    CONFIGITEM_DST_FORWARD_MINUTE       = 42,  /*    uint8  - Minute of Hour (0-59)      */
    /// <summary>
    /// Forward and back each carry their own adjust value, so the two transitions are configured
    /// independently.
    /// </summary>
    CONFIGITEM_DST_FORWARD_ADJUST       = 43,  /*    uint8  - Hours to Adjust (1-23)     */
    /* Back (Standard Time)             */
    CONFIGITEM_DST_BACK_MONTH           = 44,  /*    uint8  - Index of Month (1-12)      */
    /// <summary>
    /// The back group repeats the forward group's layout exactly, seven codes higher: 37 to 43
    /// becomes 44 to 50.
    /// </summary>
    CONFIGITEM_DST_BACK_DOM             = 45,  /*    uint8  - Day of Month (1-28)        */
    CONFIGITEM_DST_BACK_OOD             = 46,  /*    uint8  - order of day (1-5)         */
    CONFIGITEM_DST_BACK_DOW             = 47,  /*    uint8  - Day of Week (1-7)          */
    CONFIGITEM_DST_BACK_HOUR            = 48,  /*    uint8  - Hour of Day (0-23)         */
    CONFIGITEM_DST_BACK_MINUTE          = 49,  /*    uint8  - Minute of Hour (0-59)      */
    CONFIGITEM_DST_BACK_ADJUST          = 50,  /*    uint8  - Hours to Adjust (1-23)     */
    /* Feedback                         */
    CONFIGITEM_VISIBLE_FEEDBACK         = 72,  /*    u8     - Visible feedback type ID   */
    CONFIGITEM_AUDIBLE_FEEDBACK         = 73,  /*    u8     - Audible feedback type ID   */
    CONFIGITEM_VISIBLE_INDICATORS       = 74,  /*    u8     - Visible indicator type ID  */
    CONFIGITEM_AUDIBLE_INDICATORS       = 75,  /*    u8     - Audible indicator type ID  */
    CONFIGITEM_2NDPINDURATION           = 76,  /*    u8     - 2nd PIN Mode Time          */
    CONFIGITEM_LOCKOUT_ATTEMPTS         = 77,  /*    u8     - PIN Lockout attempts       */
    CONFIGITEM_LOCKOUT_DURATION         = 78,  /*    u8     - PIN Lockout Duration       */
    /// <summary>
    /// This is the first 16-bit item so far. Its value needs two bytes where its neighbours need
    /// one.
    /// </summary>
    CONFIGITEM_ICIDLE_DURATION          = 80,  /*    u16    - IC Idle Delay              */
    /* Panic Mode                       */
    CONFIGITEM_PANIC_MODE               = 83,  /*    u8     - Contact function mode (HC) */
    /* User timeout delays              */
    CONFIGITEM_DOOR_UNLOCK_DURATION     = 102, /*    u8     - User timeout delay         */
    CONFIGITEM_EXT_DOOR_UNLOCK_DURATION = 103, /*    u8     - User timeout delay (PD)    */
    CONFIGITEM_DOOR_AJAR_TIME           = 104, /*    u8     - Period after cntct closure */
    CONFIGITEM_SESSION_TIMEOUT          = 105, /*    u8     - User session timeout       */
    /*  Scheduler                       */
    CONFIGITEM_SCHEDULER_TYPE           = 114, /*    u8     - none, FwDn, WkDn, DoMDn    */
    CONFIGITEM_SCHEDULER_AWAKE          = 115, /*    u8     - Sec of standby after req   */
    CONFIGITEM_SCHEDULER_PERIOD         = 116, /*    u8     - FD mode check period       */
    CONFIGITEM_SCHEDULER_HOD            = 117, /*    u8     - Scheduler Fwd Day of Month */
    CONFIGITEM_SCHEDULER_DOW            = 118, /*    u8     - Scheduler Wk Day of Week   */
    CONFIGITEM_SCHEDULER_DOM            = 119, /*    u8     - Scheduler Mo  Day of Month */
    /// <summary>
    /// The four Hour/Min items are 16-bit, unlike the 8-bit scheduler items before them.
    /// </summary>
    CONFIGITEM_SCHEDULER_HM1            = 120, /*    u16    - Scheduler Hour/Min 1       */
    CONFIGITEM_SCHEDULER_HM2            = 121, /*    u16    - Scheduler Hour/Min 2       */
    CONFIGITEM_SCHEDULER_HM3            = 122, /*    u16    - Scheduler Hour/Min 3       */
    CONFIGITEM_SCHEDULER_HM4            = 123, /*    u16    - Scheduler Hour/Min 4       */
    /* Voltage and battery =>           */
    CONFIGITEM_INHIBIT_VOLTAGE          = 131, /*    u8     - Below inhibited V %        */
    /// <summary>
    /// Both voltage thresholds are percentages, so valid values run from 0 to 100.
    /// </summary>
    CONFIGITEM_LOW_VOLTAGE              = 132, /*    u8     - Below low volt value %     */
    /* Magnetic card                    */
    CONFIGITEM_MAGCARD_IFS              = 141, /*    u8     - Track Data IFS             */
    CONFIGITEM_MAGCARD_FIELDS           = 142, /*    u8     - Track Data Fields          */
    /// <summary>
    /// Offset and digits are given with respect to a 30-bit card code.
    /// </summary>
    CONFIGITEM_MAGCARD_OFFSET           = 143, /*    u8     - Card Code Offset (% 30bit) */
    CONFIGITEM_MAGCARD_DIGITS           = 144, /*    u8     - Card Code Digits (% 30bit) */
    /*  other items V =>                */
    CONFIGITEM_FAILOPENSECURE           = 150, /*    bool   - Configure on/off           */
    CONFIGITEM_RX_HELD_TIME             = 152, /*    bool   - Held time on/off           */
    /// <summary>
    /// Items from here on have no size or range stated.
    /// </summary>
    CONFIGITEM_PASSAGEMODEINDICATOR     = 155,
    CONFIGITEM_PROXSTRIPSENTINEL        = 157,
    CONFIGITEM_ICLASSPROXSTRIPSENTINEL  = 158,
    CONFIGITEM_USED2NDCREDENTIAL        = 160,
    CONFIGITEM_LOCKDESCRIPTION          = 162,
    CONFIGITEM_ANTITAILGATINGDELAY      = 164,
    CONFIGITEM_PROX37ADDSENTINEL        = 166,
    CONFIGITEM_RTCRECOVERYMODE          = 167,
    CONFIGITEM_AUDIBLE_ACCESS           = 168,
    CONFIGITEM_CANADIAN_ESCAPE_RETURN   = 169,
    CONFIGITEM_USEREXPIRE_HM            = 170,
    CONFIGITEM_FASTEVENTLOGFILTER       = 171,
    CONFIGITEM_DEADBOLT_PASSAGE_UNLOCK  = 172,
  }
}
