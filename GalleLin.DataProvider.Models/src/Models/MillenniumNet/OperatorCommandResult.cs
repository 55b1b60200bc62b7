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
    /// <summary>
    /// Columns and parameters the stored-procedure methods of the data layer read and send.
    /// </summary>
    public DateTime Time { get; set; }
    public int? WorkorderID { get; set; }
    public int? WorkorderStatusID { get; set; }
    public int EventID { get; set; }
}
