using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Marks a cardholder field that may be imported more than once; AttributeHelper.IsDuplicateField reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DuplicateFieldAttribute : Attribute { }
}
