namespace PelvoMex.DTC;

public class DTCID
{
    public int Value { get; }

    public int CategoryID { get; }
    /// <summary>
    /// Casting a value with no matching enum member still succeeds and simply shows as its number.
    /// </summary>
    public DTCCategory Category => (DTCCategory)(byte)this.CategoryID;

    public int TypeID { get; }
    /// <summary>
    /// DTCType members carry their category in the high nibble, e.g. category 7, type 1 is 0x71.
    /// </summary>
    public DTCType Type => (DTCType)(byte)((this.CategoryID << 4) | this.TypeID);

    public int SourceID { get; }
    public DTCSource Source => (DTCSource)(byte)this.SourceID;

    public int Enumeration { get; }

    /// <summary>
    /// Splits a diagnostic code by bit fields: category bits 20-23, type bits 16-19, source bits
    /// 8-15, enumeration bits 4-7; the low 4 bits and bits above 23 are ignored.
    /// </summary>
    public DTCID(int dtcID)
    {
        this.Value = dtcID;
        // Example: 0x711230 gives category 7, type 1, source 0x12 and enumeration 3.
        this.CategoryID = (this.Value & 0xF00000) >> 20;
        this.TypeID = (this.Value & 0x0F0000) >> 16;
        this.SourceID = (this.Value & 0x00FF00) >> 8;
        this.Enumeration = (this.Value & 0x0000F0) >> 4;
    }
}
