/*
 * Exposes a WPF Rectangle's geometry, canvas position, stacking order and colours as named,
 * categorised properties for a property grid, reading every value live from the wrapped shape.
 * Each setter follows one order: compare the new value with the shape's current value, pass the
 * old and new values to UndoRedoManager.Instance.ChangeSingleProperty, write the value to the
 * shape, then set Global.Static.NeedToSave. The old value must be read before the write, or the
 * undo entry would hold the new value twice. Colours are shown as plain Color values and are
 * turned into and out of SolidColorBrush objects on the shape.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using Badging.Designer.Helpers.Properties;

namespace Badging.Designer.Helpers
{
    [DisplayName("Rectangle")]
    public class RectangleProperties
    {
        /// <summary>
        /// The shape being edited; nothing is cached, so a change made to the shape elsewhere shows
        /// on the next read.
        /// </summary>
        protected System.Windows.Shapes.Rectangle rectangle;

        /// <summary>
        /// rect must not be null, because every accessor reads from it without a check.
        /// </summary>
        public RectangleProperties(System.Windows.Shapes.Rectangle rect)
        {
            rectangle = rect;
        }

        [Category("Layout")]
        [DisplayName("Radius X")]
        [Description("X-axis radius of the corners of the rectangle.")]
        [DefaultValue(0)]
        public double RadiusX
        {
            get { return rectangle.RadiusX; }
            set
            {
                // When the value is unchanged, no undo entry is recorded and the document is not
                // marked dirty.
                if (value != rectangle.RadiusX)
                {
                    // The current radius is passed as the old value before the assignment below
                    // overwrites it.
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.RadiusXProperty, rectangle.RadiusX, value);
                    rectangle.RadiusX = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }


        [Category("Layout")]
        [DisplayName("Radius Y")]
        [Description("Y-axis radius of the corners of the rectangle.")]
        [DefaultValue(0)]
        public double RadiusY
        {
            get { return rectangle.RadiusY; }
            set
            {
                if (value != rectangle.RadiusY)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.RadiusYProperty, rectangle.RadiusY, value);
                    rectangle.RadiusY = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Width")]
        [Description("Width of the text.")]
        public double Width
        {
            get { return rectangle.Width; }
            set
            {
                if (value != rectangle.Width)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.WidthProperty, rectangle.Width, value);
                    rectangle.Width = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Height")]
        [Description("Height of the text.")]
        public double Height
        {
            get { return rectangle.Height; }
            set
            {
                if (value != rectangle.Height)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.HeightProperty, rectangle.Height, value);
                    rectangle.Height = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Left")]
        [Description("Left position of the text.")]
        [TypeConverter(typeof(UnitConverter))]
        public double Left
        {
            // Canvas.GetLeft returns NaN when no Left has been set, and NaN never equals a number,
            // so the first set on such a shape always records an entry with NaN as the old value.
            get { return Canvas.GetLeft(rectangle); }
            set
            {
                double left = Canvas.GetLeft(rectangle);
                if (value != left)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.LeftProperty, left, value);
                    Canvas.SetLeft(rectangle, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Top")]
        [Description("Top position of the text.")]
        public double Top
        {
            get { return Canvas.GetTop(rectangle); }
            set
            {
                double top = Canvas.GetTop(rectangle);
                if (value != top)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.TopProperty, top, value);
                    // The stored value is rounded to one decimal place, but the undo entry
                    // receives the value as passed; setting 12.34 stores 12.3 while undo records
                    // 12.34.
                    Canvas.SetTop(rectangle, System.Math.Round(value, 1));
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Layout")]
        [DisplayName("Z-Index")]
        [Description("Z-order rendering behavior.")]
        public int ZIndex
        {
            get { return Panel.GetZIndex(rectangle); }
            set
            {
                // Values are clamped to the range -32768..32766 before comparing; 40000 becomes
                // 32766 and -50000 becomes -32768.
                if (value > 32766)
                    value = 32766;
                if (value < -32768)
                    value = -32768;
                int zIndex = Panel.GetZIndex(rectangle);
                if (value != zIndex)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Panel.ZIndexProperty, zIndex, value);
                    Panel.SetZIndex(rectangle, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }

        [Category("Brushes")]
        [DisplayName("Fill")]
        [Description("Brush used to fill the background.")]
        [Editor(typeof(ColorEditor), typeof(ColorEditor))]
        public System.Windows.Media.Color Fill
        {
            get
            {
                if (rectangle.Fill == null)
                    return System.Windows.Media.Colors.Transparent;
                if (rectangle.Fill is SolidColorBrush)
                {
                    SolidColorBrush brush = (rectangle.Fill as SolidColorBrush);
                    return brush.Color;
                }

                // A non-solid brush such as a gradient can't be shown as one colour, so it reads as
                // white and stays on the shape until a colour is set.
                return Colors.White;
            }
            set
            {
                // The set is skipped only when the current fill is solid and already has this
                // colour; a null or non-solid fill is always replaced, even by the colour its
                // getter reported.
                if (rectangle.Fill is SolidColorBrush && value == (rectangle.Fill as SolidColorBrush).Color)
                    return;
                SolidColorBrush brush = new SolidColorBrush(value);
                // The old brush object itself, which may be null or a gradient, goes to undo so
                // the exact previous fill can be restored.
                UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.FillProperty, rectangle.Fill, brush);
                rectangle.Fill = brush;
                Global.Static.NeedToSave = true;
            }
        }

        [Category("Brushes")]
        [DisplayName("Stroke")]
        [Description("Brush that specifies how the Shape outline is painted.")]
        [Editor(typeof(ColorEditor), typeof(ColorEditor))]
        public System.Windows.Media.Color Stroke
        {
            get
            {
                if (rectangle.Stroke == null)
                    return System.Windows.Media.Colors.Transparent;
                if (rectangle.Stroke is SolidColorBrush)
                {
                    SolidColorBrush brush = (rectangle.Stroke as SolidColorBrush);
                    return brush.Color;
                }

                // Same as Fill, but a non-solid stroke reads as black.
                return Colors.Black;
            }
            set
            {
                // Same rule as Fill: a null or non-solid stroke is always replaced by a new solid
                // brush.
                if (rectangle.Stroke is SolidColorBrush && value == (rectangle.Stroke as SolidColorBrush).Color)
                    return;
                SolidColorBrush brush = new SolidColorBrush(value);
                UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.StrokeProperty, rectangle.Stroke, brush);
                rectangle.Stroke = brush;
                Global.Static.NeedToSave = true;
            }
        }

        [Category("Brushes")]
        [DisplayName("Stroke Thickness")]
        [Description("Width of the Shape outline.")]
        public double StrokeThickness
        {
            get { return rectangle.StrokeThickness; }
            set
            {
                // There is no equality check here, so every set records an undo entry and marks
                // the document dirty, even when the thickness is unchanged.
                UndoRedoManager.Instance.ChangeSingleProperty(System.Windows.Shapes.Rectangle.StrokeThicknessProperty, rectangle.StrokeThickness, value);
                rectangle.StrokeThickness = value;
                Global.Static.NeedToSave = true;
            }
        }
    }
}
