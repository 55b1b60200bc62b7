/*
 * Chooses how an import treats records that match existing ones: insert only, update only, or
 * both. Undefined, at 0, is the default.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum ImportRules
    {
        Undefined=0,
        [Display (Name="Do not update matched records - add new only")]
        OnlyInsert = 1,
        [Display(Name = "Only update matched records - do not add new")]
        OnlyUpdate = 2,
        [Display(Name = "Update existing records when matched - plus add new")]
        UpdateAndInsert = 3
    }
}
