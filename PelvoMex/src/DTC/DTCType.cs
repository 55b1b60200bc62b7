/*
 * Defines a byte-sized set of diagnostic fault codes, where the high nibble of each value picks a
 * category and the low nibble picks the fault within it. Each category's first member sets its
 * base (0x00, 0x10, 0x20 and so on up to 0xB0), and the members after it take the next values in
 * order. Each member carries Category and Description attributes from System.ComponentModel, which
 * reflection-based code can read to show a readable label. Since "Generic failure" and other
 * descriptions repeat across groups, only the category and description together tell members
 * apart.
 */
using System.ComponentModel;

namespace PelvoMex.DTC
{
    /// <summary>
    /// Diagnostic trouble code types, grouped by category.
    /// </summary>
    public enum DTCType : byte
    {
        /// Generic
        /// <remarks>
        /// Hex range: 0x00 to 0x0F
        /// </remarks>
        [Category("Generic"), Description("Generic failure")]
        GEN_FAILURE = 0x00,
        /// <summary>
        /// Values after GEN_FAILURE count up from 0x00, so VAL_BELOW_MIN is 0x01 and TIME_OUT ends
        /// the group at 0x09. Inserting a member partway through a group shifts the value of every
        /// later member in that group.
        /// </summary>
        [Category("Generic"), Description("Value below min")]
        VAL_BELOW_MIN,
        [Category("Generic"), Description("Value above max")]
        VAL_ABOVE_MAX,
        [Category("Generic"), Description("Time of operation too long")]
        OP_TIME_TOO_LONG,
        [Category("Generic"), Description("Time of operation too short")]
        OP_TIME_TOO_SHORT,
        [Category("Generic"), Description("Unexpected operation")]
        OP_UNEXPECTED,
        [Category("Generic"), Description("Too many operation retries")]
        OP_MAX_RETRIES,
        [Category("Generic"), Description("Operation aborted")]
        OP_ABORTED,
        [Category("Generic"), Description("No operation done")]
        OP_NONE,
        [Category("Generic"), Description("Time out")]
        TIME_OUT,

        /// Electrical
        /// <remarks>
        /// Hex range: 0x10 to 0x1F
        /// </remarks>
        [Category("Electrical"), Description("Generic failure")]
        GEN_FAILURE_ELECTRICAL = 0x10,
        /// <summary>
        /// Counting from the explicit 0x10, the thirteen Electrical members run from 0x10 to 0x1C,
        /// with FAN_FAIL last at 0x1C. That leaves room for three more before reaching the User
        /// base.
        /// </summary>
        [Category("Electrical"), Description("Circuit voltage below min")]
        VOLTAGE_BELOW_MIN,
        [Category("Electrical"), Description("Circuit voltage above max")]
        VOLTAGE_ABOVE_MAX,
        [Category("Electrical"), Description("Circuit current below min")]
        CURRENT_BELOW_MIN,
        [Category("Electrical"), Description("Circuit current above max")]
        CURRENT_ABOVE_MAX,
        [Category("Electrical"), Description("Circuit short to ground")]
        SHORT_TO_GND,
        [Category("Electrical"), Description("Circuit short to supply")]
        SHORT_TO_SUPPLY,
        [Category("Electrical"), Description("Circuit resistance below min")]
        RES_BELOW_MIN,
        [Category("Electrical"), Description("Circuit resistance above max")]
        RES_ABOVE_MAX,
        [Category("Electrical"), Description("Circuit open")]
        OPEN_CIRCUIT,
        [Category("Electrical"), Description("Circuit voltage near min")]
        VOLTAGE_NEAR_MIN,
        [Category("Electrical"), Description("Internal fuse failure")]
        FUSE_FAIL,
        /// <summary>
        /// A seventeenth Electrical member would get 0x20 and silently share that value with
        /// GEN_FAILURE_USER, because C# accepts duplicate enum values. That would break any lookup
        /// from byte back to member.
        /// </summary>
        [Category("Electrical"), Description("Internal fan failure")]
        FAN_FAIL,

        // User
        /// <remarks>
        /// Hex range: 0x20 to 0x2F
        /// </remarks>
        [Category("User"), Description("Generic failure")]
        GEN_FAILURE_USER = 0x20,
        /// <summary>
        /// User codes run from 0x20 to 0x25, so VAL_ABOVE_MAX_USER is 0x25. The _USER suffixes keep
        /// member names unique while reusing the Generic descriptions.
        /// </summary>
        [Category("User"), Description("Unexpected operation")]
        OP_UNEXPECTED_USER,
        [Category("User"), Description("Operation retries")]
        OP_MAX_RETRIES_USER,
        [Category("User"), Description("Operation aborted")]
        OP_ABORT,
        [Category("User"), Description("Value below min")]
        VAL_BELOW_MIN_USER,
        [Category("User"), Description("Value above max")]
        VAL_ABOVE_MAX_USER,

        // Credential
        /// <remarks>
        /// Hex range: 0x30 to 0x3F
        /// </remarks>
        [Category("Credential"), Description("Generic failure")]
        GEN_FAILURE_CREDENTIAL = 0x30,
        /// <summary>
        /// READ_FAIL_CREDENTIAL is 0x31, leaving 0x32 to 0x3F free in this group.
        /// </summary>
        [Category("Credential"), Description("Failed to read")]
        READ_FAIL_CREDENTIAL,

        // Memory
        /// <remarks>
        /// Hex range: 0x40 to 0x4F
        /// </remarks>
        [Category("Memory"), Description("Generic failure")]
        GEN_FAILURE_MEMORY = 0x40,
        /// <summary>
        /// Memory codes follow on from 0x40: READ_FAIL_MEMORY is 0x41, WRITE_FAIL 0x42, MEMORY_FULL
        /// 0x43 and CHECKSUM_FAIL 0x44.
        /// </summary>
        [Category("Memory"), Description("Failed to read")]
        READ_FAIL_MEMORY,
        [Category("Memory"), Description("Failed to write")]
        WRITE_FAIL,
        [Category("Memory"), Description("Memory full")]
        MEMORY_FULL,
        [Category("Memory"), Description("Memory checksum failure")]
        CHECKSUM_FAIL,

        // Software
        /// <remarks>
        /// Hex range: 0x50 to 0x5F
        /// </remarks>
        [Category("Software"), Description("Generic failure")]
        GEN_FAILURE_SOFTWARE = 0x50,
        /// <summary>
        /// Software codes run from 0x50 to 0x54, with RESET at 0x54.
        /// </summary>
        [Category("Software"), Description("Parametric error")]
        PARAM_ERROR,
        [Category("Software"), Description("Unable to change modes")]
        STUCK_IN_MODE,
        [Category("Software"), Description("Unexpected termination")]
        UNEXP_TERMINATION,
        [Category("Software"), Description("Reset")]
        RESET,

        // Environment
        /// <remarks>
        /// Hex range: 0x60 to 0x6F
        /// </remarks>
        [Category("Environment"), Description("Generic failure")]
        GEN_FAILURE_ENVIRONMENT = 0x60,
        /// <summary>
        /// Environment codes run from 0x60 to 0x64, with HUMIDITY_ABOVE_MAX at 0x64.
        /// </summary>
        [Category("Environment"), Description("Temperature below min")]
        TEMP_BELOW_MIN,
        [Category("Environment"), Description("Temperature above max")]
        TEMP_ABOVE_MAX,
        [Category("Environment"), Description("Humidity below min")]
        HUMIDITY_BELOW_MIN,
        [Category("Environment"), Description("Humidity above max")]
        HUMIDITY_ABOVE_MAX,

        // Mechanical
        /// <remarks>
        /// Hex range: 0x70 to 0x73
        /// </remarks>
        [Category("Mechanical"), Description("Generic failure")]
        GEN_FAILURE_MECHANICAL = 0x70,
        /// <summary>
        /// The four general Mechanical codes fill 0x70 to 0x73, with OP_TIME_TOO_SHORT_MECH at
        /// 0x73.
        /// </summary>
        [Category("Mechanical"), Description("Component internal failure")]
        COMP_FAIL,
        [Category("Mechanical"), Description("Time of mechanical operation too long")]
        OP_TIME_TOO_LONG_MECH,
        [Category("Mechanical"), Description("Time of mechanical operation too short")]
        OP_TIME_TOO_SHORT_MECH,

        /// <remarks>
        /// Hex range: 0x74 to 0x7F
        /// </remarks>
        [Category("Mechanical"), Description("Actuator stuck open")]
        ACT_STUCK_OPEN = 0x74,
        /// <summary>
        /// Auto-increment would also give 0x74 to ACT_STUCK_OPEN, but the explicit value pins the
        /// actuator faults at 0x74 to 0x77 with LINKAGE_FAIL at 0x77. A fifth member added above
        /// would then share 0x74 rather than shift these codes.
        /// </summary>
        [Category("Mechanical"), Description("Actuator stuck closed")]
        ACT_STUCK_CLOSED,
        [Category("Mechanical"), Description("Actuator stuck or jammed")]
        ACT_STUCK_JAMMED,
        [Category("Mechanical"), Description("Linkage failure")]
        LINKAGE_FAIL,

        // Communication
        /// <remarks>
        /// Hex range: 0x80 to 0x8F
        /// </remarks>
        [Category("Communication"), Description("Generic failure")]
        GEN_FAILURE_COMMUNICATION = 0x80,
        /// <summary>
        /// Communication codes count on from 0x80, giving ADDRESS_COLLISION 0x81 and TIME_OUT_COMM
        /// 0x84.
        /// </summary>
        [Category("Communication"), Description("Address collision")]
        ADDRESS_COLLISION,
        [Category("Communication"), Description("Broken link")]
        BROKEN_LINK,
        [Category("Communication"), Description("Heartbeat missing")]
        HBEAT_MISSING,
        [Category("Communication"), Description("Message time out")]
        TIME_OUT_COMM,
        [Category("Communication"), Description("Checksum failure")]
        CHECKSUM_FAIL_COMM,
        [Category("Communication"), Description("TX buffer overflow")]
        TX_BUF_OVERFLOW,
        [Category("Communication"), Description("RX buffer overflow")]
        RX_BUF_OVERFLOW,
        [Category("Communication"), Description("Too many devices")]
        TOO_MANY_DEVICES,
        /// <summary>
        /// NO_ADDRESS closes the Communication group at 0x89.
        /// </summary>
        [Category("Communication"), Description("No address")]
        NO_ADDRESS,

        // HMI
        /// <remarks>
        /// Hex range: 0x90 to 0x9F
        /// </remarks>
        [Category("HMI"), Description("Generic failure")]
        GEN_FAILURE_HMI = 0x90,
        /// <summary>
        /// HMI codes run from 0x90 to 0x93, with TIME_OUT_HMI at 0x91.
        /// </summary>
        [Category("HMI"), Description("Time out")]
        TIME_OUT_HMI,
        [Category("HMI"), Description("Input component failed")]
        INPUT_FAIL,
        [Category("HMI"), Description("Output component failed")]
        OUTPUT_FAIL,

        // Security
        /// <remarks>
        /// Hex range: 0xA0 to 0xAF
        /// </remarks>
        [Category("Security"), Description("Generic failure")]
        GEN_FAILURE_SECURITY = 0xA0,
        /// <summary>
        /// Security codes are 0xA0 to 0xA2, with BREACH at 0xA1 and TAMPER at 0xA2.
        /// </summary>
        [Category("Security"), Description("Breach")]
        BREACH,
        [Category("Security"), Description("Tamper")]
        TAMPER,

        // I/O
        /// <remarks>
        /// Hex range: 0xB0 to 0xBF
        /// </remarks>
        [Category("InputOutput"), Description("Generic failure")]
        GEN_FAILURE_IO = 0xB0,
        /// <summary>
        /// The Category string here is "InputOutput", not the "I/O" of the heading comment, so code
        /// that matches on category text must use that spelling.
        /// </summary>
        [Category("InputOutput"), Description("Signal stuck low")]
        SIGNAL_LOW,
        [Category("InputOutput"), Description("Signal stuck high")]
        SIGNAL_HIGH,
        [Category("InputOutput"), Description("Signal rate of change below threshold")]
        SIGNAL_ROC_LOW,
        [Category("InputOutput"), Description("Signal rate of change above threshold")]
        SIGNAL_ROC_HIGH,
        [Category("InputOutput"), Description("Signal invalid")]
        SIGNAL_INVALID,
        /// <summary>
        /// SIGNAL_ERRATIC at 0xB6 is the highest value defined, so byte values from 0xC0 to 0xFF
        /// belong to no category. Casting such a byte to this enum still succeeds but gives an
        /// unnamed value.
        /// </summary>
        [Category("InputOutput"), Description("Signal erratic")]
        SIGNAL_ERRATIC,
    }
}
