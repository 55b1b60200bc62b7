namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Этаж лифта
/// </summary>
public class MercuryFloor
{
    /// <summary>
    /// Имя этажа
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Идентификатор лифта
    /// </summary>
    public int ElevatorID { get; set; }

    /// <summary>
    /// Номер этажа
    /// </summary>
    public byte Floor { get; set; }

    /// <summary>
    /// Идентификатор контроллера
    /// </summary>
    public int ControllerID { get; set; }
}
