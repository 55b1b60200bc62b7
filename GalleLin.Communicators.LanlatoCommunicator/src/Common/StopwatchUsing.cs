using System.Diagnostics;

namespace GalleLin.Communicators.LanlatoCommunicator.Common
{
    /// <summary>
    /// Times the block of a using statement and writes its name and the elapsed time to the company
    /// log when the block ends: at Information level when information is true, else at Debug.
    /// </summary>
    internal sealed class StopwatchUsing : IDisposable
    {
        private readonly string _Name;
        private readonly bool _Information;
        private readonly Stopwatch _Stopwatch = Stopwatch.StartNew();

        public StopwatchUsing(string name, bool information = false)
        {
            _Name = name;
            _Information = information;
        }

        public void Dispose()
        {
            _Stopwatch.Stop();
            if (_Information)
                CompanyLog.Instance.Log.Information("{Name}: {Elapsed} ms", _Name, _Stopwatch.ElapsedMilliseconds);
            else
                CompanyLog.Instance.Log.Debug("{Name}: {Elapsed} ms", _Name, _Stopwatch.ElapsedMilliseconds);
        }
    }
}
