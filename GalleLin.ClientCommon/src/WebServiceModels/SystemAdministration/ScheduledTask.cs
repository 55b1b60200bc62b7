using System;
using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    /// <summary>
    /// Scheduled task as exchanged with the scheduler: a one-time or periodic schedule, the task
    /// parameters and the target devices.
    /// </summary>
    public class ScheduledTask : BaseHardwareClass
    {
        /// <summary>
        /// Task type
        /// </summary>
        public ScheduleTaskType TaskType { get; set; }

        /// <summary>
        /// Whether the task runs
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Company database
        /// </summary>
        public string Database { get; set; }

        /// <summary>
        /// Company identificator
        /// </summary>
        public int CompanyID { get; set; }

        /// <summary>
        /// One-time or periodic
        /// </summary>
        public ScheduleType ScheduleType { get; set; }

        /// <summary>
        /// Task parameters by name
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Target devices
        /// </summary>
        public List<ScheduleDevice> ScheduleDevices { get; set; } = new List<ScheduleDevice>();

        /// <summary>
        /// One-time schedule
        /// </summary>
        public OnceAtthis OnceAtSchedule { get; set; } = new OnceAtthis();

        /// <summary>
        /// Periodic schedule
        /// </summary>
        public Periodic PeriodicSchedule { get; set; } = new Periodic();

        /// <summary>
        /// One-time schedule
        /// </summary>
        public class OnceAtthis
        {
            public DateTime StartAt { get; set; }
            public bool DeleteOnSuccess { get; set; }
        }

        /// <summary>
        /// Periodic schedule
        /// </summary>
        public class Periodic
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public short RunOnDayOfMonth { get; set; }
            public bool NoEndDate { get; set; }
            public bool IsRunOnDayOfMonth { get; set; }
            public bool Sunday { get; set; }
            public bool Monday { get; set; }
            public bool Tuesday { get; set; }
            public bool Wednesday { get; set; }
            public bool Thursday { get; set; }
            public bool Friday { get; set; }
            public bool Saturday { get; set; }
            public OccurType Occur { get; set; }
            public DateTime AtTime { get; set; }
            public short EveryTimePeriod { get; set; }
            public DateTime OccurFrom { get; set; }
            public DateTime OccurTo { get; set; }
        }

        /// <summary>
        /// Target device
        /// </summary>
        public class ScheduleDevice
        {
            public int ObjectID { get; set; }
            public ObjectType ObjectType { get; set; }
            public HardwareType HardwareType { get; set; }
        }
        public string CurrentState { get; set; }
        public System.TimeSpan IntervalAfterMidnight { get; set; }
        public string IntervalDescription { get; set; }
        public System.DateTime NextAccessTime { get; set; }
        /// <summary>
        /// Time zone the schedule runs in
        /// </summary>
        public string TimeZone { get; set; }
        /// <summary>
        /// Stores a task parameter under its name
        /// </summary>
        protected void UpdateParameters(string name, string value)
        {
            Parameters[name] = value;
        }
        protected bool isDisposed;
        /// <summary>
        /// Lets a schedule detach the handlers it attached
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            isDisposed = true;
        }
    }
}
