using System.ComponentModel;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Tracks the long operations a window runs: each Start(key) is paired with a Finish(key), and IsBusy
    /// is true while any is running (bound by the busy indicators).
    /// </summary>
    public class LongTaskHelper : INotifyPropertyChanged
    {
        private readonly List<Enum> running = new();

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool IsBusy
        {
            get
            {
                lock (running)
                {
                    return running.Count > 0;
                }
            }
        }

        public void Start(Enum task)
        {
            lock (running)
            {
                running.Add(task);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBusy)));
        }

        public void Finish(Enum task)
        {
            lock (running)
            {
                running.Remove(task);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBusy)));
        }
    }
}
