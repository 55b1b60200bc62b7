/*
 * Holds one hardware command record as plain data, with no behaviour beyond its constructor.
 * Annotations make ID a database-generated identity key, require Name, and cap Name and
 * Description at 150 characters. The enum-typed members (GlobalHardwareTypeID, ObjectTypeID,
 * CommandID, ThreatLevelID, EventCategoryID) store their underlying numeric values and read back
 * as enum values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Команда оборудования
/// </summary>
public class HotCommand
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public HotCommand()
    {
        // Starts ID at int.MaxValue instead of the default 0; since ID is a store-generated
        // identity, this value only holds until a loaded or inserted row supplies the real one.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя команды оборудования
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }
    
    /// <summary>
    /// Идентификатор организации
    /// </summary>
    public int TenantID { get; set; }

    /// <summary>
    /// Дополнительное описание
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }

    /// <summary>
    /// Идентификатор глобального типа оборудования
    /// </summary>
    public GlobalHardwareType GlobalHardwareTypeID { get; set; }
    
    /// <summary>
    /// Идентификатор типа объекта (например: Дверь(Door), Камера(CameraLPR) или т.д.)
    /// </summary>
    public ObjectType ObjectTypeID { get; set; }

    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public int ObjectID { get; set; }

    /// <summary>
    /// Идентификатор команды аппаратного обеспечения
    /// </summary>
    public HardwareCommands CommandID { get; set; }
    /// <summary>
    /// Columns and parameters the stored-procedure methods of the data layer read and send.
    /// </summary>
    public int HotCommandGroupID { get; set; }
    /// <summary>
    /// Non-nullable members here default to 0 or false when a column or parameter is not set, so an
    /// unset delay reads as 0.
    /// </summary>
    public int OperatorCommandID { get; set; }
    public int? PermanentStateID { get; set; }
    public int? TemporaryStateID { get; set; }
    /// <summary>
    /// Nullable IDs such as PermanentStateID, TemporaryStateID and ThreatLevelID can carry database
    /// NULL, unlike the bool switches beside them.
    /// </summary>
    public ThreatLevel? ThreatLevelID { get; set; }
    public bool SetPermanentState { get; set; }
    public bool SetTemporaryState { get; set; }
    public int SetPermanentStateDelay { get; set; }
    public bool DisableDevice { get; set; }
    public bool ReEnableDevice { get; set; }
    public int ReEnableDeviceDelay { get; set; }
    public bool PlayAlarmSound { get; set; }
    public bool DisplayPopup { get; set; }
    public EventStateIDs? EventCategoryID { get; set; }
    /// <summary>
    /// Each card flag is an independent bool; the class keeps no link between a flag and its
    /// opposite, such as CardLockFlag and CardUnLockFlag.
    /// </summary>
    public bool ChangeCardStatus { get; set; }
    public bool CardLockFlag { get; set; }
    public bool CardUnLockFlag { get; set; }
    public bool CardLostFlag { get; set; }
    public bool CardUnLostFlag { get; set; }
    public bool CardCollectionFlag { get; set; }
    public bool CardUnCollectionFlag { get; set; }
    public bool CardActivationNoDisablement { get; set; }
    public bool ActivateSegment { get; set; }
    public bool DeactivateSegment { get; set; }
    public int? ExTaskID { get; set; }
    public bool SetAccessLevel { get; set; }
    public int? AccessLevelID { get; set; }
    public bool SetWatchingCamera { get; set; }
    public int? CameraID { get; set; }
    public bool IsVisitor { get; set; }
    public bool ExpireByVisitorDisable { get; set; }
    public bool ExpireByVisitorLost { get; set; }
    public bool ExpireByVisitorTime { get; set; }
    public bool ExpireByVisitorOut { get; set; }
    /// <summary>
    /// These strings default to null and have no length attributes, unlike Name.
    /// </summary>
    public string OperatorFieldName { get; set; }
    public string NewFieldValue { get; set; }
    public bool SetVisitorsBlocked { get; set; }
    public int MuteStartDelay { get; set; }
    public int MuteDuration { get; set; }
    public int OperatorID { get; set; }
    public string HotCommandName { get; set; }
    public int UtilityType { get; set; }
    /// <summary>
    /// RelayID, FloorID, FloorMapID and VerificationDoorID are nullable and may be absent for a
    /// given command.
    /// </summary>
    public int? RelayID { get; set; }
    public int? FloorID { get; set; }
    public int? FloorMapID { get; set; }
    public int? VerificationDoorID { get; set; }
    public int ImageVerificationMode { get; set; }
}
