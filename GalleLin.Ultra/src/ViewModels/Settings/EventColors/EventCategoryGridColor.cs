/*
 * Groups the per-event color entries under one event state category, and reads the category's
 * display name from its Description attribute on every access to Name.
 */
using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.Ultra.ViewModels.Settings.EventColors
{
    public class EventCategoryGridColor
    {
        /// <summary>
        /// 事件类别
        /// </summary>
        public EventStateIDs EventCategory { get; private set; }
        /// <summary>
        /// 与此事件类别关联的颜色集合
        /// </summary>
        public List<EventGridColor> Events { get; private set; }

        /// <summary>
        /// 事件类别的描述名称
        /// </summary>
        public string? Name => AttributeHelper.GetDescriptionAttribute(EventCategory);

        public EventCategoryGridColor(EventStateIDs category)
        {
            EventCategory = category;
            // The list starts empty, and callers add the entries.
            Events = new List<EventGridColor>();
        }
    }
}
