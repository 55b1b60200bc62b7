using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Результат выполнения команды
/// </summary>
public class OperatorCommandResult
{
    /// <summary>
    /// Идентификатор оператора
    /// </summary>
    public int? OperatorID { get; set; }

    /// <summary>
    /// Идентификатор команды
    /// </summary>
    public HardwareCommands CommandID { get; set; }

    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public int ObjectID { get; set; }

    /// <summary>
    /// Идентификатор типа объекта 
    /// </summary>
    public ObjectType ObjectTypeID { get; set; }

    /// <summary>
    /// Результат выполнения команд
    /// </summary>
    public string Result { get; set; }
}
