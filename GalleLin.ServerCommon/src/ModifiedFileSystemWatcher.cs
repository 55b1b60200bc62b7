namespace GalleLin.ServerCommon
{
    /// <summary>
    /// A FileSystemWatcher whose Changed is raised once for a file that is written or that appears
    /// (created, copied or moved in): Created is raised as Changed, and the repeats the platform raises
    /// for the same file while it is written (within a second) are dropped. Renamed is the base event.
    /// Used by CardholdersImport (hot folder) and RaveNotification (its settings file); it belongs in ServerCommon.
    /// </summary>
    public class ModifiedFileSystemWatcher : FileSystemWatcher
    {
        private static readonly TimeSpan RepeatWindow = TimeSpan.FromSeconds(1);
        private readonly Dictionary<string, DateTime> lastRaised = new Dictionary<string, DateTime>();

        public new event FileSystemEventHandler? Changed;

        public ModifiedFileSystemWatcher(string path, string filter)
            : base(path, filter)
        {
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            base.Created += RaiseChanged;
            base.Changed += RaiseChanged;
        }

        private void RaiseChanged(object sender, FileSystemEventArgs e)
        {
            lock (lastRaised)
            {
                DateTime now = DateTime.UtcNow;
                if (lastRaised.TryGetValue(e.FullPath, out DateTime last) && now - last < RepeatWindow)
                {
                    return;
                }
                lastRaised[e.FullPath] = now;
            }
            Changed?.Invoke(this, e);
        }
    }
}
