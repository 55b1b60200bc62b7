using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A cardholder group known to the face recognition.
/// </summary>
public class FaceRecognitionCardholderGroup : BaseClass
{
    private int groupID;
    public int GroupID
    {
        get { return groupID; }
        set { Set(ref groupID, value); }
    }

    /// <summary>
    /// A copy of the group, typed (the group edit dialog takes one).
    /// </summary>
    public override FaceRecognitionCardholderGroup Clone()
    {
        return (FaceRecognitionCardholderGroup)base.Clone();
    }
}
