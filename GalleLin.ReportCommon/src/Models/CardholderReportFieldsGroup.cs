using System;
using System.ComponentModel;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Bit flags that can be combined. For example, ImagesField | UserFields is 1 + 16 = 17.
    /// </summary>
    [Flags]
    public enum CardholderReportFieldsGroup : uint
    {
        /// <summary>
        /// None selects no field groups. Check flags with HasFlag or a bit mask, not with equality.
        /// </summary>
        None = 0,

        [Description("Images")] ImagesField = 1 << 0,
        [Description("All identification fields")] IdentificationFields = 1 << 1,
        [Description("General Information fields")] GeneralFields = 1 << 2,
        [Description("Additional fields")] AdditionalFields = 1 << 3,
        /// <summary>
        /// Add any new group as the next free bit (1 &lt;&lt; 5) so existing stored values keep
        /// their meaning.
        /// </summary>
        [Description("User Fields")] UserFields = 1 << 4,

        /// <summary>
        /// The user field group under the name the report server tests it by. Same value and
        /// description as UserFields, so whichever name a value prints as, it reads the same.
        /// </summary>
        [Description("User Fields")] Fields = UserFields,

        /// <summary>
        /// The image group under the name the client filter uses.
        /// </summary>
        [Description("Images")] ImageField = ImagesField,

        /// <summary>
        /// Every group.
        /// </summary>
        All = ImagesField | IdentificationFields | GeneralFields | AdditionalFields | UserFields
    }
}
