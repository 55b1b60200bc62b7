using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Статус объекта 
/// </summary>
public class ObjectStatusOnLine
{
    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public int ObjectID { get; set; }

    /// <summary>
    /// Идентификатор типа объекта
    /// </summary>
    public ObjectType ObjectTypeID { get; set; }

    /// <summary>
    /// Дата/время формирования события изменения состояния
    /// </summary>
    public DateTime StatusDateTime { get; set; }

    /// <summary>
    /// Идентификатор категории события
    /// </summary>
    public EventStateIDs EventCategoryID { get; set; }

    /// <summary>
    /// Идентификатор типа события
    /// </summary>
    public short EventTypeID { get; set; }
}
