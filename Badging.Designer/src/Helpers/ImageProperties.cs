/*
 * Lets a property grid edit a WPF Image. Layout and stretch setters follow the skip-if-unchanged,
 * ChangeSingleProperty, assign, NeedToSave pattern, while the image source goes through a
 * BindableProperty edited by ImageSourcePropertyEditor. The constructor seeds that
 * BindableProperty from any existing Source binding and subscribes to its PropertyChanged. A Value
 * change loads a bitmap from a file or URI; a FieldName change switches between a DataObject
 * binding and a placeholder image, updates the tree item's header and re-announces Value.
 * Initialized is off while the handler writes the property, so notifications from those writes are
 * ignored.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using Badging.Designer.Helpers.Properties;
using System.Windows.Media.Imaging;

namespace Badging.Designer.Helpers
{
    [DisplayName("Image")]
    public class ImageProperties
    {
        private Image _Image;
        /// <summary>
        /// Editable source state shown in the Data Source row: FieldName is the bound field without
        /// the DataObject. prefix, and Value is either the chosen image or a "Binded to [...]"
        /// label.
        /// </summary>
        private BindableProperty _Property;

        public ImageProperties(Image image)
        {
            this._Image = image;
            _Property = new BindableProperty();
            // An existing binding to DataObject.Photo gives FieldName Photo and Value "Binded to
            // [Photo]"; without one, Value holds the current ImageSource object itself.
            System.Windows.Data.Binding b = System.Windows.Data.BindingOperations.GetBinding(_Image, Image.SourceProperty);
            if (b == null)
            {
                _Property.IsBinded = false;
                _Property.Value = image.Source;
                _Property.FieldName = string.Empty;
            }
            else
            {
                _Property.FieldName = b.Path.Path.Replace("DataObject.", string.Empty);
                _Property.Value = "Binded to [" + b.Path.Path.Replace("DataObject.", string.Empty) + "]";
            }
            // Initialized is set last; until then the handler returns at its first check.
            _Property.PropertyChanged += new PropertyChangedEventHandler(_Property_PropertyChanged);
            _Property.Initialized = true;            
        }

        [Category("Layout")]
        [DisplayName("Width")]
        [Description("Width of the image.")]
        public double Width
        {
            get { return _Image.Width; }
            set
            {
                if (value != _Image.Width)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Image.WidthProperty, _Image.Width, value);
                    _Image.Width = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Height")]
        [Description("Height of the image.")]
        public double Height
        {
            get { return _Image.Height; }
            set
            {
                if (value != _Image.Height)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Image.HeightProperty, _Image.Height, value);
                    _Image.Height = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Left")]
        [Description("Left position of the image.")]
        public double Left
        {
            get { return Canvas.GetLeft(_Image); }
            set
            {
                var oldValue = Canvas.GetLeft(_Image);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.LeftProperty, oldValue, value);
                    Canvas.SetLeft(_Image, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Top")]
        [Description("Top position of the image.")]
        public double Top
        {
            get { return Canvas.GetTop(_Image); }
            set
            {
                var oldValue = Canvas.GetTop(_Image);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.TopProperty, oldValue, value);
                    Canvas.SetTop(_Image, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Z-Index")]
        [Description("Z-order rendering behavior.")]
        public int ZIndex
        {
            get { return Panel.GetZIndex(_Image); }
            set
            {
                if (value > Int16.MaxValue - 1) value = Int16.MaxValue - 1;
                if (value < Int16.MinValue) value = Int16.MinValue;

                var oldValue = Panel.GetZIndex(_Image);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Panel.ZIndexProperty, oldValue, value);
                    Panel.SetZIndex(_Image, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Image")]
        [DisplayName("Stretch")]
        [Description("How an Image should be stretched to fill the destination rectangle.")]
        public Stretch Stretch
        {
            get { return _Image.Stretch; }
            set
            {
                if (value != _Image.Stretch)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Image.StretchProperty, _Image.Stretch, value);
                    _Image.Stretch = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Image")]
        [DisplayName("StretchDirection")]
        [Description("Value that indicates how the image is scaled.")]
        public StretchDirection StretchDirection
        {
            get { return _Image.StretchDirection; }
            set
            {
                if (value != _Image.StretchDirection)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Image.StretchDirectionProperty, _Image.StretchDirection, value);
                    _Image.StretchDirection = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Data")]
        [DisplayName("Data Source")]
        [Description("Source for the image.")]
        [Editor(typeof(Properties.ImageSourcePropertyEditor), typeof(Properties.ImageSourcePropertyEditor))]
        public BindableProperty Source
        {
            get { return _Property; }
            set
            {
                _Property = value;
                Global.Static.NeedToSave = true;
            }
        }

        private void _Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores notifications while Initialized is false, which holds during construction
            // and inside the FieldName branch below.
            if (!_Property.Initialized) return;

            switch (e.PropertyName)
            {
                case "Value":
                    try
                    {
                        // A Value naming an existing file is copied to a name from
                        // FileBadgeHelper.GetUniqueName, and the bitmap is loaded from that copy
                        // rather than from the chosen path.
                        if (System.IO.File.Exists((string)_Property.Value))
                        {
                            string uniqueFileName = FileBadgeHelper.GetUniqueName(System.IO.Path.GetFileName((string)_Property.Value));
                            // File.Copy does not overwrite, so an existing target raises
                            // IOException, caught below.
                            System.IO.File.Copy((string)_Property.Value, uniqueFileName);

                            BitmapImage logo = new BitmapImage();
                            logo.BeginInit();
                            // OnLoad reads the whole image at EndInit so the file is not held open
                            // afterwards, and IgnoreImageCache stops a cached bitmap for the same
                            // URI from being reused.
                            logo.CacheOption = BitmapCacheOption.OnLoad;
                            logo.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                            logo.UriSource = new Uri(uniqueFileName);
                            logo.EndInit();
                            // The old Source is read before the assignment below replaces it.
                            UndoRedoManager.Instance.ChangeSingleProperty(Image.SourceProperty, _Image.Source, logo);
                            _Image.Source = logo;
                            Global.Static.NeedToSave = true;
                        }
                        else
                        {
                            // Any other Value is taken as a URI; a relative or malformed string
                            // makes the Uri constructor throw UriFormatException.
                            BitmapImage logo = new BitmapImage();
                            logo.BeginInit();
                            logo.CacheOption = BitmapCacheOption.OnLoad;
                            logo.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                            logo.UriSource = new Uri((string)_Property.Value);
                            logo.EndInit();
                            UndoRedoManager.Instance.ChangeSingleProperty(Image.SourceProperty, _Image.Source, logo);
                            _Image.Source = logo;
                            Global.Static.NeedToSave = true;
                        }
                    }
                    catch (NotSupportedException)
                    {
                        // Each of the three failures shows a warning and clears FieldName; no new
                        // bitmap is assigned, since the exception comes before the Source
                        // assignment.
                        Xceed.Wpf.Toolkit.MessageBox.Show("Image is not supported or has an incorrect format", "Invalid image", MessageBoxButton.OK, MessageBoxImage.Warning);
                        _Property.FieldName = string.Empty;
                    }
                    catch (UriFormatException)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Image path is not valid", "Invalid image", MessageBoxButton.OK, MessageBoxImage.Warning);
                        _Property.FieldName = string.Empty;
                    }
                    catch (System.IO.IOException)
                    {
                        Xceed.Wpf.Toolkit.MessageBox.Show("Image file could not be found or read", "Invalid image", MessageBoxButton.OK, MessageBoxImage.Warning);
                        _Property.FieldName = string.Empty;
                    }
                    break;
                case "FieldName":
                    // The previous binding is removed first, so both the placeholder and the new
                    // binding start from an unbound Source.
                    BindingOperations.ClearBinding(_Image, Image.SourceProperty);
                    // Turned off so the Value and FieldName writes below are ignored by this
                    // handler; the Value change is announced explicitly afterwards.
                    _Property.Initialized = false;
                    if (string.IsNullOrEmpty(_Property.FieldName))
                    {
                        _Property.Value = "";

                        BitmapImage defImage = new BitmapImage();
                        defImage.BeginInit();
                        // An empty field name falls back to a placeholder loaded from a
                        // pack-relative path in the Badging.DataProvider.Common assembly; no
                        // old/new pair goes to ChangeSingleProperty here.
                        defImage.UriSource = new Uri("Badging.DataProvider.Common;component/Images/ImagePlaceholder.png", UriKind.Relative);
                        defImage.EndInit();
                        _Image.Source = defImage;
                    }
                    else
                    {
                        // Field Photo binds Source to DataObject.Photo through
                        // ImageSourceConverter, and Value becomes the label Binded to [Photo].
                        var binding = new Binding("DataObject." + _Property.FieldName);
                        binding.Converter = new Badging.DataProvider.Common.Converters.ImageSourceConverter();
                        BindingOperations.SetBinding(_Image, Image.SourceProperty, binding);
                        _Property.Value = "Binded to [" + _Property.FieldName + "]";
                    }
                    // Raised while Initialized is still false, so this handler ignores it but
                    // other subscribers see the new Value.
                    _Property.SendChangedNotify("Value");
                    TreeViewItem treeViewItem = null;
                    // The tree item is found by the currently selected element, not by _Image, so
                    // the header change lands on whatever is selected; for Photo it reads Image
                    // (Binded to [Photo]), and for an empty field just Image.
                    if (Global.Static.ObjectToTree.ContainsKey(Global.Static.SelectedObject.Element))
                    {
                        treeViewItem = Global.Static.ObjectToTree[Global.Static.SelectedObject.Element];
                        if (!string.IsNullOrWhiteSpace(_Property.Value.ToString()))
                            treeViewItem.Header = string.Format("Image ({0})", _Property.Value);
                        else
                            treeViewItem.Header = "Image";
                    }
                    _Property.Initialized = true;
                    Global.Static.NeedToSave = true;
                    break;
            }
            // Runs after every notification that gets past the Initialized check, including
            // property names the switch does not handle.
            UndoRedoManager.Instance.UpdateProperties();
        }



    }
}
