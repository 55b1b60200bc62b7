/*
 * Describes a control that shows tenant, assigned and available lists as CollectionViewSource. Two
 * filters with a bool(object) signature match Predicate<object>, the type ICollectionView.Filter
 * takes. CurrentSelectMode names four selection modes.
 */
using System.Windows.Data;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public enum CurrentSelectMode
    {
        Door,
        Floor,
        DoorGroup,
        FloorGroup
    }
    public interface IGroupContol
    {
      
        CollectionViewSource TenantListSource { get; }
        CollectionViewSource AssignedListSource { get; }
        CollectionViewSource AvailableListSource { get; }

        bool AvailableListFilter(object Item);
        bool AssignedListFilter(object Item);

    }
}
