/*
 * Holds an alarm sound's metadata, with each setter going through BaseClass.Set. Change notices
 * therefore fire only for new values, and during an edit started by BeginEdit any such change,
 * including IsNew or IsSaved, sets HasChanges.
 */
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

    /// <summary>
    /// Changing Revision, for example from 3 to 4 while an edit is open, raises PropertyChanged for
    /// Revision and marks the sound changed like any other field.
    /// </summary>
    private int revision;
    public int Revision
    {
        get { return revision; }
        set { Set(ref revision, value); }
    }


    private GalleLin.Common.HardwareType hardwareTypeID;
    public GalleLin.Common.HardwareType HardwareTypeID
    {
        get { return hardwareTypeID; }
        set { Set(ref hardwareTypeID, value); }
    }

    private bool isNew;
    public bool IsNew
    {
        get { return isNew; }
        set { Set(ref isNew, value); }
    }

    private bool isSaved;
    public bool IsSaved
    {
        get { return isSaved; }
        set { Set(ref isSaved, value); }
    }

    private System.Guid objectGuid;
    public System.Guid ObjectGuid
    {
        get { return objectGuid; }
        set { Set(ref objectGuid, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }

    private int originatorID;
    public int OriginatorID
    {
        get { return originatorID; }
        set { Set(ref originatorID, value); }
    }

    private object source;
    public object Source
    {
        get { return source; }
        set { Set(ref source, value); }
    }

    /// <summary>
    /// Assigning false while the flag is already false changes nothing, because Set returns early
    /// on equal values.
    /// </summary>
    private bool specifiedCategory;
    public bool SpecifiedCategory
    {
        get { return specifiedCategory; }
        set { Set(ref specifiedCategory, value); }
    }
}
