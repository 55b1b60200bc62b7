/*
 * Attribute tagging a class or field with a HardwareType; AllowMultiple lets one target carry
 * several.
 */
using System;

namespace GalleLin.Common {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
    public class HardwareTypeAttribute : Attribute {
        public HardwareType HardwareType { get; private set; }

        public HardwareTypeAttribute(HardwareType hardwareType) {
            this.HardwareType = hardwareType;
        }
    }
}
