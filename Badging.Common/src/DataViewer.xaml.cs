/*
 * Hosts a single element in ContentHolder, either the form template loaded from a resource or a
 * control supplied by the caller. Each load clears ContentHolder first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

#region System
using System.Windows.Markup;
#endregion

using GalleLin.ClientCommon;
using Badging.Common.Helpers;

namespace Badging.Common
{
    public partial class DataViewer : UserControl
    {
        public DataViewer()
        {
            InitializeComponent();
        }

        public void LoadEmpty()
        {
            Border b = ContentHelper.LoadSideFromResource("DataFormTemplate.xaml");
            this.ContentHolder.Children.Clear();
            this.ContentHolder.Children.Add(b);
            
            // In WPF, NaN width and height mean automatic sizing, so this drops any fixed size on
            // ContentHolder. Load does not reset these sizes.
            this.ContentHolder.Width = double.NaN;
            this.ContentHolder.Height = double.NaN;
        }

        public void Load(ContentControl control)
        {
            this.ContentHolder.Children.Clear();
            this.ContentHolder.Children.Add(control);
        }
    }
}
