/*
 * Holds the settings of a scheduled report task as strings in the inherited Parameters dictionary
 * and exposes them through typed properties. Each getter gives a default when its key is absent,
 * and each setter writes and raises PropertyChanged only when the stored value would change or the
 * key is new. The constructor marks the task as a report and takes its time zone from GlobalData.
 * Update either re-announces the four report properties after the base copy or, with no source,
 * resets them to an event-log report that runs once.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.ReportCommon;

namespace GalleLin.Ultra.ViewModels.Settings.Schedules
{
    public class ReportSchedule : ScheduledTask
    {
        public ReportSchedule()
        {
            // GlobalData comes from the application's service provider; because of the
            // null-forgiving access below, a missing registration throws when DefaultTimeZone is
            // read.
            var globalData = ((App)System.Windows.Application.Current).serviceProvider.GetService<Models.GlobalData>();
            TaskType = ScheduleTaskType.Report;
            TimeZone = globalData!.DefaultTimeZone;
        }

        /// <summary>
        /// The report ID is kept as its decimal string under "ReportID", and an absent key reads as
        /// 0.
        /// </summary>
        public int ReportID
        {
            get
            {
                if (Parameters.ContainsKey("ReportID"))
                {
                    return Converter.ToInt32(Parameters["ReportID"], 0);
                }

                return 0;
            }

            set
            {
                // The comparison is on the parsed number, so assigning the value already stored
                // raises no notification.
                if (Parameters.ContainsKey("ReportID"))
                {
                    // Unlike DatabaseBackupSchedule, ReportSchedule setters raise PropertyChanged
                    // but never set HasChanges.
                    if (Converter.ToInt32(Parameters["ReportID"], 0) != value)
                    {
                        Parameters["ReportID"] = value.ToString();
                        RaisePropertyChanged("ReportID");
                    }
                }
                else
                {
                    // The first write adds the key and always notifies, even when the value is 0
                    // and matches what the getter returned before.
                    Parameters.Add("ReportID", value.ToString());
                    RaisePropertyChanged("ReportID");
                }
            }
        }

        /// <summary>
        /// ReportName and Email store the raw string, and an absent key reads as an empty string.
        /// </summary>
        public string ReportName
        {
            get
            {
                if (Parameters.ContainsKey("ReportName"))
                {
                    return Parameters["ReportName"];
                }

                return string.Empty;
            }

            set
            {
                if (Parameters.ContainsKey("ReportName"))
                {
                    // String inequality compares contents, so reassigning identical text raises no
                    // notification.
                    if (Parameters["ReportName"] != value)
                    {
                        Parameters["ReportName"] = value;
                        RaisePropertyChanged("ReportName");
                    }
                }
                else
                {
                    Parameters.Add("ReportName", value);
                    RaisePropertyChanged("ReportName");
                }
            }
        }

        public string Email
        {
            get
            {
                if (Parameters.ContainsKey("Email"))
                {
                    return Parameters["Email"];
                }

                return string.Empty;
            }

            set
            {
                if (Parameters.ContainsKey("Email"))
                {
                    if (Parameters["Email"] != value)
                    {
                        Parameters["Email"] = value;
                        RaisePropertyChanged("Email");
                    }
                }
                else
                {
                    Parameters.Add("Email", value);
                    RaisePropertyChanged("Email");
                }
            }
        }

        public ReportFileType EmailFileType
        {
            get
            {
                if (Parameters.ContainsKey("EmailFileType"))
                {
                    // The file type is stored as its integer value; a missing or unparsable value
                    // reads as 0 cast to ReportFileType, while an absent key gives PDF.
                    return (ReportFileType)Converter.ToInt32(Parameters["EmailFileType"], 0);
                }

                return ReportFileType.pdf;
            }

            set
            {
                if (Parameters.ContainsKey("EmailFileType"))
                {
                    // Both sides are compared as integers; for example, with "1" stored, assigning
                    // the enum member whose value is 1 changes nothing.
                    if (Converter.ToInt32(Parameters["EmailFileType"], 0) != (int)value)
                    {
                        Parameters["EmailFileType"] = ((int)value).ToString();
                        RaisePropertyChanged("EmailFileType");
                    }
                }
                else
                {
                    // The enum is written as its integer value rather than its name, which is the
                    // form the getter parses back.
                    Parameters.Add("EmailFileType", ((int)value).ToString());
                    RaisePropertyChanged("EmailFileType");
                }
            }
        }

        public override void Update(BaseClass source)
        {
            base.Update(source);
            // With a source, base.Update has already refreshed Parameters, so only notifications
            // are needed for the derived properties.
            if (source is not null)
            {
                RaisePropertyChanged("ReportID");
                RaisePropertyChanged("ReportName");
                RaisePropertyChanged("Email");
                RaisePropertyChanged("EmailFileType");
            }
            else
            {
                // Each setter here adds its key if it is missing; on an empty Parameters all four
                // keys are created and each raises PropertyChanged.
                ReportID = (int)ReportTypes.EventLog;
                // The report name is the description attribute of EventLog, so it stays in step
                // with the ReportID set above.
                ReportName = AttributeHelper.GetDescriptionAttribute(ReportTypes.EventLog);
                Email = string.Empty;
                EmailFileType = ReportFileType.pdf;
                // A reset schedule always becomes a one-time run.
                ScheduleType = ScheduleType.OneTime;
            }

        }
    }
}
