// Stand-in for a Dahua traffic camera as the NetSDK reaches it (no real camera can be had here): a
// device at an address and port with one account, in this process. NETClient passes it the calls
// made on a session; it answers from what they carry: its NTP settings (time zone), plate reads
// (traffic-junction events) to the subscriptions of that type, and the black/white-list files sent
// to it, which become its lists.
using System.Globalization;
using System.Runtime.InteropServices;
using CsvHelper;
using NetSDKCS;

namespace DahuaNetSDK
{
    public sealed class TrafficCamera : IDisposable
    {
        private readonly string userName;
        private readonly string password;
        private readonly List<(IntPtr Handle, uint Type, fAnalyzerDataCallBack Callback, IntPtr User)> subscriptions = new();
        private readonly Dictionary<byte, List<IReadOnlyDictionary<string, string>>> lists = new() { [0] = new(), [1] = new() };
        private int sequence;

        public TrafficCamera(string ipAddress, ushort port, string userName, string password)
        {
            IPAddress = ipAddress;
            Port = port;
            this.userName = userName;
            this.password = password;
            NETClient.Attach(this);
        }

        public string IPAddress { get; }

        public ushort Port { get; }

        /// <summary>The time zone of its NTP settings; its clock runs UtcOffset from UTC.</summary>
        public EM_CFG_TIME_ZONE_TYPE TimeZone { get; set; } = EM_CFG_TIME_ZONE_TYPE.ZONE_0;

        public TimeSpan UtcOffset { get; set; } = TimeSpan.Zero;

        /// <summary>The list files it was sent (file type 1 white, 0 black): one row per plate, by the file's column names.</summary>
        public IReadOnlyList<IReadOnlyDictionary<string, string>> WhiteList { get { lock (lists) return lists[1].ToList(); } }

        public IReadOnlyList<IReadOnlyDictionary<string, string>> BlackList { get { lock (lists) return lists[0].ToList(); } }

        public bool HasSubscription(EM_EVENT_IVS_TYPE type)
        {
            lock (subscriptions)
                return subscriptions.Any(x => x.Type == (uint)type);
        }

        /// <summary>
        /// The camera reads a plate: each traffic-junction subscription gets the event, stamped with the
        /// camera's own clock, on an SDK thread.
        /// </summary>
        public void DetectPlate(string plateNumber)
        {
            var now = DateTime.UtcNow + UtcOffset;
            var info = new NET_DEV_EVENT_TRAFFICJUNCTION_INFO
            {
                UTC = new NET_TIME_EX { dwYear = (uint)now.Year, dwMonth = (uint)now.Month, dwDay = (uint)now.Day, dwHour = (uint)now.Hour, dwMinute = (uint)now.Minute, dwSecond = (uint)now.Second, dwMillisecond = (uint)now.Millisecond },
                stTrafficCar = new NET_TRAFFICCAR_INFO { szPlateNumber = plateNumber },
            };
            List<(IntPtr Handle, uint Type, fAnalyzerDataCallBack Callback, IntPtr User)> targets;
            lock (subscriptions)
                targets = subscriptions.Where(x => x.Type == (uint)EM_EVENT_IVS_TYPE.TRAFFICJUNCTION).ToList();
            int seq = Interlocked.Increment(ref sequence);
            Task.Run(() =>
            {
                IntPtr pInfo = Marshal.AllocHGlobal(Marshal.SizeOf<NET_DEV_EVENT_TRAFFICJUNCTION_INFO>());
                try
                {
                    Marshal.StructureToPtr(info, pInfo, false);
                    foreach (var target in targets)
                        target.Callback(target.Handle, target.Type, pInfo, IntPtr.Zero, 0, target.User, seq, IntPtr.Zero);
                }
                finally
                {
                    Marshal.DestroyStructure<NET_DEV_EVENT_TRAFFICJUNCTION_INFO>(pInfo);
                    Marshal.FreeHGlobal(pInfo);
                }
            });
        }

        internal bool Accepts(string userName, string password) => this.userName == userName && this.password == password;

        internal object? GetConfig(string command)
        {
            return command == "NTP" ? new NET_CFG_NTP_INFO { emTimeZoneType = TimeZone } : null;
        }

        internal void Subscribe(IntPtr handle, uint type, fAnalyzerDataCallBack callback, IntPtr user)
        {
            lock (subscriptions)
                subscriptions.Add((handle, type, callback, user));
        }

        /// <summary>Ends one subscription, or all of them (null); false when it has none of that handle.</summary>
        internal bool Unsubscribe(IntPtr? handle)
        {
            lock (subscriptions)
                return subscriptions.RemoveAll(x => handle == null || x.Handle == handle) > 0;
        }

        /// <summary>
        /// A list file (CSV with a header row): action 0 replaces the list of that file type, others add to it.
        /// </summary>
        internal void LoadList(byte[] file, byte fileType, byte action)
        {
            var rows = new List<IReadOnlyDictionary<string, string>>();
            using (var csv = new CsvReader(new StringReader(System.Text.Encoding.UTF8.GetString(file)), CultureInfo.InvariantCulture))
            {
                csv.Read();
                csv.ReadHeader();
                while (csv.Read())
                    rows.Add(csv.HeaderRecord!.ToDictionary(h => h, h => csv.GetField(h) ?? string.Empty));
            }
            lock (lists)
            {
                var list = lists[fileType == 1 ? (byte)1 : (byte)0];
                if (action == 0)
                    list.Clear();
                list.AddRange(rows);
            }
        }

        public void Dispose() => NETClient.Detach(this);
    }
}
