/*
 * Implements ICardholderControl by forwarding tenant-loaded status and validation to an optional
 * Card, while image, reset and user-field operations do nothing and identification data comes from
 * a single IdentificationControlFake created in the constructor.
 */
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.BLOB;

namespace GalleLin.Ultra.UI.Cardholders;
public class CardholderControlFake : ICardholderControl
{
    IdentificationControlFake fake;
    public CardholderControlFake()
    {
        fake = new IdentificationControlFake();
    }
    public Card? CardControl { get; set; }
    /// <summary>
    /// With no Card set, reads give false and writes are dropped.
    /// </summary>
    public bool IsTenantsLoaded { get => CardControl?.IsTenantsLoaded ?? false; set { if (CardControl is not null) CardControl.IsTenantsLoaded = value; } }
    public void AcceptChanges()
    {
    }

    public IIdentificationControl IdentificationControl => fake;
    public FrameworkElement? Element => CardControl;

    public Task LoadImage(CardholderImage image)
    {
        return Task.CompletedTask;
    }

    public void ReloadUserFields()
    {
    }

    public void RemoveImageFiles()
    {
    }

    public void Reset()
    {
    }

    public void ResetImages()
    {
    }

    public bool Validate()
    {
        // Without a Card, validation succeeds.
        return CardControl?.Validate() ?? true;
    }
}
