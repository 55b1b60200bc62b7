/*
 * Holds the shared state of one controller site: its configuration, the device-map and board-state
 * objects, the priority queue that carries commands to the device, and the signals and tasks that
 * coordinate polling, clock updates and firmware transfer.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;

namespace GalleLin.Communicators.DcdCommunicator
{
    internal partial class ControllerObject
    {
        public readonly EcuMap EcuMap;

        public readonly ControllerObjectConfig Config = new ControllerObjectConfig();
        public CreateModeEnum Mode;
        public int ID;

        public readonly DelayCommands DelayCommands = new DelayCommands();

        private readonly Microsoft.Extensions.Logging.ILogger logger;

        /// <summary>
        /// Signalled by SetDateTime and awaited by the clock-update loop; the polling loop resets
        /// it after every connection cycle.
        /// </summary>
        private readonly AutoResetEvent needUpdateTime = new AutoResetEvent(false);
        private bool needRefresh;
        /// <summary>
        /// True until the first UpdateAll call, so only that first call queues its update commands
        /// with no delay.
        /// </summary>
        protected bool firstUpdate = true;

        protected BoardStates boardState;
        private readonly PriorityQueue sinhronize = new PriorityQueue(6);
        private readonly DEVICEMAP controllerMap = new DEVICEMAP();

        public ControllerChannell controllerChannell;
        protected SiteObject siteObject;
        protected DCDMillenniumNet sqlAccess;
        protected DeviceMapObject deviceMap;



        public enum StateEnum
        {
            Unknown = 0,
            Disabled = 1,
            NetworkOffline = 2,
            InvalidOwnerID = 3,
            Offline = 4,
            Online = 5
        }

        public enum CreateModeEnum
        {
            New = 0,
            Used = 1,
            Unused = 2
        }
        public static readonly ControllerFactory ControllerFactory = new ControllerFactory();

        /// <summary>
        /// Starts as an already completed task so StopPolling can await it before any polling has
        /// run.
        /// </summary>
        protected Task PollingTask = Task.FromResult(false);
        /// <summary>
        /// Cancelled by StopPolling and replaced with a fresh source at the start of each DoPolling
        /// run, so a token taken earlier belongs to the older run.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        protected ManualResetEvent firmwareDownloadStarted = new ManualResetEvent(false);
    }
}
