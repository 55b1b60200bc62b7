namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Соответствие id карты системы id карты NetLock
/// </summary>
public class MobileLockOneCardMapItem
{
    /// <summary>
    /// Id карты системы
    /// </summary>
    public int CardID { get; set; }
    
    /// <summary>
    /// Id карты NetLock
    /// </summary>
    public int LockCardID { get; set; }

    /// <summary>
    /// Переопределение <see cref="object.ToString()"/>
    /// </summary>
    public override string ToString()
    {
        // Gives "CardID<->LockCardID", for example "5<->1042".
        return $"{CardID}<->{LockCardID}";
    }

    /// <summary>
    /// Формат для вывода строкой таблицы
    /// </summary>
    /// <returns>строка для вывода</returns>
    public string AsRow()
    {
        // Each ID is padded to width 10 so rows line up in a table. Longer numbers widen the
        // column instead of being cut.
        return CardID.ToString().PadLeft(10) + " | " + LockCardID.ToString().PadLeft(10);
    }

}
