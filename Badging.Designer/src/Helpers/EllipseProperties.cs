/*
 * Presents a WPF Ellipse to a property grid in the same way ComboBoxProperties handles its
 * control. Layout and brush setters skip unchanged values, pass the dependency property with old
 * and new value to UndoRedoManager.Instance.ChangeSingleProperty, then write the ellipse and set
 * Global.Static.NeedToSave. Brushes are edited as plain Colors through ColorEditor, so only
 * SolidColorBrush fills and strokes round-trip; the getters overwrite any other brush with a solid
 * one.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using Badging.Designer.Helpers.Properties;


namespace Badging.Designer.Helpers
{
    [DisplayName("Ellipse")]
    public class EllipseProperties
    {
        /// <summary>
        /// Holds the Ellipse despite its name; every member reads and writes this one instance.
        /// </summary>
        protected System.Windows.Shapes.Ellipse rectangle;

        public EllipseProperties(Ellipse rectangle)
        {
            this.rectangle = rectangle;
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
                    // Rectangle.WidthProperty is the inherited FrameworkElement.WidthProperty, the
                    // same dependency property the ellipse's Width uses.
                    UndoRedoManager.Instance.ChangeSingleProperty(Rectangle.WidthProperty, rectangle.Width, value);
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
                    UndoRedoManager.Instance.ChangeSingleProperty(Rectangle.HeightProperty, rectangle.Height, value);
                    rectangle.Height = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Left")]
        [Description("Left position of the text.")]
        public double Left
        {
            get { return Canvas.GetLeft(rectangle); }
            set
            {
                // GetLeft gives NaN for an unset Left, and NaN is unequal to itself, so the first
                // set always passes the check.
                var oldValue = Canvas.GetLeft(rectangle);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.LeftProperty, oldValue, value);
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
                var oldValue = Canvas.GetTop(rectangle);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.TopProperty, oldValue, value);
                    Canvas.SetTop(rectangle, value);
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
                // Same clamp as the combo box: at most 32766, at least -32768, applied before
                // comparing with the current index.
                if (value > Int16.MaxValue - 1) value = Int16.MaxValue - 1;
                if (value < Int16.MinValue) value = Int16.MinValue;

                var oldValue = Panel.GetZIndex(rectangle);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Panel.ZIndexProperty, oldValue, value);
                    Panel.SetZIndex(rectangle, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Brushes")]
        [DisplayName("Fill")]
        [Description("Brush used to fill the background.")]
        [Editor(typeof(Properties.ColorEditor), typeof(Properties.ColorEditor))]
        public Color Fill
        {
            get
            {
                // A null Fill shows as Transparent; a solid brush shows its own Color.
                if (rectangle.Fill == null) return Colors.Transparent;
                if (rectangle.Fill is SolidColorBrush) return (rectangle.Fill as SolidColorBrush).Color;

                // Any other brush, such as a gradient, is overwritten with white during a read,
                // without going through UndoRedoManager or setting NeedToSave, so the editor has a
                // Color to show.
                rectangle.Fill = new SolidColorBrush(Colors.White);
                return Colors.White;
            }
            set
            {
                // Applies whenever the current Fill is not a SolidColorBrush, null included, so
                // choosing Transparent over a null Fill still installs a solid Transparent brush;
                // the old value handed over is the Brush, the new one a Color.
                if (!(rectangle.Fill is SolidColorBrush) || value != (rectangle.Fill as SolidColorBrush).Color)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Shape.FillProperty, rectangle.Fill, value);
                    rectangle.Fill = new SolidColorBrush(value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Brushes")]
        [DisplayName("Stroke")]
        [Description("Brush that specifies how the Shape outline is painted.")]
        [Editor(typeof(Properties.ColorEditor), typeof(Properties.ColorEditor))]
        public Color Stroke
        {
            get 
            {
                if (rectangle.Stroke == null) return Colors.Transparent;
                if (rectangle.Stroke is SolidColorBrush) return (rectangle.Stroke as SolidColorBrush).Color;

                // Mirrors Fill, except that a non-solid stroke becomes black rather than white.
                rectangle.Stroke = new SolidColorBrush(Colors.Black);
                return Colors.Black;
            }
            set
            {              
                if (!(rectangle.Stroke is SolidColorBrush) || value != (rectangle.Stroke as SolidColorBrush).Color)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Shape.StrokeProperty, rectangle.Stroke, value);
                    rectangle.Stroke = new SolidColorBrush(value);
                    Global.Static.NeedToSave = true;
                }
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
                // No equality check here: setting the same thickness still calls
                // ChangeSingleProperty and marks the document as needing a save.
                UndoRedoManager.Instance.ChangeSingleProperty(Shape.StrokeThicknessProperty, rectangle.StrokeThickness, value);
                rectangle.StrokeThickness = value;
                Global.Static.NeedToSave = true;
            }
        }
    }
}
