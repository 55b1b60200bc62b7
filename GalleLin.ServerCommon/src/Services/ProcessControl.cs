/*
 * Holds one CancellationTokenSource created at construction; every Token read comes from that
 * source, so cancelling through TokenSource cancels them all.
 */
using System.Threading;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon.Services
{
    public class ProcessControl : IProcessControl
    {
        CancellationTokenSource tokenSource;

        public ProcessControl()
        {
            tokenSource = new CancellationTokenSource();
        }

        public CancellationToken Token { get { return tokenSource.Token; } }
        public CancellationTokenSource TokenSource { get { return tokenSource; } }
    }
}
