// Stand-in for FlashCap.VideoCharacteristics, FlashCap.PixelFormats and FlashCap.DeviceTypes (package FlashCap).
namespace FlashCap
{
    public enum DeviceTypes
    {
        DirectShow,
    }

    /// <summary>
    /// FlashCap defines many more formats, RGB24 and YUYV among them.
    /// </summary>
    public enum PixelFormats
    {
        JPEG,
    }

    public sealed class VideoCharacteristics
    {
        public VideoCharacteristics(PixelFormats pixelFormat, int width, int height)
        {
            PixelFormat = pixelFormat;
            Width = width;
            Height = height;
        }

        public PixelFormats PixelFormat { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
