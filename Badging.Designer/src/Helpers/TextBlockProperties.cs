/*
 * Exposes a WPF TextBlock as property-grid properties for font, layout, rotation, colours,
 * wrapping and text content, using the same compare, record-undo, write and mark-dirty order as
 * the other property wrappers. Text content goes through a BindableProperty that holds either
 * static text or a field name; the field name is turned into a binding on "DataObject.<field>",
 * and the constructor reads any existing binding back into it. A PropertyChanged handler reacts to
 * edits of that object, and its Initialized flag stops the handler from reacting to its own
 * writes. Rotation goes through a RotateTransform that is created on demand and re-centred
 * whenever the size changes. ShrinkToFit moves the TextBlock into a Viewbox sized and placed where
 * the text was.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Badging.DataProvider.Common;
using Badging.Designer.Helpers.Properties;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Badging.Designer.Helpers
{
    [DisplayName("Text")]
    public class TextBlockProperties
    {
        /// <summary>
        /// The TextBlock being edited; every getter reads its current values.
        /// </summary>
        protected System.Windows.Controls.TextBlock _TextBlock;
        /// <summary>
        /// Content object shown in the "Data Source" editor; its FieldName is empty for static
        /// text, otherwise it names the bound field without the "DataObject." prefix.
        /// </summary>
        protected BindableProperty _Property;

        public TextBlockProperties(System.Windows.Controls.TextBlock textBlock)
        {
            _TextBlock = textBlock;
            _Property = new BindableProperty();
            // GetBinding returns null when Text has no binding, which is the static-text case.
            Binding binding = BindingOperations.GetBinding(_TextBlock, System.Windows.Controls.TextBlock.TextProperty);
            if (binding == null)
            {
                _Property.FieldName = string.Empty;
                _Property.Value = textBlock.Text;
            }
            else
            {
                // The prefix is removed for display; the path "DataObject.LastName" gives
                // FieldName "LastName" and Value "Binded to [LastName]". Replace removes every
                // occurrence of "DataObject.", not only a leading one.
                _Property.FieldName = binding.Path.Path.Replace("DataObject.", string.Empty);
                _Property.Value = "Binded to [" + binding.Path.Path.Replace("DataObject.", string.Empty) + "]";
            }
            // The handler is attached only after the initial FieldName and Value are set, and
            // Initialized is set last, so only later edits reach it.
            _Property.PropertyChanged += new PropertyChangedEventHandler(_Property_PropertyChanged);
            _Property.Initialized = true;
        }

        [Category("Text")]
        [DisplayName("Font Family")]
        [Description("Font family name for the text.")]
        [ItemsSource(typeof(FontFamilySource))]
        public System.Windows.Media.FontFamily FontFamily
        {
            get { return _TextBlock.FontFamily; }
            set
            {
                if (value != _TextBlock.FontFamily)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.FontFamilyProperty, _TextBlock.FontFamily, value);
                    _TextBlock.FontFamily = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Text")]
        [DisplayName("Font Size")]
        [Description("Font size for the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public double FontSize
        {
            get { return _TextBlock.FontSize; }
            set
            {
                if (value != _TextBlock.FontSize)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.FontSizeProperty, _TextBlock.FontSize, value);
                    _TextBlock.FontSize = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Text")]
        [DisplayName("Font Weight")]
        [Description("Font weight for the text.")]
        public FontWeight FontWeight
        {
            get { return _TextBlock.FontWeight; }
            set
            {
                if (value != _TextBlock.FontWeight)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.FontWeightProperty, _TextBlock.FontWeight, value);
                    _TextBlock.FontWeight = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Text")]
        [DisplayName("Font Style")]
        [Description("Font syle for the text.")]
        public FontStyle FontStyle
        {
            get { return _TextBlock.FontStyle; }
            set
            {
                if (value != _TextBlock.FontStyle)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.FontStyleProperty, _TextBlock.FontStyle, value);
                    _TextBlock.FontStyle = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Width")]
        [Description("Width of the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double Width
        {
            get { return _TextBlock.Width; }
            set
            {
                // Old width is read once and reused for the comparison.
                double w = _TextBlock.Width;
                if (value != w)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.WidthProperty, _TextBlock.Width, value);
                    _TextBlock.Width = value;
                    Global.Static.NeedToSave = true;
                    // Keeps the rotation pivot at the middle after a size change; a new width of
                    // 200 gives CenterX 100 once layout has run.
                    _ReInitTransformCenter();
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Height")]
        [Description("Height of the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double Height
        {
            get { return _TextBlock.Height; }
            set
            {
                double h = _TextBlock.Height;
                if (value != h)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.HeightProperty, _TextBlock.Height, value);
                    _TextBlock.Height = value;
                    Global.Static.NeedToSave = true;
                    // Same re-centring as Width, for the vertical centre.
                    _ReInitTransformCenter();
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Left")]
        [Description("Left position of the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double Left
        {
            get { return Canvas.GetLeft(_TextBlock); }
            set
            {
                // Canvas.GetLeft returns NaN when Left was never set, so the first set always
                // differs and records NaN as the old value.
                double left = Canvas.GetLeft(_TextBlock);
                if (value != left)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.LeftProperty, left, value);
                    Canvas.SetLeft(_TextBlock, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Top")]
        [Description("Top position of the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public virtual double Top
        {
            get { return Canvas.GetTop(_TextBlock); }
            set
            {
                double top = Canvas.GetTop(_TextBlock);
                if (value != top)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.TopProperty, top, value);
                    Canvas.SetTop(_TextBlock, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Z-Index")]
        [Description("Z-order rendering behavior.")]
        public int ZIndex
        {
            get { return Panel.GetZIndex(_TextBlock); }
            set
            {
                // Clamped to -32768..32766 before comparing; 40000 becomes 32766.
                if (value > 32766)
                    value = 32766;
                if (value < -32768)
                    value = -32768;
                int zIndex = Panel.GetZIndex(_TextBlock);
                if (value != zIndex)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Panel.ZIndexProperty, zIndex, value);
                    Panel.SetZIndex(_TextBlock, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Transform")]
        [DisplayName("Angle")]
        [Description("Rotation angle.")]
        [TypeConverter(typeof(UnitConverter))]
        public double Angle 
        {
            // Reading the angle goes through _GetTransform, so it can assign a new RotateTransform
            // to the TextBlock, replacing any render transform of another type.
            get { return _GetTransform().Angle; }
            set 
            {
                RotateTransform rotateTransform = _GetTransform();
                // Clamped to -360..360 before comparing; 400 becomes 360 and -720 becomes -360.
                if (value > 360)
                    value = 360;
                if (value < -360)
                    value = -360;
                double angle = rotateTransform.Angle;
                if (value != angle)
                {
                    // The live transform is changed in place, so a clone must be taken first to
                    // keep the old angle for undo. A clone of the live object is passed as the new
                    // value.
                    RotateTransform oldRotateTransform = rotateTransform.Clone();
                    rotateTransform.Angle = value;
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.RenderTransformProperty, oldRotateTransform, rotateTransform.Clone());
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Brushes")]
        [DisplayName("Foreground")]
        [Description("Brush used to fill the foreground.")]
        [Editor(typeof(ColorEditor), typeof(ColorEditor))]
        public System.Windows.Media.Color Foreground
        {
            get
            {
                if (_TextBlock.Foreground == null)
                    return System.Windows.Media.Colors.Transparent;
                if (_TextBlock.Foreground is SolidColorBrush)
                {
                    SolidColorBrush brush = (_TextBlock.Foreground as SolidColorBrush);
                    return brush.Color;
                }

                // Reading a non-solid foreground replaces it with solid black on the TextBlock,
                // with no undo entry and no dirty flag.
                _TextBlock.Foreground = new SolidColorBrush(Colors.Black);
                return Colors.Black;
            }
            set
            {
                if (_TextBlock.Foreground is SolidColorBrush && value == (_TextBlock.Foreground as SolidColorBrush).Color)
                    return;
                // The previous brush is kept before replacement so undo gets the exact old object,
                // which may be null or non-solid.
                Brush oldBrush = _TextBlock.Foreground;
                _TextBlock.Foreground = new SolidColorBrush(value);
                UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.ForegroundProperty, oldBrush, _TextBlock.Foreground);
                Global.Static.NeedToSave = true;
            }
        }

        [Category("Brushes")]
        [DisplayName("Background")]
        [Description("Brush used to fill the background.")]
        [Editor(typeof(ColorEditor), typeof(ColorEditor))]
        public System.Windows.Media.Color Background
        {
            get
            {
                if (_TextBlock.Background == null)
                    return System.Windows.Media.Colors.Transparent;
                if (_TextBlock.Background is SolidColorBrush)
                {
                    SolidColorBrush brush = (_TextBlock.Background as SolidColorBrush);
                    return brush.Color;
                }

                // A non-solid background is also replaced with black, unlike
                // RectangleProperties.Fill, which reads as white and keeps the brush.
                _TextBlock.Background = new SolidColorBrush(Colors.Black);
                return Colors.Black;
            }
            set
            {
                // Same rule as Foreground: a null or non-solid background is always replaced by a
                // new solid brush.
                if (_TextBlock.Background is SolidColorBrush && value == (_TextBlock.Background as SolidColorBrush).Color)
                    return;
                Brush oldBrush = _TextBlock.Background;
                _TextBlock.Background = new SolidColorBrush(value);
                UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.BackgroundProperty, oldBrush, _TextBlock.Background);
                Global.Static.NeedToSave = true;
            }
        }

        [Category("Text")]
        [DisplayName("Text Wrapping")]
        [Description("How the TextBlock should wrap text.")]
        public TextWrapping TextWrapping
        {
            get { return _TextBlock.TextWrapping; }
            set
            {
                if (value != _TextBlock.TextWrapping)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.TextWrappingProperty, _TextBlock.TextWrapping, value);
                    _TextBlock.TextWrapping = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Text")]
        [DisplayName("Text Trimming")]
        [Description("Trimming behavior to employ when content overflows the content area.")]
        public TextTrimming TextTrimming
        {
            get { return _TextBlock.TextTrimming; }
            set
            {
                if (value != _TextBlock.TextTrimming)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.TextTrimmingProperty, _TextBlock.TextTrimming, value);
                    _TextBlock.TextTrimming = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Text")]
        [DisplayName("Text Alignment")]
        [Description("The horizontal alignment of text content.")]
        public virtual TextAlignment TextAlignment
        {
            get {
                return _TextBlock.TextAlignment;
            }
            set
            {
                if (value != _TextBlock.TextAlignment)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Controls.TextBlock.TextAlignmentProperty, _TextBlock.TextAlignment, value);
                    _TextBlock.TextAlignment = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Data")]
        [DisplayName("Data Source")]
        [Description("Text content.")]
        [Editor(typeof(BindablePropertyEditor), typeof(BindablePropertyEditor))]
        public BindableProperty Text
        {
            // The grid edits this object's members directly; those edits reach the TextBlock
            // through _Property_PropertyChanged.
            get { return _Property; }
            set
            {
                // The setter only swaps the reference and marks the document dirty; it does not
                // change the text or binding, and it does not attach the handler to the new
                // object.
                _Property = value;
                Global.Static.NeedToSave = true;
            }
        }

        [Category("Text")]
        [DisplayName("Shrink to Fit")]
        [Description("")]
        public virtual bool ShrinkToFit
        {
            // Always reads false, so the grid shows an unchecked box; setting true performs a
            // one-time conversion and setting false does nothing.
            get { return false; }
            set
            {
                if (!value)
                    return;
                // The conversion needs a Panel parent to swap children in; with any other parent,
                // nothing changes.
                if (!(_TextBlock.Parent is System.Windows.Controls.Panel parentPanel))
                    return;

                // The container takes over the text's explicit size; StretchDirection.DownOnly
                // means content is only scaled down, never up, and Stretch.Fill scales width and
                // height separately, so the aspect ratio can change.
                Viewbox pdfContainer = new Viewbox() { 
                    Width = _TextBlock.Width,
                    Height = _TextBlock.Height,
                    StretchDirection = StretchDirection.DownOnly,
                    Stretch = Stretch.Fill 
                };

                // The position is copied to the container before the TextBlock's own canvas values
                // are cleared below.
                Canvas.SetLeft(pdfContainer, Canvas.GetLeft(_TextBlock));
                Canvas.SetTop(pdfContainer, Canvas.GetTop(_TextBlock));

                // Size, max limits and the canvas position are cleared because the container now
                // holds the size and position. This lets the text measure at its natural size
                // while the Viewbox does the fitting.
                _TextBlock.ClearValue(FrameworkElement.WidthProperty);
                _TextBlock.ClearValue(FrameworkElement.HeightProperty);
                _TextBlock.ClearValue(FrameworkElement.MaxWidthProperty);
                _TextBlock.ClearValue(FrameworkElement.MaxHeightProperty);

                _TextBlock.ClearValue(Canvas.TopProperty);
                _TextBlock.ClearValue(Canvas.LeftProperty);

                // The TextBlock is removed from the panel before it becomes the Viewbox child,
                // because a WPF element can have only one logical parent at a time.
                parentPanel.Children.Remove(_TextBlock);
                pdfContainer.Child = _TextBlock;
                parentPanel.Children.Add(pdfContainer);

                // Selection is cleared because the element tree has changed.
                Global.Static.SelectedObject = null;
                Global.Static.NeedToSave = true;
            }
        }

        /// <summary>
        /// Handles edits to _Property: a Value change writes static text, and a FieldName change
        /// rebuilds or removes the binding.
        /// </summary>
        private void _Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_Property.Initialized)
                return;

            // The cast assumes Value holds a string; any other type throws here.
            if (e.PropertyName == "Value")
                _TextBlock.Text = (string)_Property.Value;
            else if (e.PropertyName == "FieldName")
            {
                // Any old binding is removed first so a static Text value or a new binding can
                // take its place.
                BindingOperations.ClearBinding(_TextBlock, System.Windows.Controls.TextBlock.TextProperty);
                // Initialized is false while the handler writes Value below, so any
                // PropertyChanged those writes raise returns early instead of re-entering this
                // branch.
                _Property.Initialized = false;
                if (string.IsNullOrEmpty(_Property.FieldName))
                {
                    // An empty field name turns the element back into static text, with the
                    // placeholder "Static Text" set on both the TextBlock and the property.
                    _Property.Value = _TextBlock.Text = "Static Text";
                }
                else
                {
                    // For FieldName "HireDate" with DataType.Date, this gives the path
                    // "DataObject.HireDate" with format "d" (short date); "f" and "t" give full
                    // date-time and short time, and other types get no format.
                    Binding binding = new Binding("DataObject." + _Property.FieldName);
                    if (_Property.FieldInfo != null)
                    {
                        switch (_Property.FieldInfo.DataType)
                        {
                            case DataType.Date:
                                binding.StringFormat = "d";
                                break;
                            case DataType.DateTime:
                                binding.StringFormat = "f";
                                break;
                            case DataType.Time:
                                binding.StringFormat = "t";
                                break;
                        }
                    }
                    BindingOperations.SetBinding(_TextBlock, System.Windows.Controls.TextBlock.TextProperty, binding);
                    _Property.Value = "Binded to [" + _Property.FieldName + "]";
                }
                // Runs before Initialized is restored, so any re-entry into this handler returns
                // early.
                _Property.SendChangedNotify("Value");
                // Dereferences Global.Static.SelectedObject, so a selection must exist; the tree
                // header then reads like "Text (Binded to [LastName])" or "Text (Static Text)".
                if (Global.Static.ObjectToTree.ContainsKey(Global.Static.SelectedObject.Element))
                    ((HeaderedItemsControl)Global.Static.ObjectToTree[Global.Static.SelectedObject.Element]).Header = string.Format("Text ({0})", _Property.Value);
                // Re-enabled last so that later edits in the grid are handled again.
                _Property.Initialized = true;
                UndoRedoManager.Instance.UpdateProperties();
                Global.Static.NeedToSave = true;
            }
        }

        private RotateTransform _GetTransform()
        {
            // A null result covers both no transform and a transform of another type; either way a
            // RotateTransform replaces it.
            RotateTransform transform = _TextBlock.RenderTransform as RotateTransform;
            if (transform == null)
            {
                // The new rotation starts at 0 degrees around the middle of the current rendered
                // size; before the first layout ActualWidth and ActualHeight are 0, so the centre
                // is (0, 0).
                transform = new RotateTransform(0, _TextBlock.ActualWidth / 2, _TextBlock.ActualHeight / 2);
                _TextBlock.RenderTransform = transform;
            }
            return transform;
        }

        protected void _ReInitTransformCenter()
        {
            // Forces layout so ActualWidth and ActualHeight reflect a size just set, before the
            // centre is computed from them.
            _TextBlock.UpdateLayout();
            RotateTransform rotateTransform = _GetTransform();
            rotateTransform.CenterX = _TextBlock.ActualWidth / 2;
            rotateTransform.CenterY = _TextBlock.ActualHeight / 2;
        }
    }
}
