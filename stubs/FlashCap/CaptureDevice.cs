// Stand-in for FlashCap.CaptureDevice (package FlashCap): an opened camera that delivers frames once started.
using System;
using System.Threading.Tasks;

namespace FlashCap
{
    public abstract class CaptureDevice : IDisposable
    {
        public abstract Task StartAsync();

        public abstract Task StopAsync();

        public abstract void Dispose();
    }
}
