using System;

namespace GalleLin.ClientCommon.DriverLicenseModel
{
    /// <summary>
    /// Marks a string property of a scanned licence that holds a date, and gives the layout to read
    /// it with, for example "MMddyyyy".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DateTimePropertyAttribute : Attribute
    {
        public DateTimePropertyAttribute(string format)
        {
            Format = format;
        }

        /// <summary>
        /// Date layout of the property value.
        /// </summary>
        public string Format { get; }
    }
}
