/*
 * Lists the fields cardholders can be grouped by. Each member has a Display attribute whose Name
 * gives its readable label, such as "Card Format" for CardFormat.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.ClientCommon
{
  public enum CardholderGroupBy
  {
    /// <summary>
    /// Letter has value 0, so it is what an unset CardholderGroupBy holds.
    /// </summary>
    [Display(Name = "Letter")]
    Letter,
    [Display(Name = "Card Format")]
    CardFormat,
    [Display(Name = "Card Class")]
    CardClass,
    [Display(Name = "Badge Type")]
    BadgeType,
    [Display(Name = "Department")]
    Department,
    [Display(Name = "Primary Location")]
    PrimaryLocation,
    [Display(Name = "Employee Class")]
    EmployeeClass,
    [Display(Name = "Expiration Date")]
    ExpirationDate,
    [Display(Name = "User Type")]
    UserType,
    [Display(Name = "Security Group")]
    SecurityGroup,
    [Display(Name = "Custom Field 1")]
    CustomField1,
    [Display(Name = "Custom Field 2")]
    CustomField2,
    [Display(Name = "Custom Field 3")]
    CustomField3,
    [Display(Name = "Cardholder")]
    Cardholder
  }
}
