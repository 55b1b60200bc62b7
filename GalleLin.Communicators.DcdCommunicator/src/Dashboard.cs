/*
 * Collects device refresh requests and, when a one-shot timer fires, queries each device's status
 * and reports the largest gap between controller and database user counts. RefreshAdd records
 * requests under a lock, Refresh arms or disarms the timer, and RefreshAction drains the pending
 * set, so each request is served at most once.
 */
namespace GalleLin.Communicators.DcdCommunicator
{
    using System.Linq;
    using GalleLin.Common;
    internal class Dashboard
    {
        protected readonly ControllerObject ControllerObject;
        protected readonly DeviceMapObject DeviceMap;
        /// <summary>
        /// Created disarmed with an infinite period, so each Change call schedules at most one
        /// callback.
        /// </summary>
        protected System.Threading.Timer RefreshTimer;
        /// <summary>
        /// Each entry is object ID, object type and the time it is tied to; duplicates collapse
        /// because tuples compare by value.
        /// </summary>
        protected System.Collections.Generic.HashSet<System.Tuple<int, ObjectType, System.DateTime>>
            RefreshDevices = new System.Collections.Generic.HashSet<System.Tuple<int, ObjectType, System.DateTime>>();
        private readonly object refreshDevicesLock = new object();

        public Dashboard(ControllerObject controllerObject)
        {
            this.ControllerObject = controllerObject;

            this.DeviceMap = DcdCommunicator.Instance.DeviceMap;

            this.RefreshTimer =
                new System.Threading.Timer(this.RefreshActionCallback, null,
                                           System.Threading.Timeout.InfiniteTimeSpan,
                                           System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void Refresh(bool isOn)
        {
            // Arms the timer only when the caller asks for it and the license enables the
            // dashboard; otherwise it disarms any pending run.
            this.RefreshTimer.Change(isOn && DcdCommunicator.Instance.IsDashboardEnabled ? DCDSettings.Default.DashboardTimeout : System.Threading.Timeout.InfiniteTimeSpan, System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void RefreshAdd(int objectID, ObjectType typeID, System.DateTime time)
        {
            System.Tuple<int, ObjectType, System.DateTime> RefreshDevice = System.Tuple.Create(objectID, typeID, time);
            lock (this.refreshDevicesLock)
            {
                this.RefreshDevices.Add(RefreshDevice);
            }
        }

        protected void RefreshActionCallback(object state)
        {
            // Blocks the timer thread until every queued device has been queried; MinValue selects
            // only untimed requests.
            this.RefreshAction(System.DateTime.MinValue).Wait();
        }

        public async System.Threading.Tasks.Task<int> RefreshAction(System.DateTime time)
        {
            int ret = 0;
            System.Collections.Generic.HashSet<System.Tuple<int, ObjectType, System.DateTime>> request;
            lock (this.refreshDevicesLock)
            {
                // Swaps in an empty set under the lock so new requests can arrive during the slow
                // status calls; entries that fail the time filter below are dropped with the old
                // set.
                request = this.RefreshDevices;
                this.RefreshDevices = new System.Collections.Generic.HashSet<System.Tuple<int, ObjectType, System.DateTime>>();
            }
            foreach (var device in request.Where(k => k.Item3 == time || k.Item3 == System.DateTime.MinValue))
            {
                try
                {
                    DeviceStatus status = new DeviceStatus(this.ControllerObject);
                    var state = await status.RequestDeviceStatus(device.Item1, device.Item2, true);
                    // Keeps the worst mismatch, e.g. 120 controller users against 100 in the
                    // database gives 20; a failing device is skipped and does not stop the rest.
                    ret = System.Math.Max(ret, System.Math.Abs(state.UserCount - state.DbUserCount));
                }
                catch
                {
                }
            }

            return ret;
        }
    }
}
