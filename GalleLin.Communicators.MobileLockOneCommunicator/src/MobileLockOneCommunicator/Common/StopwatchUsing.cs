using System.Diagnostics;

namespace GalleLin.Communicators.MobileLockOneCommunicator.Common
{
    /// <summary>
    /// Times the block of a using statement and writes its name and the elapsed time to the company
    /// log when the block ends: at Information level when information is true, else at Debug. A
    /// details function adds its text (e.g. a count known only at the end) to the line.
    /// </summary>
    internal sealed class StopwatchUsing : IDisposable
    {
        private readonly string _Name;
        private readonly bool _Information;
        private readonly Func<string>? _Details;
        private readonly Stopwatch _Stopwatch = Stopwatch.StartNew();

        public StopwatchUsing(string name, bool information = false)
        {
            _Name = name;
            _Information = information;
        }

        public StopwatchUsing(string name, Func<string> details) : this(name)
        {
            _Details = details;
        }

        public void Dispose()
        {
            _Stopwatch.Stop();
            var name = _Details == null ? _Name : $"{_Name} ({_Details()})";
            if (_Information)
                CompanyLog.Instance.Log.Information("{Name}: {Elapsed} ms", name, _Stopwatch.ElapsedMilliseconds);
            else
                CompanyLog.Instance.Log.Debug("{Name}: {Elapsed} ms", name, _Stopwatch.ElapsedMilliseconds);
        }
    }
}
