using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

/// <summary>
/// A sound played for an alarm; Description holds the file uploaded with it, Revision counts the uploads.
/// </summary>
public class AlarmSound : BaseClass
{
    private string description;
    public string Description
    {
        get { return description; }
        set { Set(ref description, value); }
    }

    private int revision;
    public int Revision
    {
        get { return revision; }
        set { Set(ref revision, value); }
    }

}
