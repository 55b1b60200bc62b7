namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Соответствие id карты системы id карты MobileLockOne
/// </summary>
public class MobileLockOneEKeyMapItem
{
    /// <summary>
    /// Id карты системы
    /// </summary>
    public int CardID { get; set; }
    
    /// <summary>
    /// Id карты MobileLockOne
    /// </summary>
    public int LockEKeyID { get; set; }

    /// <summary>
    /// Переопределение <see cref="object.ToString()"/>
    /// </summary>
    public override string ToString()
    {
        // Gives "CardID<->LockEKeyID", for example "5<->1042".
        return $"{CardID}<->{LockEKeyID}";
    }

    /// <summary>
    /// Формат для вывода строкой таблицы
    /// </summary>
    /// <returns>строка для вывода</returns>
    public string AsRow()
    {
        // Each ID is right-aligned to width 10 so table rows line up. Longer values push the
        // separator out of line.
        return CardID.ToString().PadLeft(10) + " | " + LockEKeyID.ToString().PadLeft(10);
    }

}
