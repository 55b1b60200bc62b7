/*
 * Lets enum members carry a display string through DisplayNameAttribute and reads that string back
 * by reflection in EnumDisplayName.DisplayName<T>.
 */
using System;
using System.Reflection;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Атрибут, указывющий Display Name enum
    /// </summary>
    public class DisplayNameAttribute : Attribute
    {
        private string _DisplayName;

        public DisplayNameAttribute(string displayName)
        {
            this._DisplayName = displayName;
        }

        public string DisplayName
        {
            get { return this._DisplayName; }
        }
    }

    public class EnumDisplayName
    {
        /// <summary>
        /// Отображаемое значение
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="value">Значение enum</param>
        /// <returns></returns>
        public static string DisplayName<T>(object value)
        {
            // The lookup finds the field of T whose name equals value.ToString(), so value must
            // format as one declared member name of T; a member with no DisplayNameAttribute
            // yields an empty string rather than the member name.
            var att =
            (DisplayNameAttribute)Attribute.GetCustomAttribute(typeof(T).GetField(
                value.ToString()), typeof(DisplayNameAttribute));
            if (att != null)
            {
                return att.DisplayName;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
