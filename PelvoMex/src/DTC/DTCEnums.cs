using System;

namespace PelvoMex.DTC;

/// <summary>
/// Categories are 4-bit values from the top nibble of a diagnostic code; the letters in the
/// comments are the display prefix.
/// </summary>
public enum DTCCategory : byte
{
    Generic,                        // n/a
    Electrical,           // E-xx  Power supply, batteries
    User,                 // U-xx  User input faults
    Credential,           // C-xx  Read credential faults
    Memory,               // M-xx  EEPROM, cred database, memory space
    Software,             // S-xx  S/W execution
    Environment,          // V-xx  temp and humidity
    Mechanical,           // X-xx  Bolt motor, sensor faults, manual override
    Communication,        // R-xx  communication problems, remote device, authentication
    HMI,                  // I-xx  LED and sound output
    Security,             // H-xx  Case faults, decryption, hack attempts, encryption
    InputOutput,          // O-xx  spare input/output channels
    /// <summary>
    /// 0xE is skipped to from 11, so 12 and 13 have no member.
    /// </summary>
    ManufacturerSpecific = 0xE
}

/// <summary>
/// Sources fill a full byte of the diagnostic code; 0x00 has no member and values are not grouped
/// by category.
/// </summary>
public enum DTCSource : byte
{
    // generic
    [System.ComponentModel.Description("Generic Source")] GENERIC_SOURCE = 0x01,   // used for generic faults
    // high level
    [System.ComponentModel.Description("Hi-O")] HIO = 0x02,
    // electrical
    [System.ComponentModel.Description("Power supply")] POWER_SUPPLY = 0x10,   // E-xx
    [System.ComponentModel.Description("Backup battery")] BACKUP_BATTERY = 0x11,   // E-xx
    // mechanical
    [System.ComponentModel.Description("Bolt sensor")] BOLT_SENSOR = 0x12,   // X-xx
    [System.ComponentModel.Description("Manual override")] MANUAL_OVERRIDE = 0x13,   // X-xx
    // user
    [System.ComponentModel.Description("Card reader")] CARD_READER = 0x14,   // U-xx
    [System.ComponentModel.Description("Keypad")] KEYPAD = 0x15,   // U-xx
    [System.ComponentModel.Description("RFID")] RFID = 0x16,   // U-xx
    // credential
    [System.ComponentModel.Description("Credential database")] CRED_DB = 0x17,   // M-xx
    // memory
    [System.ComponentModel.Description("EEPROM")] EEPROM = 0x18,   // M-xx
    [System.ComponentModel.Description("Flash")] FLASH = 0x19,   // M-xx
    [System.ComponentModel.Description("RAM")] RAM = 0x1A,   // M-xx
    [System.ComponentModel.Description("Memory card")] MEM_CARD = 0x1B,   // M-xx
    // software
    [System.ComponentModel.Description("Software reset")] SW_RESET = 0x1C,   // S-xx
    [System.ComponentModel.Description("Watchdog")] WATCHDOG = 0x1D,   // S-xx
    [System.ComponentModel.Description("Bootloader")] BOOTLOADER = 0x1E,   // S-xx
    [System.ComponentModel.Description("Non volatile memory")] NVM = 0x1F,   // S-xx
    // environment
    [System.ComponentModel.Description("Humidity")] HUMIDITY = 0x20,   // V-xx
    // mechanical
    [System.ComponentModel.Description("Bolt motor")] BOLT_MOTOR = 0x21,   // X-xx
    [System.ComponentModel.Description("Solenoid")] SOLENOID = 0x22,   // X-xx
    // communication
    [System.ComponentModel.Description("CAN")] CAN = 0x23,   // R-xx
    [System.ComponentModel.Description("Ethernet")] ETHERNET = 0x24,   // R-xx
    // HMI
    [System.ComponentModel.Description("LED")] LED = 0x25,   // I-xx
    [System.ComponentModel.Description("Display")] DISPLAY = 0x26,   // I-xx
    [System.ComponentModel.Description("Buzzer")] BUZZER = 0x27,   // I-xx
    // security
    [System.ComponentModel.Description("Case")] CASE = 0x28,   // H-xx
    [System.ComponentModel.Description("Hack")] HACK = 0x29,   // H-xx
    [System.ComponentModel.Description("Decryption")] DECRYPTION = 0x2A,   // H-xx
    [System.ComponentModel.Description("Remote device")] REMOTE_DEV = 0x2B,   // H-xx
    [System.ComponentModel.Description("Encryption")] ENCRYPTION = 0x2C,   // H-xx
    // environment
    [System.ComponentModel.Description("Temp sensor")] TEMP_SENSOR = 0x2D,   // V-xx
    [System.ComponentModel.Description("Device identity")] DEV_ID = 0x2E,   // H-xx
    // mechanical and i/o
    [System.ComponentModel.Description("Door sensor")] DOOR_SENSOR = 0x2F,   // X-xx
    [System.ComponentModel.Description("Key cylinder")] KEY_CYLINDER = 0x30,   // X-xx
    [System.ComponentModel.Description("Handle")] HANDLE = 0x31,   // X-xx
    [System.ComponentModel.Description("Switch")] SWITCH = 0x32,   // O-xx
    // software
    [System.ComponentModel.Description("Usage counter")] USAGE_COUNTER = 0x33,   // S-xx
    // electrical
    [System.ComponentModel.Description("RS485 serial communication")] RS485 = 0x34,   // E-xx
    [System.ComponentModel.Description("RS232 serial communication")] RS232 = 0x35,   // E-xx
    [System.ComponentModel.Description("Fan")] FAN = 0x36,   // E-xx
    [System.ComponentModel.Description("Motor")] MOTOR = 0x37,   // Mechanical
}
