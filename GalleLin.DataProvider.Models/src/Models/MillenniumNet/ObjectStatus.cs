namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Статус объекта
/// </summary>
public class ObjectStatus : ObjectStatusOnLine
{
    /// <summary>
    /// Наименование категории события 
    /// </summary>
    public string CategoryName { get; set; }

    /// <summary>
    /// Наименование события 
    /// </summary>
    public string EventName { get; set; }
}
