/*
 * Marker attribute with no members, usable only on fields.
 */
using System;

namespace GalleLin.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AdvancedCommandAttribute : Attribute { }
}
