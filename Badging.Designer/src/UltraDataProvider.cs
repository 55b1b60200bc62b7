/*
 * Fields is built once per instance by reflection over Cardholder, while UserFields and DataObject
 * can be replaced. Each setter raises PropertyChanging before the new value is stored and
 * PropertyChanged after it. UseSampleObject goes through the DataObject setter, so listeners see
 * that swap like any other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Badging.Common;
using Badging.DataProvider.Common;

namespace Badging.Designer
{
    /// <summary>
    /// Data provider of the Ultra client: the fields are the properties of a Cardholder (named by
    /// their Description where they have one), and the sample object is a Cardholder with example
    /// values.
    /// </summary>
    public class UltraDataProvider : IDataProvider
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        public string Id => "Ultra";

        public string Name => "Ultra";

        /// <summary>
        /// Every public property except UserFields becomes a field, in the order reflection returns
        /// them; a property with no Description is shown under its own name.
        /// </summary>
        public FieldInfo[] Fields { get; } = typeof(Cardholder).GetProperties()
            .Where(p => p.Name != nameof(Cardholder.UserFields))
            .Select(p => new FieldInfo
            {
                Name = p.Name,
                DisplayName = (p.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute)?.Description ?? p.Name,
                DataType = _GetDataType(p.PropertyType),
            })
            .ToArray();

        /// <summary>
        /// It starts as an empty array, not null, so it can be enumerated before any user fields
        /// are set.
        /// </summary>
        private FieldInfo[] _UserFields = Array.Empty<FieldInfo>();
        public FieldInfo[] UserFields
        {
            get => _UserFields;
            set
            {
                PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(nameof(UserFields)));
                _UserFields = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UserFields)));
            }
        }

        public Dictionary<string, DictionaryItem[]> Dictionaries { get; } = new Dictionary<string, DictionaryItem[]>();

        private INotifyPropertyChanged _DataObject;
        public INotifyPropertyChanged DataObject
        {
            get => _DataObject;
            set
            {
                PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(nameof(DataObject)));
                _DataObject = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DataObject)));
            }
        }

        public void UseSampleObject()
        {
            // The dates are taken from today, so the sample's expiration date is always one year
            // after its issue date.
            DataObject = new Cardholder
            {
                FirstName = "John",
                LastName = "Smith",
                EmployeeID = "000123",
                Department = "Security",
                PrintedCardNumber = "12345",
                EncodedCardNumber = 12345,
                FacilityCode = "100",
                IssueDate = DateTime.Today,
                ExpirationDate = DateTime.Today.AddYears(1),
            };
        }

        private static DataType _GetDataType(Type type)
        {
            // A nullable type maps like its underlying type, so int? gives Integer and DateTime?
            // gives DateTime.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return DataType.String;
            // Only int and long count as Integer; other numeric types such as decimal or double
            // fall through to Unknown.
            if (type == typeof(int) || type == typeof(long))
                return DataType.Integer;
            if (type == typeof(DateTime))
                return DataType.DateTime;
            // A System.Drawing.Image property, not a WPF image type, is what marks an image field,
            // so only such properties reach image field lists.
            if (type == typeof(System.Drawing.Image))
                return DataType.Image;
            return DataType.Unknown;
        }
    }
}
