/*
 * Tests web availability within a TimeSpan TimeOut and returns a bool; the call is cancellable.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface ITestWebAvailable
    {
        Task<bool> Test(TimeSpan TimeOut, CancellationToken token = default);
    }
}
