/*
 * Holds one card format for editing and for the web service. CardFormatType and AssaAbloy go
 * through Set, so they notify and, while an edit is open, mark HasChanges. The DCD sizes live in a
 * nested DCDFormat that three flat properties expose for binding. The DCD, Assa Abloy and Mercury
 * settings sit side by side, and changing CardFormatType clears none of them.
 */
using GalleLin.Common;
using Newtonsoft.Json;
using AssaFormat = GalleLin.Common.AssaAbloy.CardFormat;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A card format: its type and the settings of the DCD, Assa Abloy or Mercury format it stands for.
/// </summary>
public class CardFormat : BaseClass
{
    private CardFormatType cardFormatType;
    public CardFormatType CardFormatType
    {
        get { return cardFormatType; }
        set { Set(ref cardFormatType, value); }
    }

    private AssaFormat assaAbloy;
    public AssaFormat AssaAbloy
    {
        get { return assaAbloy; }
        set { Set(ref assaAbloy, value); }
    }

    /// <summary>
    /// The DCD sizes; DCDFacilitySize, DCDUserSize and DCDCardFormat are the screen's view of it.
    /// </summary>
    public DCDFormat DCD { get; set; } = new();

    /// <summary>
    /// Newtonsoft's JsonIgnore keeps these wrappers out of the JSON, so the sizes travel once,
    /// inside DCD. Each setter writes into DCD and raises PropertyChanged under its own name
    /// without going through Set, and it throws if DCD was set to null.
    /// </summary>
    [JsonIgnore]
    public byte DCDFacilitySize
    {
        get { return DCD.FacilityIDSize; }
        set { DCD.FacilityIDSize = value; RaisePropertyChanged(); }
    }

    [JsonIgnore]
    public byte DCDUserSize
    {
        get { return DCD.UserIDSize; }
        set { DCD.UserIDSize = value; RaisePropertyChanged(); }
    }

    [JsonIgnore]
    public string DCDCardFormat
    {
        get { return DCD.CardFormatString; }
        set { DCD.CardFormatString = value; RaisePropertyChanged(); }
    }

    /// <summary>
    /// The Mercury fields are auto-properties, so changing them raises no PropertyChanged and does
    /// not set HasChanges.
    /// </summary>
    public short MercuryFacilityCode { get; set; }
    public byte MercuryIDOffset { get; set; }
    public byte MercuryFlagByte { get; set; }
    public byte MercuryMinimumBits { get; set; }
    public byte MercuryMaximumBits { get; set; }
    public byte MercuryEvenParityLength { get; set; }
    public byte MercuryEvenParityStart { get; set; }
    public byte MercuryOddParityLength { get; set; }
    public byte MercuryOddParityStart { get; set; }
    public byte MercuryFacilityCodeLength { get; set; }
    public byte MercuryFacilityCodeStart { get; set; }
    public byte MercuryCardCodeLength { get; set; }
    public byte MercuryCardCodeStart { get; set; }
    public byte MercuryIssueCodeLength { get; set; }
    public byte MercuryIssueCodeStart { get; set; }

    public class DCDFormat
    {
        public byte FacilityIDSize { get; set; }
        public byte UserIDSize { get; set; }
        public string CardFormatString { get; set; }
    }
}
