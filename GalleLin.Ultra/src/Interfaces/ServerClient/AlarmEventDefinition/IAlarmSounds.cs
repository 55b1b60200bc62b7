/*
 * Cancellable client for alarm sounds. GetList returns an IList and takes an optional SessionID,
 * as does GetSoundFile. In GetSoundFile the token comes before SessionID, so a caller passing only
 * SessionID must name it. Add, Update and UploadSoundFile each return an AlarmSound.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition
{
    public interface IAlarmSounds
    {
        Task<IList<AlarmSound>> GetList(string SessionID = null, CancellationToken token = default);
        Task GetSoundFile(string FileName, int AlarmSoundID, CancellationToken token = default, string SessionID = null);
        Task Delete(int ID, CancellationToken token = default);
        Task<AlarmSound> Update(AlarmSound alarmSound, CancellationToken token = default);
        Task<AlarmSound> Add(AlarmSound alarmSound, CancellationToken token = default);
        Task<AlarmSound> UploadSoundFile(AlarmSound alarmSound, CancellationToken token = default);
    }
}
