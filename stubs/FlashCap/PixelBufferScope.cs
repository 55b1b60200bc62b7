// Stand-in for FlashCap.PixelBufferScope and FlashCap.PixelBuffer (package FlashCap): one captured frame.
using System;

namespace FlashCap
{
    public sealed class PixelBuffer
    {
        private readonly byte[] image;

        public PixelBuffer(byte[] image)
        {
            this.image = image;
        }

        /// <summary>A copy of the frame's image bytes (JPEG for a JPEG format).</summary>
        public byte[] CopyImage()
        {
            return (byte[])image.Clone();
        }
    }

    public sealed class PixelBufferScope
    {
        public PixelBufferScope(PixelBuffer buffer)
        {
            Buffer = buffer;
        }

        public PixelBuffer Buffer { get; private set; }

        /// <summary>Gives the frame back; the buffer must not be read after this.</summary>
        public void ReleaseNow()
        {
            Buffer = null;
        }
    }
}
