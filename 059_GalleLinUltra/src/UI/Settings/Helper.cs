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
    }
}
