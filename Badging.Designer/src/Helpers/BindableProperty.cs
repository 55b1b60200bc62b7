using System.ComponentModel;
using Badging.DataProvider.Common;

namespace Badging.Designer.Helpers
{
    /// <summary>
    /// A property grid value that is either fixed (Value, with an empty FieldName) or bound to the
    /// data field FieldName, described by FieldInfo. Setting FieldName or Value raises
    /// PropertyChanged; the owner sets Initialized once it listens, so its own setup is not taken
    /// for an edit.
    /// </summary>
    public class BindableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool Initialized { get; set; }

        public bool IsBinded { get; set; }

        public FieldInfo FieldInfo { get; set; }

        private string _FieldName = string.Empty;
        public string FieldName
        {
            get => _FieldName;
            set
            {
                _FieldName = value;
                SendChangedNotify(nameof(FieldName));
            }
        }

        private object _Value;
        public object Value
        {
            get => _Value;
            set
            {
                _Value = value;
                SendChangedNotify(nameof(Value));
            }
        }

        public void SendChangedNotify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
