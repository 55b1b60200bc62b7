/*
 * Shows one badge side inside ContentHolder and lets the zoom slider scale it. Both loaders
 * replace the hosted content with a Border and then read RootCanvas out of that Border's
 * ContentControl child. Load takes its markup from a file on disk, and LoadEmpty takes it from a
 * resource template. The zoom handlers only set ZoomSlider.Value. ShowFit reads the RootCanvas
 * size, so one of the loaders must have run first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


#region System
using System.Windows.Markup;
using System.IO;
#endregion

using GalleLin.ClientCommon;
using Badging.Common.Helpers;
using Global = Badging.DataProvider.Common.Global;

namespace Badging.Common
{
    public partial class SideViewer : UserControl
    {
        public SideViewer()
        {
            InitializeComponent();
        }

        #region Props
        public Border RootBorder { get; private set; }
        public Canvas RootCanvas { get; private set; }
        #endregion

        #region Events
        private void Show11_Click(object sender, RoutedEventArgs e)
        {
            this.ZoomSlider.Value = 1;
        }

        private void ShowFit_Click(object sender, RoutedEventArgs e)
        {
            // Leaves a 10-unit margin on each axis. For example, a 410 by 310 holder with a 200 by
            // 100 canvas gives scales of 2 and 3. The smaller scale, 2, is used so the whole
            // canvas fits.
            double availableWidth = this.ContentHolder.ActualWidth - 10;
            double availableHeight = this.ContentHolder.ActualHeight - 10;

            double scaleX = availableWidth / this.RootCanvas.Width;
            double scaleY = availableHeight / this.RootCanvas.Height;

            this.ZoomSlider.Value = Math.Min(scaleX, scaleY);
        }
        #endregion

        #region Methodes
        public void LoadEmpty()
        {
            this.RootBorder = ContentHelper.LoadSideFromResource("BageTemplate.xaml");

            this.ContentHolder.Children.Clear();
            this.ContentHolder.Children.Add(this.RootBorder);

            // Uses "as" casts, so RootCanvas is null if the template's child is not a
            // ContentControl or its content is not a Canvas.
            this.RootCanvas = (this.RootBorder.Child as ContentControl).Content as Canvas;
        }

        /// <summary>
        /// Reads the file, passes its text through FileLinkPrepare, writes the result back to the
        /// same path, and then parses that file as XAML.
        /// </summary>
        public void Load(string fileName)
        {
            ContentControl cont;

            string template = "";
            using (var sr = new StreamReader(fileName))
            {
                template = sr.ReadToEnd();
            }

            template = Global.Static.CommonHelper.FileLinkPrepare(template);

            // The file is deleted and rewritten, so after this call it holds the prepared text in
            // place of what was read.
            File.Delete(fileName);
            using (var sw = new StreamWriter(fileName))
            {
                sw.Write(template);
            }

            using (var sr = new StreamReader(fileName))
            using (var reader = System.Xml.XmlReader.Create(sr))
            {
                // XamlReader builds the object tree. cont is null if the root element is not a
                // ContentControl.
                cont = System.Windows.Markup.XamlReader.Load(reader) as ContentControl;
            }
            ContentHelper.ModifyImageControl(cont, false);

            // Wraps the loaded control for display at the card size from the project properties,
            // and the resulting Border becomes RootBorder.
            this.RootBorder = ContentHelper.PrepareControl(cont, Global.Static.ProjectProperties.CardSize);

            this.ContentHolder.Children.Clear();
            this.ContentHolder.Children.Add(this.RootBorder);

            this.RootCanvas = (this.RootBorder.Child as ContentControl).Content as Canvas;
        }
        #endregion
    }
}
