using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.AlarmEventDefinition;

/// <summary>
/// An output or input in the alarm definitions' combos. It stands equal to the definition's
/// InputObject/OutputObject of the same ID and object type, so the combo finds it as the selected value.
/// </summary>
public class ComboItem : BaseHardwareClass
{
    public ComboItem(BaseHardwareClass item)
    {
        CommonMapper.ValueTypeMap(item, this);
    }

    public override bool Equals(object obj)
    {
        return obj is BaseHardwareClass other && other.ID == ID && other.ObjectType == ObjectType;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(ID, ObjectType);
    }
}
