/*
 * Settings panel for the MGI CCTV option: it reports its task type and feature flag, and its
 * Validate always returns true.
 */
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV;

public partial class MgiSettings : UserControl, ICCTVSettings, IValidateForm
{
    public ExTaskType TaskType => ExTaskType.CCTV;

    public OptionalFeatures Feature => OptionalFeatures.MGI;

    public MgiSettings()
    {
        InitializeComponent();
    }

    public bool Validate()
    {
        return true;
    }
}
