/*
 * Asynchronously verifies the support agreement for a given owner WPF Window.
 */
using System.Threading.Tasks;
using System.Windows;

namespace GalleLin.Ultra.Interfaces
{
    public interface ISupportAgreementHelper
    {
        Task VerifySupportAgreement(Window owner);
    }
}
