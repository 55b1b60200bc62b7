/*
 * Reads and writes alarm event definitions. Add and update carry an operator ID beside the entity,
 * while delete takes only the definition ID. Each member has a Task form that takes a cancellation
 * token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAlarmEventDefinitions
  {
    void AlarmEventDefinitions_Delete(int ID);
    /// <summary>
    /// Both filters are optional and independent, so a caller can pass either, both or neither. A
    /// named argument such as OperatorID: 5 skips ID.
    /// </summary>
    IList<AlarmEventDefinition> AlarmEventDefinitions_GetList(int? ID = null, int? OperatorID = null);
    /// <summary>
    /// operatorID is required here, unlike the optional OperatorID filter on the list read. It
    /// returns an AlarmEventDefinition, while update returns nothing.
    /// </summary>
    AlarmEventDefinition AlarmEventDefinitions_Add(AlarmEventDefinition alarmEventDefinition, int operatorID);
    void AlarmEventDefinitions_Update(AlarmEventDefinition alarmEventDefinition, int operatorID);

    Task AlarmEventDefinitions_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AlarmEventDefinition>> AlarmEventDefinitions_GetListAsync(int? ID = null, int? OperatorID = null, System.Threading.CancellationToken ct = default);
    Task<AlarmEventDefinition> AlarmEventDefinitions_AddAsync(AlarmEventDefinition alarmEventDefinition, int operatorID, System.Threading.CancellationToken ct = default);
    Task AlarmEventDefinitions_UpdateAsync(AlarmEventDefinition alarmEventDefinition, int operatorID, System.Threading.CancellationToken ct = default);
  }
}
