using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD;

/// <summary>
/// An alarm input of a DCD elevator.
/// </summary>
public class DCDElevatorAlarm : BaseClass
{
    private byte number;
    public byte Number
    {
        get { return number; }
        set { Set(ref number, value); }
    }

}
