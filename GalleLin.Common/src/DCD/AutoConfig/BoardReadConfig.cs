/*
 * Describes one board found by auto-configuration; ToString joins its type's description text, the
 * address in brackets and the firmware, e.g. Address 3 and Firmware "2.1" give "<description> [3]:
 * 2.1".
 */
using System;

namespace GalleLin.Common.DCD.AutoConfig
{
    public class BoardReadConfig
    {
        public DeviceTypeEnum DeviceType { get; set; }

        public int Address { get; set; }

        public string Firmware { get; set; }

        public override string ToString()
        {
            return String.Format("{0} [{1}]: {2}", AttributeHelper.GetDescriptionAttribute(this.DeviceType), this.Address, this.Firmware);
        }
    }
}
