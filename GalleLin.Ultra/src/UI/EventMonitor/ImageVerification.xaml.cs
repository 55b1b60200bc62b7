using System;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.EventMonitor
{
    /// <summary>
    /// The popup of one image verification entry (ImageVerificationHelper opens it when the entries
    /// are shown as windows): the entry's control, and the helper told when the window closes.
    /// </summary>
    public partial class ImageVerification : ThemedWindow
    {
        private readonly Controls.ImageVerification control;
        private readonly Action<ImageVerification> closed;

        public ImageVerification(Controls.ImageVerification control, GlobalData globalData, ImageVerificationData data, Action<ImageVerification> closed)
        {
            this.control = control;
            this.closed = closed;
            InitializeComponent();
            ControlHolder.Content = control;
            DataContext = data;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            control.RemoveOnCloseEvent();
            closed?.Invoke(this);
        }
    }
}
