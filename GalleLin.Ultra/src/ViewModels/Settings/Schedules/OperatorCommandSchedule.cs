/*
 * Wraps a scheduled operator command around a HotCommand and keeps the schedule's Parameters
 * dictionary in step with it. Construction builds a default command, subscribes to its change
 * events and passes each of five tracked properties to UpdateParameters. After that,
 * HotCommand_PropertyChanged forwards every reported change of those five properties. In the other
 * direction, Update copies the HotCommand straight from another OperatorCommandSchedule, or
 * rebuilds it for a plain ScheduledTask from the first linked device or from Parameters. Equality
 * and hashing rest on ID alone.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using System.ComponentModel;

namespace GalleLin.Ultra.ViewModels.Settings.Schedules
{
    class OperatorCommandSchedule : ScheduledTask
    {
        public HotCommand HotCommand
        {
            get
            {
                return hotCommand;
            }
            set
            {
                // The handler moves from the old command to the new one, so edits on a replaced
                // command no longer reach Parameters.
                if (this.hotCommand != value)
                {
                    this.hotCommand.PropertyChanged -= HotCommand_PropertyChanged;
                    this.hotCommand = value;
                    this.hotCommand.PropertyChanged += HotCommand_PropertyChanged;
                    this.RaisePropertyChanged("HotCommand");
                }
            }
        }

        private HotCommand hotCommand;

        public OperatorCommandSchedule()
        {
            var globalData = ((App)System.Windows.Application.Current).serviceProvider.GetService<Models.GlobalData>();
            // ID is copied from this instance at construction time, and UpdateHotCommand later
            // copies ID and Name again.
            this.hotCommand = new HotCommand()
            {
                ID = this.ID,
                HardwareType = HardwareType.INPUT,      // 通过 UpdateHotCommand 修改
                ObjectType = ObjectType.INPUT,          // 通过 UpdateHotCommand 修改
                GlobalHardwareTypeID = GlobalHardwareType.Inputs,
                CommandID = HardwareCommands.ManualSetDefend,   // 通过 Parameters 修改
            };
            // EndEdit is called before subscribing, so no notification it raises reaches
            // Parameters.
            this.hotCommand.EndEdit();
            this.TaskType = ScheduleTaskType.OperatorCommand;
            TimeZone = globalData!.DefaultTimeZone;
            this.hotCommand.PropertyChanged += HotCommand_PropertyChanged;
            // Parameters is seeded directly with the starting values because the handler only
            // reacts to later changes. ObjectID is not set above, so its stored value is whatever
            // the new HotCommand starts with.
            UpdateParameters(nameof(HotCommand.HardwareType), HotCommand.HardwareType.ToString());
            UpdateParameters(nameof(HotCommand.ObjectType), HotCommand.ObjectType.ToString());
            UpdateParameters(nameof(HotCommand.GlobalHardwareTypeID), HotCommand.GlobalHardwareTypeID.ToString());
            UpdateParameters(nameof(HotCommand.CommandID), HotCommand.CommandID.ToString());
            UpdateParameters(nameof(HotCommand.ObjectID), HotCommand.ObjectID.ToString());
        }

        /// <summary>
        /// Properties outside these five, such as Name or ID, are ignored and never written to
        /// Parameters.
        /// </summary>
        private void HotCommand_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(HotCommand.HardwareType):
                    UpdateParameters(e.PropertyName, HotCommand.HardwareType.ToString());
                    break;
                case nameof(HotCommand.ObjectType):
                    UpdateParameters(e.PropertyName, HotCommand.ObjectType.ToString());
                    break;
                case nameof(HotCommand.GlobalHardwareTypeID):
                    UpdateParameters(e.PropertyName, HotCommand.GlobalHardwareTypeID.ToString());
                    break;
                case nameof(HotCommand.CommandID):
                    UpdateParameters(e.PropertyName, HotCommand.CommandID.ToString());
                    break;
                case nameof(HotCommand.ObjectID):
                    UpdateParameters(e.PropertyName, HotCommand.ObjectID.ToString());
                    break;
                default:
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The guard detaches the handler only on the first disposing call, while base.Dispose
            // still runs every time.
            if (!isDisposed)
            {
                if (disposing)
                {
                    hotCommand.PropertyChanged -= HotCommand_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        public override void CancelEdit()
        {
            // Restoring from Original goes through this class's Update, so HotCommand is copied or
            // rebuilt as well before the base edit is cancelled.
            if (Original != null)
            {
                Update(Original);
            }
            base.CancelEdit();
        }

        public override ClientCommon.WebServiceModels.BaseClass Clone()
        {
            // Resolving from the container runs the constructor, which gives the copy its own
            // HotCommand and subscription. Update then copies the values across and EndEdit
            // commits them.
            var res = ((App)System.Windows.Application.Current).serviceProvider.GetService<OperatorCommandSchedule>();
            res.Update(this);
            res.EndEdit();
            return res;
        }

        public override void Update(ClientCommon.WebServiceModels.BaseClass source)
        {
            base.Update(source);
            // The order of the checks matters: OperatorCommandSchedule is itself a ScheduledTask,
            // so testing it first keeps the direct HotCommand copy from being replaced by the
            // Parameters-based rebuild.
            if (source is OperatorCommandSchedule)
            {
                HotCommand.Update(((OperatorCommandSchedule)source).HotCommand);
            }
            else if (source is ScheduledTask)
            {
                UpdateHotCommand((ScheduledTask)source);
            }
        }

        /// <summary>
        /// 修正当前指令设备信息
        /// </summary>
        private void UpdateHotCommand(ScheduledTask source)
        {
            HotCommand.ID = ID;
            HotCommand.Name = Name;
            // With no linked devices, each field falls back to a fixed default when its key is
            // missing. For example, a missing ObjectID key gives ObjectID 0, and 0 is also the
            // fallback passed to Converter.ToInt32.
            if (source.ScheduleDevices.Count == 0)
            {
                // 计划不关联设备，使用独立设备数据
                // 设备大类
                if (Parameters.ContainsKey(nameof(HotCommand.HardwareType)))
                {
                    HotCommand.HardwareType = Converter.ToEnum<HardwareType>(Parameters[nameof(HotCommand.HardwareType)]);
                }
                else
                {
                    HotCommand.HardwareType = HardwareType.INPUT;
                }
                // 具体设备类型
                if (Parameters.ContainsKey(nameof(HotCommand.ObjectType)))
                {
                    HotCommand.ObjectType = Converter.ToEnum<ObjectType>(Parameters[nameof(HotCommand.ObjectType)]);
                }
                else
                {
                    HotCommand.ObjectType = ObjectType.INPUT;
                }
                // 具体设备类型分组
                if (Parameters.ContainsKey("GlobalHardwareType"))
                {
                    HotCommand.GlobalHardwareTypeID = Converter.ToEnum<GlobalHardwareType>(Parameters["GlobalHardwareType"]);
                }
                else
                {
                    HotCommand.GlobalHardwareTypeID = GlobalHardwareType.Inputs;
                }
                // 具体设备号
                if (Parameters.ContainsKey(nameof(HotCommand.ObjectID)))
                {
                    HotCommand.ObjectID = Converter.ToInt32(Parameters[nameof(HotCommand.ObjectID)], 0);
                }
                else
                {
                    HotCommand.ObjectID = 0;
                }
            }
            else
            {
                // 计划关联了设备信息，使用关联设备的数据
                var task = source.ScheduleDevices.First();
                // Only the first linked device is used, and any further devices do not affect the
                // command.
                HotCommand.HardwareType = task.HardwareType;
                HotCommand.ObjectID = task.ObjectID;
                HotCommand.ObjectType = task.ObjectType;
                // The group is derived from the device's object type instead of being read from
                // Parameters.
                HotCommand.GlobalHardwareTypeID = Converter.ObjectType2GlobalHardwareType(task.ObjectType);
            }

            // 指令类型
            if (Parameters.ContainsKey(nameof(HotCommand.CommandID)))
            {
                // The command kind comes from Parameters whichever branch supplied the device, and
                // it defaults to ManualSetDefend when the key is absent.
                HotCommand.CommandID = Converter.ToEnum<HardwareCommands>(Parameters[nameof(HotCommand.CommandID)]);
            }
            else
            {
                HotCommand.CommandID = HardwareCommands.ManualSetDefend;
            }
        }

        /// <summary>
        /// Two schedules with the same ID are equal even when their commands or parameters differ,
        /// and GetHashCode uses the same ID so hashed collections agree.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is not OperatorCommandSchedule mod)
            {
                return false;
            }
            // ID相等，就是同一条记录
            return ID == mod.ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
