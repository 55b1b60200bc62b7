using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Marks an object type that keeps its own clock; AttributeHelper.GetClockAttribute reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClockAttribute : Attribute
    {
        /// <summary>
        /// The state value an event gets when the object reports an invalid time.
        /// </summary>
        public BaseEventValue InvalidTimeStateValue { get; set; }
    }
}
