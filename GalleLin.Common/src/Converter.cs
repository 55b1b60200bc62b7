/*
 * Turns loosely typed values into ints, shorts, longs, bytes, booleans, dates and enums, and maps
 * object types to hardware families and device groups. The numeric, boolean and date conversions
 * all go through the private Convert helper. Each passes it a parser for text and a System.Convert
 * method for other values, so they share one order of checks and one set of caught exceptions.
 * TryParseInt32 and StringToArrayOfInt give null or drop entries instead of using a default. Text
 * is parsed with the invariant culture where a culture applies, so "1,5" or a local number format
 * does not parse.
 */
using System;
using System.Globalization;
using System.Linq;

namespace GalleLin.Common
{
    /// <summary>
    /// Lenient conversions for values read from settings, XML and the database: null, DBNull or a
    /// value that does not convert gives the default instead of throwing.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// A long that fits converts, so 5L gives 5, while 5000000000L overflows and gives
        /// defaultValue. A double is rounded by System.Convert, so 3.7 gives 4.
        /// </summary>
        public static int ToInt32(object value, int defaultValue = 0)
        {
            return Convert(value, defaultValue, (string s, out int r) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out r), System.Convert.ToInt32);
        }

        /// <summary>
        /// Text out of range, such as "40000", fails short.TryParse and gives defaultValue rather
        /// than wrapping round.
        /// </summary>
        public static short ToInt16(object value, short defaultValue = 0)
        {
            return Convert(value, defaultValue, (string s, out short r) => short.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out r), System.Convert.ToInt16);
        }

        public static long ToInt64(object value, long defaultValue = 0)
        {
            return Convert(value, defaultValue, (string s, out long r) => long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out r), System.Convert.ToInt64);
        }

        public static byte ToByte(object value, byte defaultValue = 0)
        {
            // Both "-1" as text and 300 as a number are out of byte range, so both give
            // defaultValue.
            return Convert(value, defaultValue, (string s, out byte r) => byte.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out r), System.Convert.ToByte);
        }

        /// <summary>
        /// Text is "true"/"false" in any case, or a number where non-zero is true.
        /// </summary>
        public static bool ToBoolean(this object value, bool defaultValue = false)
        {
            return Convert(value, defaultValue, (string s, out bool r) =>
            {
                // bool.TryParse runs first, so " TRUE " (trimmed by Convert) gives true before the
                // number check is tried.
                if (bool.TryParse(s, out r)) return true;
                // A numeric string such as "2" gives true and "0" gives false. Text beyond the
                // long range, or text such as "yes", fails both parsers and gives defaultValue.
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) { r = n != 0; return true; }
                return false;
            }, System.Convert.ToBoolean);
        }

        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            // Unlike the other conversions there is no default for defaultValue, so a caller has
            // to choose the fallback date.
            return Convert(value, defaultValue, (string s, out DateTime r) => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out r), System.Convert.ToDateTime);
        }

        /// <summary>
        /// Null for text that is not a whole number.
        /// </summary>
        public static int? TryParseInt32(this string value)
        {
            // Null stays null through value?.Trim(), and int.TryParse fails on it, so null text
            // gives null. Surrounding spaces are ignored, so " 42 " gives 42.
            return int.TryParse(value?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : null;
        }

        /// <summary>
        /// A comma list of numbers; empty and unparsable entries are dropped, and null gives an
        /// empty array. For example, "3,,x,7" gives [3, 7].
        /// </summary>
        public static int[] StringToArrayOfInt(this string value)
        {
            // Null and "" return at once. Text with only commas, such as ",,", splits into no
            // entries and also gives an empty array.
            if (string.IsNullOrEmpty(value)) return Array.Empty<int>();
            // Spaces round an entry do not drop it, because TryParseInt32 trims it, so "1, 2"
            // gives [1, 2].
            return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.TryParseInt32())
                .Where(x => x != null)
                .Select(x => x.Value)
                .ToArray();
        }

        /// <summary>
        /// A member name (any case) or a number, as text or as a number; anything else gives
        /// default(T). A number need not be a declared member.
        /// </summary>
        public static T ToEnum<T>(this object value) where T : struct
        {
            // Unlike the numeric conversions, ToEnum has no defaultValue parameter, so every
            // failure gives default(T), the member with value 0.
            if (value == null || value is DBNull) return default;
            if (value is T t) return t;
            // Enum.TryParse also takes numeric text, so "5" gives the value 5 even if no member
            // has it.
            if (value is string s)
                return Enum.TryParse(s.Trim(), true, out T parsed) ? parsed : default;
            try
            {
                // Convert.ToInt64 rounds a double, so 2.7 gives the member with value 3.
                // Enum.ToObject accepts values with no declared member. ArgumentException is
                // caught here as well, which the shared Convert helper does not catch.
                return (T)Enum.ToObject(typeof(T), System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return default;
            }
        }

        /// <summary>
        /// The time it is in the controller's time zone when it is dateTime here.
        /// </summary>
        public static DateTime ToControllerTime(DateTime dateTime, TimeZoneInfo timeZone)
        {
            // The source zone is taken from dateTime.Kind: Utc is read as UTC, and Local or
            // Unspecified as this machine's local time.
            return TimeZoneInfo.ConvertTime(dateTime, timeZone);
        }

        /// <summary>
        /// The hardware family an object type belongs to; types of no family give Common.
        /// </summary>
        public static HardwareType ObjectType2HardwareType(this ObjectType objectType)
        {
            // The prefixes are checked in order on the member name and the first match wins. For
            // example, MercuryReader gives Mercury and OMController gives ObjectManagement.
            // BioEntryReader matches no prefix and falls through to Common.
            string name = objectType.ToString();
            if (name.StartsWith("DCD")) return HardwareType.DCD;
            if (name.StartsWith("Mercury")) return HardwareType.Mercury;
            if (name.StartsWith("Salto")) return HardwareType.Salto;
            if (name.StartsWith("AssaAbloy")) return HardwareType.AssaAbloy;
            if (name.StartsWith("VingCard")) return HardwareType.VingCard;
            if (name.StartsWith("DMP")) return HardwareType.DMP;
            if (name.StartsWith("Allegion")) return HardwareType.Allegion;
            if (name.StartsWith("Atma")) return HardwareType.Atma;
            if (name.StartsWith("OM")) return HardwareType.ObjectManagement;
            if (name.StartsWith("Odroid")) return HardwareType.Odroid;
            if (name.StartsWith("Mqtt")) return HardwareType.Mqtt;
            if (name.StartsWith("Bosch")) return HardwareType.BoschIntrusion;
            if (name.StartsWith("MobileLockOne")) return HardwareType.MobileLockOne;
            if (name.StartsWith("Lanlato")) return HardwareType.Lanlato;
            // This switch is reached only when no prefix matched, so it covers types whose names
            // carry no family prefix.
            switch (objectType)
            {
                case ObjectType.CCTVCamera:
                    return HardwareType.CCTV;
                case ObjectType.Intercom2N:
                    return HardwareType.Intercom2N;
                default:
                    return HardwareType.Common;
            }
        }

        /// <summary>
        /// The device group an object type is listed under, the same grouping the event filter
        /// categories use; types of no group give Undefined.
        /// </summary>
        public static GlobalHardwareType ObjectType2GlobalHardwareType(this ObjectType objectType)
        {
            // The grouping goes by role, not by name: DCDDoorAlarm is listed under Inputs, not
            // Doors. BioEntryReader maps to Readers even though ObjectType2HardwareType gives it
            // Common.
            switch (objectType)
            {
                case ObjectType.DCDSite:
                case ObjectType.AssaAbloyController:
                case ObjectType.VingCardController:
                case ObjectType.SaltoController:
                case ObjectType.AllegionController:
                case ObjectType.MercuryController:
                case ObjectType.AtmaSite:
                case ObjectType.OMController:
                case ObjectType.OdroidController:
                case ObjectType.MqttController:
                case ObjectType.MobileLockOneController:
                case ObjectType.LanlatoHub:
                    return GlobalHardwareType.Controllers;
                case ObjectType.DCDDoor:
                case ObjectType.AssaAbloyDoor:
                case ObjectType.VingCardDoor:
                case ObjectType.SaltoDoor:
                case ObjectType.AllegionDoor:
                case ObjectType.MercuryDoor:
                case ObjectType.OdroidDoor:
                case ObjectType.MqttDoor:
                case ObjectType.MobileLockOneLock:
                case ObjectType.LanlatoLock:
                    return GlobalHardwareType.Doors;
                case ObjectType.DCDElevator:
                case ObjectType.MercuryElevator:
                    return GlobalHardwareType.Elevators;
                case ObjectType.AssaAbloyReader:
                case ObjectType.MercuryReader:
                case ObjectType.BioEntryReader:
                case ObjectType.OMReader:
                    return GlobalHardwareType.Readers;
                case ObjectType.DCDDoorAlarm:
                case ObjectType.DCDElevatorAlarm:
                case ObjectType.MercuryInput:
                case ObjectType.OdroidDoorAlarm:
                    return GlobalHardwareType.Inputs;
                case ObjectType.DCDRcdRelay:
                case ObjectType.MercuryOutput:
                    return GlobalHardwareType.Outputs;
                case ObjectType.DCDFloor:
                case ObjectType.MercuryFloor:
                    return GlobalHardwareType.Floors;
                case ObjectType.Cardholder:
                    return GlobalHardwareType.Cardholders;
                case ObjectType.DCDRcd:
                    return GlobalHardwareType.RCDs;
                case ObjectType.DCDElevatorCar:
                    return GlobalHardwareType.ElevatorCars;
                case ObjectType.Group:
                    return GlobalHardwareType.Groups;
                case ObjectType.DMPPanel:
                case ObjectType.DMPZone:
                case ObjectType.DMPArea:
                    return GlobalHardwareType.DMP;
                case ObjectType.Intercom2N:
                    return GlobalHardwareType.Intercom2N;
                case ObjectType.AllegionPIM:
                    return GlobalHardwareType.Pims;
                case ObjectType.BoschIntrusionController:
                case ObjectType.BoschIntrusionArea:
                    return GlobalHardwareType.BoschIntrusion;
                default:
                    return GlobalHardwareType.Undefined;
            }
        }

        /// <summary>
        /// A Func cannot declare an out parameter, so the TryParse methods are passed to Convert
        /// through this delegate.
        /// </summary>
        private delegate bool TryParse<T>(string text, out T result);

        /// <summary>
        /// The checks run in order. Null or DBNull gives defaultValue. A value already of type T is
        /// returned as it is. Text is trimmed and parsed. Anything else goes to System.Convert with
        /// the invariant culture. For example, ToInt32(" 12 ") gives 12, ToInt32(7L) gives 7, and
        /// ToInt32(new object()) gives defaultValue through the caught InvalidCastException.
        /// </summary>
        private static T Convert<T>(object value, T defaultValue, TryParse<T> tryParse, Func<object, IFormatProvider, T> convert)
        {
            if (value == null || value is DBNull) return defaultValue;
            if (value is T t) return t;
            if (value is string s) return tryParse(s.Trim(), out T r) ? r : defaultValue;
            try
            {
                // Only format, cast and overflow failures are turned into defaultValue; any other
                // exception from convert reaches the caller.
                return convert(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
