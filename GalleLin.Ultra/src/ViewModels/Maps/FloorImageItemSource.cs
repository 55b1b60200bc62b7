using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels.Maps
{
    /// <summary>
    /// One row of the floor item image selector: an image type of the map item, its default or
    /// custom image, and whether the operator changed it.
    /// </summary>
    public class FloorImageItemSource : INotifyPropertyChanged
    {
        public enum ImageSize
        {
            Small,
            Large
        }

        private BitmapImage image;
        private bool isCustom;

        public FloorImageItemSource(FloorMapImageType imageType, ImageSize size, string label = null)
        {
            ImageType = imageType;
            Size = size;
            Label = label ?? imageType.ToString();
        }

        /// <summary>
        /// A row for an image the map item already stores: it starts as that custom image.
        /// </summary>
        public FloorImageItemSource(FloorMapImageType imageType, ImageSize size, BitmapImage image, string label = null)
            : this(imageType, size, label)
        {
            this.image = image;
            isCustom = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public FloorMapImageType ImageType { get; }
        public ImageSize Size { get; }
        public string Label { get; }

        /// <summary>
        /// The custom image; null while the row shows the default one.
        /// </summary>
        public BitmapImage Image
        {
            get { return image; }
            private set { image = value; RaisePropertyChanged(); }
        }

        public bool IsCustom
        {
            get { return isCustom; }
            private set { isCustom = value; RaisePropertyChanged(); }
        }

        public bool HasChanged { get; private set; }

        public void SetImage(string fileName)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(fileName);
            bitmap.EndInit();
            Image = bitmap;
            IsCustom = true;
            HasChanged = true;
        }

        public void SetDefaultImage()
        {
            Image = null;
            IsCustom = false;
            HasChanged = true;
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
