namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    /// <summary>
    /// The field IDs the cardholders delete mapping checks: the cardholder fields of those names
    /// (GalleLin.Common.CardholderField) and the delete flag CardholdersDelete adds to the list (772).
    /// </summary>
    public enum CardholderTypeFields
    {
        FirstName = GalleLin.Common.CardholderField.FirstName,
        LastName = GalleLin.Common.CardholderField.LastName,
        EmployeeID = GalleLin.Common.CardholderField.EmployeeID,
        DeleteField = 772,
    }
}
