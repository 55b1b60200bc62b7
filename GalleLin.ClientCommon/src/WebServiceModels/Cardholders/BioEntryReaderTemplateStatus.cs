namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// The enrolment state of a card's fingerprint templates and of the BioEntry readers holding them.
/// </summary>
public class BioEntryReaderTemplateStatus
{
    public List<BioEntryTemplateStatus> TemplateStatus { get; set; } = [];
    public List<BioEntryReaderStatus> ReaderStatus { get; set; } = [];
}

/// <summary>
/// A fingerprint template (ID is the template number) and its status.
/// </summary>
public class BioEntryTemplateStatus : BaseClass
{
    private byte status;
    public byte Status
    {
        get { return status; }
        set { Set(ref status, value); }
    }
}

/// <summary>
/// A BioEntry reader (ID is the reader's ID) and the card's status on it.
/// </summary>
public class BioEntryReaderStatus : BaseClass
{
    private byte status;
    public byte Status
    {
        get { return status; }
        set { Set(ref status, value); }
    }
}
