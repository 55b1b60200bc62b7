/*
 * Exposes a WPF ComboBox on a canvas to a property grid. Each layout setter skips unchanged
 * values, passes the dependency property with its old and new value to
 * UndoRedoManager.Instance.ChangeSingleProperty, writes the control and sets
 * Global.Static.NeedToSave. Left, Top and ZIndex are attached properties, so their old value is
 * read before the write. FieldName instead maps a "##"-prefixed name to a SelectedValue binding on
 * a DataObject path and then calls UpdateProperties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;


namespace Badging.Designer.Helpers
{
    [DisplayName("ComboBox")]
    class ComboBoxProperties
    {
        /// <summary>
        /// Every getter and setter works on this one control directly, so the grid shows its live
        /// state.
        /// </summary>
        protected ComboBox comboBox;

        public ComboBoxProperties(ComboBox comboBox)
        {
            this.comboBox = comboBox;
        }

        [Category("Layout")]
        [DisplayName("Width")]
        [Description("Width of the text.")]
        public double Width
        {
            get { return comboBox.Width; }
            set
            {
                if (value != comboBox.Width)
                {
                    // Called before the assignment so the Width handed over is still the old one.
                    UndoRedoManager.Instance.ChangeSingleProperty(ComboBox.WidthProperty, comboBox.Width, value);
                    comboBox.Width = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Height")]
        [Description("Height of the text.")]
        public double Height
        {
            get { return comboBox.Height; }
            set
            {
                if (value != comboBox.Height)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(ComboBox.HeightProperty, comboBox.Height, value);
                    comboBox.Height = value;
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Left")]
        [Description("Left position of the text.")]
        public double Left
        {
            get { return Canvas.GetLeft(comboBox); }
            set
            {
                // Canvas.GetLeft gives NaN when Left was never set, and NaN compares unequal to
                // itself, so such a first set always passes the check.
                var oldValue = Canvas.GetLeft(comboBox);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.LeftProperty, oldValue, value);
                    Canvas.SetLeft(comboBox, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Top")]
        [Description("Top position of the text.")]
        public double Top
        {
            get { return Canvas.GetTop(comboBox); }
            set
            {
                var oldValue = Canvas.GetTop(comboBox);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Canvas.TopProperty, oldValue, value);
                    Canvas.SetTop(comboBox, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Layout")]
        [DisplayName("Z-Index")]
        [Description("Z-order rendering behavior.")]
        public int ZIndex
        {
            get { return Panel.GetZIndex(comboBox); }
            set
            {
                // Clamps to 32766 at most and -32768 at least before comparing: 40000 becomes
                // 32766 and -50000 becomes -32768, so an out-of-range entry equal to the clamped
                // current index changes nothing.
                if (value > Int16.MaxValue - 1) value = Int16.MaxValue - 1;
                if (value < Int16.MinValue) value = Int16.MinValue;

                var oldValue = Panel.GetZIndex(comboBox);
                if (value != oldValue)
                {
                    UndoRedoManager.Instance.ChangeSingleProperty(Panel.ZIndexProperty, oldValue, value);
                    Panel.SetZIndex(comboBox, value);
                    Global.Static.NeedToSave = true;
                }
            }
        }
        [Category("Data")]
        [DisplayName("Field Name")]
        [Description("Field Name controlled by combobox")]
        [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(Properties.LookupFieldsSource))]
        public string FieldName
        {
            get
            {
                // Without a SelectedValue binding the field reads as empty; a path such as
                // DataObject.Name shows as ##Name, with every "DataObject." occurrence removed.
                Binding b = BindingOperations.GetBinding(comboBox, ComboBox.SelectedValueProperty);
                if (b == null) return "";
                return "##" + BindingOperations.GetBinding(comboBox, ComboBox.SelectedValueProperty).Path.Path.Replace("DataObject.", "");
            }
            set
            {
                // The list shows each item's DisplayName member while SelectedValue carries its
                // Value member.
                comboBox.DisplayMemberPath = "DisplayName";
                comboBox.SelectedValuePath = "Value";
                // Substring(2) drops the two-character prefix the getter adds, so ##Name binds to
                // DataObject.Name; a null or one-character value throws here before NeedToSave is
                // set.
                var binding = new Binding("DataObject." + value.Substring(2));
                BindingOperations.SetBinding(comboBox, ComboBox.SelectedValueProperty, binding);
                Global.Static.NeedToSave = true;

                // Unlike the layout setters, no old/new pair goes to ChangeSingleProperty, and the
                // binding is replaced even when the name is unchanged.
                UndoRedoManager.Instance.UpdateProperties();
            }
        }
    }
}
