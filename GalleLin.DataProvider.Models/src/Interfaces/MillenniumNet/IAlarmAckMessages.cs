/*
 * Declares the data calls for alarm acknowledgement messages: list, add, update, delete, a check
 * before deleting and a name check. Writes take a whole AlarmAckMessage and deletes take a bare
 * integer ID. Each blocking call has a Task form that adds an optional CancellationToken as its
 * last parameter.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAlarmAckMessages
  {
    /// <summary>
    /// Returns IList&lt;string&gt; rather than bool. It is declared apart from
    /// AlarmAckMessages_Delete, which takes the same ID and returns nothing.
    /// </summary>
    IList<string> AlarmAckMessages_CheckDelete(int ID);
    void AlarmAckMessages_Delete(int ID);
    /// <summary>
    /// ID defaults to null. Default values are compiled into the caller from the declaration it
    /// sees, so a call through this interface with no argument passes null, whatever default an
    /// implementation declares.
    /// </summary>
    IList<AlarmAckMessage> AlarmAckMessages_GetList(int? ID = null);
    AlarmAckMessage AlarmAckMessages_Add(AlarmAckMessage alarmAckMessage);
    void AlarmAckMessages_Update(AlarmAckMessage alarmAckMessage);
    bool AlarmAckMessages_ValidateName(string Name, int? ID = null);

    Task<IList<string>> AlarmAckMessages_CheckDeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task AlarmAckMessages_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AlarmAckMessage>> AlarmAckMessages_GetListAsync(int? ID = null, System.Threading.CancellationToken ct = default);
    Task<AlarmAckMessage> AlarmAckMessages_AddAsync(AlarmAckMessage alarmAckMessage, System.Threading.CancellationToken ct = default);
    Task AlarmAckMessages_UpdateAsync(AlarmAckMessage alarmAckMessage, System.Threading.CancellationToken ct = default);
    /// <summary>
    /// ID is optional and comes before ct, so passing a token alone needs a named argument, as in
    /// AlarmAckMessages_ValidateNameAsync(name, ct: token). A CancellationToken in second position
    /// would be matched against ID and would not compile.
    /// </summary>
    Task<bool> AlarmAckMessages_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
