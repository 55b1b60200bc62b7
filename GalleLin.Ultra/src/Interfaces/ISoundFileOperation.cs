/*
 * Builds a Uri for an alarm sound from a sound ID, a base directory and a folder.
 */
using System;

namespace GalleLin.Ultra.Interfaces
{
    public interface ISoundFileOperation
    {
        Uri GetAlarmSoundUrl(int SoundID, string BaseDirectory, string AlarmSoundFolder);
    }
}
