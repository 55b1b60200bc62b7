/*
 * Internal contract, visible only inside this assembly, whose single Validate method returns a
 * bool.
 */
namespace GalleLin.Ultra.Interfaces
{
    internal interface IValidateForm
    {
        bool Validate();
    }
}
