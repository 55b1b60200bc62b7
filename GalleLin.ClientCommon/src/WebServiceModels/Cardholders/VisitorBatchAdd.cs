/*
 * Carries a bulk visitor request. It names the cardholder template to copy, the card format and
 * facility code, a range of encoded card numbers, and the employee ID and names to apply. Each
 * property stores its value through the base Set helper.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// Adding many visitors with consecutive card numbers.
/// </summary>
public class VisitorBatchAdd : BaseClass
{
    /// <summary>
    /// The template is referred to by ID only, and this model holds none of its data.
    /// </summary>
    private int cardholderTemplateID;
    public int CardholderTemplateID
    {
        get { return cardholderTemplateID; }
        set { Set(ref cardholderTemplateID, value); }
    }

    private int cardFormatID;
    public int CardFormatID
    {
        get { return cardFormatID; }
        set { Set(ref cardFormatID, value); }
    }

    private int facilityCode;
    public int FacilityCode
    {
        get { return facilityCode; }
        set { Set(ref facilityCode, value); }
    }

    /// <summary>
    /// The range bounds are longs, so card numbers past the int range fit. This model does not
    /// compare the From bound with the To bound.
    /// </summary>
    private long encodedCardNumberFrom;
    public long EncodedCardNumberFrom
    {
        get { return encodedCardNumberFrom; }
        set { Set(ref encodedCardNumberFrom, value); }
    }

    private long encodedCardNumberTo;
    public long EncodedCardNumberTo
    {
        get { return encodedCardNumberTo; }
        set { Set(ref encodedCardNumberTo, value); }
    }

    private string employeeID;
    public string EmployeeID
    {
        get { return employeeID; }
        set { Set(ref employeeID, value); }
    }

    private string firstName;
    public string FirstName
    {
        get { return firstName; }
        set { Set(ref firstName, value); }
    }

    private string lastName;
    public string LastName
    {
        get { return lastName; }
        set { Set(ref lastName, value); }
    }

}
