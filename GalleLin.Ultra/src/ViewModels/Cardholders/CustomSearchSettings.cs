using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.Cardholders
{
    /// <summary>
    /// The custom cardholder search settings as the settings screen edits them: the saved
    /// customer option (its ID and Description) in a tree-form object.
    /// </summary>
    public class CustomSearchSettings : BaseHardwareClass
    {
    }
}
