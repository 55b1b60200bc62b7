/*
 * Contract for editable models: an ID and names, change tracking via HasChanges and
 * IEditableObject, Clone, and a saving check.
 */
using System.ComponentModel;

namespace GalleLin.ClientCommon.WebServiceModels.Interfaces
{
    public interface IBaseClass : IEditableObject
    {
        int ID { get; set; }
        string Name { get; set; }
        string NameWithParent { get; set; }
        bool HasChanges { get; }

        BaseClass Clone();

        bool AskForSaving();
    }
}
