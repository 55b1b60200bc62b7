/*
 * Digital Watchdog panel in the CCTV settings: it names its external task type and its optional
 * feature. Validate always returns true, so this panel never blocks the form from being accepted.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using Window = System.Windows.Window;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for DigitalWatchdogSettings.xaml
    /// </summary>
    public partial class DigitalWatchdogSettings : UserControl, ICCTVSettings, IValidateForm
    {
        public DigitalWatchdogSettings()
        {
            InitializeComponent();
        }

        public ExTaskType TaskType => ExTaskType.DigitalWatchDog;
        public OptionalFeatures Feature => OptionalFeatures.DigitalWatchDog;

        public bool Validate()
        {
            return true;
        }
    }
}
