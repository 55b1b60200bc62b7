/*
 * Groups an operator command device type with its start and end commands for a settings schedule
 * view, raising PropertyChanged for each one that is replaced. The setters compare with
 * ReferenceEquals rather than Equals, so identity, not content, decides whether a notification
 * goes out.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.Settings
{
    public class GroupedScheduleView : INotifyPropertyChanged
    {
        private OperatorCommandDeviceType deviceType;
        private OperatorCommand startCommand;
        private OperatorCommand endCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // An empty name would tell WPF bindings that every property changed, so such calls are
            // dropped here instead.
            if (string.IsNullOrEmpty(propertyName))
                return;
            // Copying the delegate first means an unsubscribe on another thread, between the check
            // and the call, cannot turn it into null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public OperatorCommandDeviceType DeviceType
        {
            get => deviceType;
            set
            {
                if (!ReferenceEquals(value, deviceType))
                {
                    deviceType = value;
                    RaisePropertyChanged();
                }
            }
        }
        public OperatorCommand StartCommand
        {
            get => startCommand;
            set
            {
                // A new instance with equal values still counts as a change and notifies.
                if (!ReferenceEquals(startCommand, value))
                {
                    startCommand = value;
                    RaisePropertyChanged();
                }
            }
        }
        public OperatorCommand EndCommand
        {
            get => endCommand;
            set
            {
                if (!ReferenceEquals(endCommand, value))
                {
                    endCommand = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
