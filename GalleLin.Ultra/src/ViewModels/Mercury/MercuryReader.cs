/*
 * Holds one Mercury reader's settings as properties whose setters all pass the backing field and
 * new value to the base class's Set. CardFormats is a replaceable observable collection that is
 * also exposed as a plain sequence for views.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.Mercury;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.ViewModels.Mercury;

/// <summary>
/// A Mercury reader, with its six card formats.
/// </summary>
public class MercuryReader : BaseHardwareOnControllerClass
{
    private int number;
    public int Number
    {
        get { return number; }
        set { Set(ref number, value); }
    }

    private int sio;
    public int Sio
    {
        get { return sio; }
        set { Set(ref sio, value); }
    }

    private int channel;
    public int Channel
    {
        get { return channel; }
        set { Set(ref channel, value); }
    }

    private MRModel mRModelID;
    public MRModel MRModelID
    {
        get { return mRModelID; }
        set { Set(ref mRModelID, value); }
    }

    private int readerTechnologyID;
    public int ReaderTechnologyID
    {
        get { return readerTechnologyID; }
        set { Set(ref readerTechnologyID, value); }
    }

    private OfflineReaderMode offlineReaderMode;
    public OfflineReaderMode OfflineReaderMode
    {
        get { return offlineReaderMode; }
        set { Set(ref offlineReaderMode, value); }
    }

    /// <summary>
    /// Starts as an empty collection rather than null, and the setter can swap in a whole new
    /// collection.
    /// </summary>
    private ObservableCollection<CardFormat> cardFormats = new();
    public ObservableCollection<CardFormat> CardFormats
    {
        get { return cardFormats; }
        set { Set(ref cardFormats, value); }
    }

    /// <summary>
    /// Skipped by Newtonsoft.Json, so only CardFormats carries the formats when the reader is
    /// serialized. It returns the same collection object, not a copy.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public IEnumerable<CardFormat> CardFormatsView => CardFormats;
}
