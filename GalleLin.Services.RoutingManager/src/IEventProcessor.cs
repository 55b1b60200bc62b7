/*
 * Declares the public event processor contract: everything IHardwareEventMessage requires, plus a
 * Stop method.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using BCSchedulerClient;

namespace GalleLin.Services.RoutingManager
{
    public interface IEventProcessor : IHardwareEventMessage
    {
        public void Stop();
    }
}
