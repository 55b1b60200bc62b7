using System;
using System.ComponentModel;

namespace Tableau.DoorsSwipes.UI
{
    /// <summary>
    /// The period of door swipes to report. It starts at midnight today and ends now, the same
    /// defaults the report's server side uses for a missing bound. CancelEdit brings back the
    /// values held at BeginEdit.
    /// </summary>
    public class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private DateTime _StartTime = DateTime.Today;
        public DateTime StartTime
        {
            get => _StartTime;
            set
            {
                _StartTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StartTime)));
            }
        }

        private DateTime _EndTime = DateTime.Now;
        public DateTime EndTime
        {
            get => _EndTime;
            set
            {
                _EndTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EndTime)));
            }
        }

        private DateTime _SavedStartTime;
        private DateTime _SavedEndTime;

        public void BeginEdit()
        {
            _SavedStartTime = StartTime;
            _SavedEndTime = EndTime;
        }

        public void CancelEdit()
        {
            StartTime = _SavedStartTime;
            EndTime = _SavedEndTime;
        }
    }
}
