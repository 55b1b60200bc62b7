using GalleLin.Common;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Helpers of the settings screens.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The cardholder fields whose values are picked from a drop-down list (the lists the
        /// cardholder templates offer: badge type, card class, primary location, department,
        /// employee class, parking designation and parking assignment).
        /// </summary>
        public static bool DropDownTypesFilter(int fieldID)
        {
            switch ((CardholderField)fieldID)
            {
                case CardholderField.BadgeType:
                case CardholderField.CardClass:
                case CardholderField.PrimaryLocation:
                case CardholderField.Department:
                case CardholderField.EmployeeClass:
                case CardholderField.ParkingDesignation:
                case CardholderField.ParkingAssignment:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fills the product registration mail template: its positional placeholders ({0}, {1}, ...)
        /// take the values in the order given.
        /// </summary>
        public static string PrepareProductRegistrationMail(string template, params object[] values)
        {
            return string.Format(template, values);
        }
    }
}
