/*
 * Enumerates cardholder field kinds numbered 1 to 7 with no zero member, so a default or
 * uninitialized value matches none of them.
 */
using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    public enum CardholderFieldType
    {
        [Display(Name = "Text")]
        Text = 1,
        /// <summary>
        /// The escaped backslash displays as "Date \ Time".
        /// </summary>
        [Display(Name = "Date \\ Time")]
        DateTime = 2,
        [Display(Name = "Checkbox")]
        CheckBox = 3,
        [Display(Name = "Drop Down Box")]
        DropDownBox = 4,
        [Display(Name = "System Text")]
        SystemText = 5,
        /// <summary>
        /// These two members have no Display attribute.
        /// </summary>
        CustomField = 6,
        String = 7,
    }


}
