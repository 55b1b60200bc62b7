/*
 * Chooses the alarm sound file for a sound id by searching the alarm folder for files named with
 * the id, a dash and a number, and picking the highest number. When the id is zero or less, or
 * nothing usable is found, the default sound in the base directory is returned.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces;
using System.IO;

namespace GalleLin.Ultra.Services
{
    public class SoundFileOperation(IFilesHelper filesHeper) : ISoundFileOperation
    {
        public Uri GetAlarmSoundUrl(int SoundID, string BaseDirectory, string AlarmSoundFolder)
        {
            var ret1 = new Uri(Path.Combine(BaseDirectory, "Alarm_Sound.mp3"), UriKind.Absolute);
            if (SoundID > 0)
            {
                string[] filenames = filesHeper.GetFiles(AlarmSoundFolder, $"{SoundID}-*.mp3");
                if (filenames.Length > 1)
                {
                    // Example: files 7-2.mp3 and 7-5.mp3 give count_s 5, so 7-5.mp3 is chosen; if
                    // every suffix yields 0 or less, the default is kept.
                    var count_s = 0;
                    foreach (var f in filenames)
                    {
                        var files = Path.GetFileNameWithoutExtension(f).Split('-');
                        var j = Converter.ToInt32(files[1]);
                        count_s = count_s > j ? count_s : j;
                    }
                    if (count_s > 0)
                    {
                        ret1 = new Uri(Path.Combine(AlarmSoundFolder, $"{SoundID}-{count_s}.mp3"), UriKind.Absolute);
                    }
                }
                else if (filenames.Length != 0)
                {
                    // A single match is used as it is, without checking its number.
                    ret1 = new Uri(filenames[0], UriKind.Absolute);
                }
            }
            return ret1;
        }

    }
}
