/*
 * Manages alarm sound records with list, add, update, delete and a name check. It also has a
 * recreate call that takes and returns an AlarmSound. Every blocking member has a Task twin that
 * takes a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAlarmSounds
  {
    void AlarmSounds_Delete(int ID);
    IList<AlarmSound> AlarmSounds_GetList(int? ID = null);
    AlarmSound AlarmSounds_Add(AlarmSound alarmSound);
    void AlarmSounds_Update(AlarmSound alarmSound);
    /// <summary>
    /// Unlike AlarmSounds_Update, which returns nothing, this hands back an AlarmSound, as
    /// AlarmSounds_Add does.
    /// </summary>
    AlarmSound AlarmSounds_Recreate(AlarmSound alarmSound);
    /// <summary>
    /// ID is an optional int? that defaults to null. Calls through this interface that leave it out
    /// pass null, since the default is taken from this declaration at compile time.
    /// </summary>
    bool AlarmSounds_ValidateName(string Name, int? ID = null);

    Task AlarmSounds_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AlarmSound>> AlarmSounds_GetListAsync(int? ID = null, System.Threading.CancellationToken ct = default);
    Task<AlarmSound> AlarmSounds_AddAsync(AlarmSound alarmSound, System.Threading.CancellationToken ct = default);
    Task AlarmSounds_UpdateAsync(AlarmSound alarmSound, System.Threading.CancellationToken ct = default);
    Task<AlarmSound> AlarmSounds_RecreateAsync(AlarmSound alarmSound, System.Threading.CancellationToken ct = default);
    Task<bool> AlarmSounds_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
