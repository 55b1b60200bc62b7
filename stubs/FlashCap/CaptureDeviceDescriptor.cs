// Stand-in for FlashCap.CaptureDeviceDescriptor (package FlashCap): one camera and its video formats.
using System;
using System.Threading.Tasks;

namespace FlashCap
{
    public delegate void PixelBufferArrivedDelegate(PixelBufferScope bufferScope);

    public abstract class CaptureDeviceDescriptor
    {
        public abstract string Name { get; }

        public abstract DeviceTypes DeviceType { get; }

        public abstract VideoCharacteristics[] Characteristics { get; }

        public abstract Task<CaptureDevice> OpenAsync(VideoCharacteristics characteristics, PixelBufferArrivedDelegate pixelBufferArrived);
    }
}
