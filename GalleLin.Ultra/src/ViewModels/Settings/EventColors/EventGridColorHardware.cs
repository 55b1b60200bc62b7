/*
 * Forms the top level of a three-tier color tree: a hardware type holds event categories, and each
 * category holds per-event colors. Name is read from the hardware type's Description attribute on
 * every access.
 */
using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.Ultra.ViewModels.Settings.EventColors
{
    public class EventGridColorHardware
    {
        /// <summary>
        /// 硬件类型
        /// </summary>
        public HardwareType Hardware { get; private set; }
        /// <summary>
        /// 具有该硬件类型的事件类别
        /// </summary>
        public List<EventCategoryGridColor> Categories { get; private set; }
        /// <summary>
        /// 硬件类型的描述名称
        /// </summary>
        public string? Name => AttributeHelper.GetDescriptionAttribute(Hardware);

        public EventGridColorHardware(HardwareType Hardware)
        {
            this.Hardware = Hardware;
            // Begins with no categories.
            Categories = new List<EventCategoryGridColor>();
        }
    }
}
