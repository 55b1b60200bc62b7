/*
 * Visitor limit kinds numbered 0 to 5, and only Quantity and Days carry Display names.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    public enum VisitorTenantLimit
    {
        [Display(Name = "Quantity")]
        Quantity,

        [Display(Name = "Days")]
        Days,
        Day,
        GuestNumberPerYear,
        GuestVisitsNumberPerYear,
        Year,
    }
}
