/*
 * Stores the settings of a scheduled database backup in the inherited Parameters string dictionary
 * and exposes two typed properties over it. The constructor takes the default time zone from the
 * application's service container. Each setter raises a change notification and sets HasChanges
 * only when the key is new or the stored value actually differs.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels.Settings.Schedules
{
    public class DatabaseBackupSchedule : ScheduledTask
    {
        public DatabaseBackupSchedule()
        {
            // GlobalData is resolved from the running App's service provider, so construction
            // needs Application.Current to be that App.
            var globalData = ((App)System.Windows.Application.Current).serviceProvider.GetService<Models.GlobalData>();
            TaskType = ScheduleTaskType.DatabaseBackup;
            TimeZone = globalData!.DefaultTimeZone;
        }

        public bool IncludeImages
        {
            get
            {
                if (Parameters.ContainsKey("IncludeImages"))
                {
                    return Converter.ToBoolean(Parameters["IncludeImages"], true);
                }

                // Reading a missing key writes "True" into Parameters without raising a
                // notification or setting HasChanges, so the first read changes the stored
                // dictionary.
                Parameters["IncludeImages"] = true.ToString();
                return true;
            }

            set
            {
                if (Parameters.ContainsKey("IncludeImages"))
                {
                    // The comparison uses parsed values, so a stored "True" and a new true count
                    // as unchanged and nothing is written.
                    if (Converter.ToBoolean(Parameters["IncludeImages"], true) != value)
                    {
                        Parameters["IncludeImages"] = value.ToString();
                        RaisePropertyChanged("IncludeImages");
                        HasChanges = true;
                    }
                }
                else
                {
                    Parameters.Add("IncludeImages", value.ToString());
                    RaisePropertyChanged("IncludeImages");
                    HasChanges = true;
                }
            }
        }

        public string FileNamePrefix
        {
            get
            {
                if (Parameters.ContainsKey("FileNamePrefix"))
                {
                    return Parameters["FileNamePrefix"];
                }

                // A missing prefix reads as empty but, unlike IncludeImages, is not written back.
                return string.Empty;
            }

            set
            {
                if (Parameters.ContainsKey("FileNamePrefix"))
                {
                    if (Parameters["FileNamePrefix"] != value)
                    {
                        Parameters["FileNamePrefix"] = value;
                        RaisePropertyChanged("FileNamePrefix");
                        HasChanges = true;
                    }
                }
                else
                {
                    Parameters.Add("FileNamePrefix", value);
                    RaisePropertyChanged("FileNamePrefix");
                    HasChanges = true;
                }
            }
        }
    }
}
