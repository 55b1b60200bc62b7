using System.Windows.Controls;
using GalleLin.Common.Mercury;

namespace GalleLin.Ultra.Controls;

/// <summary>
/// The address of a Mercury input, output, door or reader on its board: the board model (MRModelID),
/// SIO, channel and number of the DataContext.
/// </summary>
public partial class MercuryMRAddress : UserControl
{
    public MercuryMRAddress()
    {
        InitializeComponent();
        ModelList.ItemsSource = Enum.GetValues<MRModel>();
    }

    /// <summary>
    /// True when the SIO, channel and number typed in were taken by the DataContext.
    /// </summary>
    public bool Validate()
    {
        return !Validation.GetHasError(SioBox) && !Validation.GetHasError(ChannelBox) && !Validation.GetHasError(NumberBox);
    }
}
