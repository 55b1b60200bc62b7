/*
 * Links alarm event definitions to hot commands for each operator. Add and delete are keyed by
 * OperatorID, AlarmID and HotCommandID together, and there are two list reads. Each is mirrored by
 * a Task method that takes a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAlarmEventDefinitionHotCommands
  {
    /// <summary>
    /// No entity object is passed here. The three IDs together identify the link, and the same
    /// three are needed to delete it.
    /// </summary>
    void AlarmEventDefinitionHotCommands_Add(int OperatorID, int AlarmID, int HotCommandID);
    void AlarmEventDefinitionHotCommands_Delete(int OperatorID, int AlarmID, int HotCommandID);
    IList<AlarmEventDefinitionHotCommand> AlarmEventDefinitionHotCommands_GetList(int? OperatorID = null);
    /// <summary>
    /// Filters on AlarmID instead of OperatorID and returns the Detailed type, so the two list
    /// reads are not interchangeable.
    /// </summary>
    IList<AlarmEventDefinitionHotCommandDetailed> AlarmEventDefinitionHotCommands_GetListDetailed(int? AlarmID = null);

    Task AlarmEventDefinitionHotCommands_AddAsync(int OperatorID, int AlarmID, int HotCommandID, System.Threading.CancellationToken ct = default);
    Task AlarmEventDefinitionHotCommands_DeleteAsync(int OperatorID, int AlarmID, int HotCommandID, System.Threading.CancellationToken ct = default);
    Task<IList<AlarmEventDefinitionHotCommand>> AlarmEventDefinitionHotCommands_GetListAsync(int? OperatorID = null, System.Threading.CancellationToken ct = default);
    Task<IList<AlarmEventDefinitionHotCommandDetailed>> AlarmEventDefinitionHotCommands_GetListDetailedAsync(int? AlarmID = null, System.Threading.CancellationToken ct = default);
  }
}
