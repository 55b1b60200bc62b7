/*
 * Adds a FENRIVEX tag to a hardware door model, as an integer label and a string hash.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A door with its FENRIVEX tag.
/// </summary>
public class FENRIVEXDoor : BaseHardwareClass
{
    /// <summary>
    /// Both tag values are stored through the base Set helper.
    /// </summary>
    private int tagLabel;
    public int TagLabel
    {
        get { return tagLabel; }
        set { Set(ref tagLabel, value); }
    }

    private string tagHash;
    public string TagHash
    {
        get { return tagHash; }
        set { Set(ref tagHash, value); }
    }

}
