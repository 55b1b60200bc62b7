/*
 * Contract for the control that edits one cardholder: resetting state and images, validating,
 * reloading custom fields, loading an image asynchronously, committing changes, and exposing its
 * identification sub-control and WPF element.
 */
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.BLOB;

namespace GalleLin.Ultra.UI.Cardholders
{
    public interface ICardholderControl
    {
        void ResetImages();

        void Reset();

        bool Validate();

        void ReloadUserFields();

        Task LoadImage(CardholderImage image);

        bool IsTenantsLoaded { get; set; }

        IIdentificationControl IdentificationControl { get; }

        FrameworkElement Element { get;}

        void AcceptChanges();
    }
}
