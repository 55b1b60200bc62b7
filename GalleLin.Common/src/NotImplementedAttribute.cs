using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Marks an enum member whose feature is not implemented; AttributeHelper.IsNotImplemented reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NotImplementedAttribute : Attribute { }
}
