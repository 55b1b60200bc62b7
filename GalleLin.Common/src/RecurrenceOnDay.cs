/*
 * Ordinal choices from First to Last, numbered from 1: Last is 5, and the zero default matches no
 * member.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum RecurrenceOnDay
    {
        [Display(Name = "First")]
        First = 1,

        [Display(Name = "Second")]
        Second,

        [Display(Name = "Third")]
        Third,

        [Display(Name = "Fourth")]
        Fourth,

        [Display(Name = "Last")]
        Last
    }
}
