// Stand-in for FlashCap.CaptureDevices (package FlashCap): lists the capture devices. No camera driver is
// reached through this stand-in, so the list is empty.
using System.Collections.Generic;
using System.Linq;

namespace FlashCap
{
    public sealed class CaptureDevices
    {
        public IEnumerable<CaptureDeviceDescriptor> EnumerateDescriptors()
        {
            return Enumerable.Empty<CaptureDeviceDescriptor>();
        }
    }
}
