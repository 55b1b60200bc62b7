using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Badging.DataProvider.Common;
using Microsoft.Win32;

namespace Badging.Designer.Helpers.Properties
{
    /// <summary>
    /// Edits an image's BindableProperty: the image fields of the data provider, or a picture
    /// file chosen from disk as the fixed image.
    /// </summary>
    public class ImageSourcePropertyEditor : BindablePropertyEditor
    {
        protected override IEnumerable<FieldInfo> GetFields()
        {
            return base.GetFields().Where(f => f.DataType == DataType.Image);
        }

        protected override FrameworkElement CreateValueEditor(BindableProperty property)
        {
            var button = new Button { Content = "Browse..." };
            button.Click += (sender, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All files|*.*" };
                if (dialog.ShowDialog() == true)
                    property.Value = dialog.FileName;
            };
            return button;
        }
    }
}
