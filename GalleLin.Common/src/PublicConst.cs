using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace GalleLin.Common
{
    /// <summary>
    /// There are other PublicConst classes in the DCD and Mercury namespaces, so a file that
    /// imports those namespaces too must qualify the name.
    /// </summary>
    public static class PublicConst
    {
        /// <summary>
        /// Stands for "no date" where a DateTime must hold a value.
        /// </summary>
        public static readonly DateTime FakeDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// Stands for "never ends"; a date the databases can still store.
        /// </summary>
        public static readonly DateTime MaxDateTime = new DateTime(9999, 12, 31);

        /// <summary>
        /// The cardholder fields (CardholderField values) that cannot be hidden: the cardholder form
        /// shows them whatever their Visibility.
        /// </summary>
        public static readonly int[] AlwaysVisibleCardholderFields =
        {
            (int)CardholderField.FirstName, (int)CardholderField.LastName, (int)CardholderField.EmployeeID,
            (int)CardholderField.EncodedCardNumber, (int)CardholderField.ActivationDate, (int)CardholderField.ExpirationDate,
            (int)CardholderField.Active, (int)CardholderField.CardFormat, (int)CardholderField.FacilityCode,
            (int)CardholderField.Control1, (int)CardholderField.Control2, (int)CardholderField.UpdatedByControl,
            (int)CardholderField.DestLocation, (int)CardholderField.DestCategory, (int)CardholderField.DestDevice
        };

        /// <summary>
        /// The system service name (ServiceName) and display name (Display) of each service.
        /// </summary>
        public static readonly IReadOnlyDictionary<Services, ServiceNames> Services =
            Enum.GetValues(typeof(Services)).Cast<Services>().ToDictionary(x => x, x =>
            {
                var field = typeof(Services).GetField(x.ToString());
                return new ServiceNames(
                    field.GetCustomAttribute<ServiceNameAttribute>()?.ServiceName ?? x.ToString(),
                    field.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? x.ToString());
            });

        public class ServiceNames
        {
            public ServiceNames(string name, string displayName)
            {
                this.Name = name;
                this.DisplayName = displayName;
            }

            public string Name { get; }
            public string DisplayName { get; }
        }
    }
}
