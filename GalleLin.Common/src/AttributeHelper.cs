using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace GalleLin.Common
{
    /// <summary>
    /// Reads the attributes that tag enum members.
    /// </summary>
    public static class AttributeHelper
    {
        /// <summary>
        /// The first attribute of the given type on the enum member, or null when the member is
        /// not declared (a value outside the enum) or carries none.
        /// </summary>
        public static Attribute GetAttribute(Type attributeType, Enum value)
        {
            if (value == null) return null;
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes(attributeType, false).OfType<Attribute>().FirstOrDefault();
        }

        private static T GetAttribute<T>(Enum value) where T : Attribute
        {
            return GetAttribute(typeof(T), value) as T;
        }

        /// <summary>
        /// The member's Description, else its Display name, else the member name.
        /// </summary>
        public static string GetDescriptionAttribute(this Enum value)
        {
            if (value == null) return null;
            var description = GetAttribute<DescriptionAttribute>(value);
            if (description != null) return description.Description;
            var display = GetAttribute<DisplayAttribute>(value);
            if (display != null) return display.GetName();
            return value.ToString();
        }

        public static bool IsNotImplemented(this Enum value)
        {
            return GetAttribute<NotImplementedAttribute>(value) != null;
        }

        public static bool IsDuplicateField(this CardholderField value)
        {
            return GetAttribute<DuplicateFieldAttribute>(value) != null;
        }

        public static bool IsAdvancedCommand(this HardwareCommands value)
        {
            return GetAttribute<AdvancedCommandAttribute>(value) != null;
        }

        public static bool IsDownloadStatus(this EventStateIDs value)
        {
            return GetAttribute<DownloadStatusAttribute>(value) != null;
        }

        /// <summary>
        /// The object type the event category belongs to, or null when it has none.
        /// </summary>
        public static ObjectTypeAttribute GetHardwareAttribute(this EventStateIDs value)
        {
            return GetAttribute<ObjectTypeAttribute>(value);
        }

        /// <summary>
        /// All hardware types the member is tagged with; empty when it has none.
        /// </summary>
        public static IEnumerable<HardwareTypeAttribute> GetHardwareTypeAttribute(this Enum value)
        {
            if (value == null) return Enumerable.Empty<HardwareTypeAttribute>();
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes<HardwareTypeAttribute>(false) ?? Enumerable.Empty<HardwareTypeAttribute>();
        }

        /// <summary>
        /// Whether the member is tagged with the given hardware type.
        /// </summary>
        public static bool GetHardwareTypeAttribute(this Enum value, HardwareType hardwareType)
        {
            return GetHardwareTypeAttribute(value).Any(x => x.HardwareType == hardwareType);
        }

        public static EventGridColorAttribute GetEventGridColorAttribute(this EventStateIDs value)
        {
            return GetAttribute<EventGridColorAttribute>(value);
        }

        /// <summary>
        /// The clock attribute of an object type, or null when the type has none.
        /// </summary>
        public static ClockAttribute GetClockAttribute(this ObjectType value)
        {
            return GetAttribute<ClockAttribute>(value);
        }
    }
}
