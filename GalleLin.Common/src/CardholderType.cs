/*
 * Enumerates cardholder kinds. The later members alias earlier values, and Tenant and Unspecified
 * leave 4 to 8 unused.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Values start at 0, so the default value is Cardholder.
    /// </summary>
    public enum CardholderType : int
    {
        [Display(Name = "Cardholder")]
        Cardholder = 0,
        [Display(Name = "Visitor")]
        Visitor = 1,
        [Display(Name = "Car")]
        Car = 2,
        [Display(Name = "Property")]
        Property = 3,
        /// <summary>
        /// Aliases share a value, so name lookups such as ToString may return any alias for it.
        /// Compare by value.
        /// </summary>
        Cars = Car,
        Employee = Cardholder,
        Employees = Cardholder,
        Empoloyees = Cardholder,
        Staff = Cardholder,
        Tenant = 9,
        Unspecified = 10,
        Vehicle = Car,
    }
}
