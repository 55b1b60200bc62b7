// Stands in for the MobileLockOne cloud: the lock vendor's REST service that GalleLin.Communicators.MobileLockOneCommon's client
// (MobileLockOneClient and its services) calls. A Kestrel minimal app on loopback (a free port)
// serves the routes the client uses, reading the parameters from the query string as the client
// sends them (GET for reads, POST with an empty body for changes). It keeps one client
// application's state: its registered users and their tokens, the gateways and locks, and the
// locks' eKeys, IC cards, passcodes and records, and answers from it. A refusal is an
// errcode/errmsg pair with HTTP 200, with the codes GalleLin.Communicators.MobileLockOneCommon's ErrorCode names; eKey states are the
// numeric strings GalleLin.Communicators.MobileLockOneCommon's KeyStatus reads. No outside host is called.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace MobileLockOneCloud
{
    /// <summary>One request as the cloud received it: method, path (no leading slash) and query.</summary>
    public sealed record CloudRequest(string Method, string Path, IReadOnlyDictionary<string, string> Query);

    public sealed class Cloud : IAsyncDisposable
    {
        /// <summary>eKey states (keyStatus) as the service reports them.</summary>
        public const string KeyNormal = "110401", KeyFrozen = "110405", KeyAuthorised = "110411";

        private static readonly JsonSerializerOptions Json = new() { IncludeFields = true };
        private static readonly object Done = new { errcode = 0, errmsg = "" };

        private readonly string clientId, clientSecret;
        private readonly object sync = new();
        private readonly Dictionary<string, User> users = new();
        private readonly Dictionary<string, (string User, int Uid, DateTimeOffset Expires)> tokens = new();
        private readonly Dictionary<string, string> refreshTokens = new(); // refresh token -> its access token
        private readonly Dictionary<int, Gateway> gateways = new();
        private readonly Dictionary<int, Lock> locks = new();
        private readonly List<Key> keys = new();
        private readonly List<Card> cards = new();
        private readonly List<Passcode> passcodes = new();
        private readonly List<Record> records = new();
        /// <summary>
        /// All state lives only in this instance's memory and is lost when it is disposed. This one
        /// counter hands out the user uids and the key, card, passcode and record ids alike, so
        /// within one Cloud an id is never repeated across those kinds.
        /// </summary>
        private int lastId = 1000;
        private WebApplication? app;

        /// <summary>Every request received, oldest first.</summary>
        public ConcurrentQueue<CloudRequest> Requests { get; } = new();

        /// <summary>Base address of the service, e.g. http://127.0.0.1:5123/.</summary>
        public string Url { get; private set; } = string.Empty;

        /// <summary>Lifetime of the access tokens it gives (expires_in), in seconds.</summary>
        public int TokenLifetime { get; set; } = 7776000;

        public Cloud(string clientId, string clientSecret)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
        }

        /// <summary>A user of the client application; the service keeps the password's MD5.</summary>
        public void AddUser(string username, string password)
        {
            lock (sync)
                users[username] = new User { username = username, regtime = Now(), PasswordMd5 = Md5(password), Uid = ++lastId };
        }

        public void AddGateway(int gatewayId, string name, bool online)
        {
            lock (sync)
                gateways[gatewayId] = new Gateway { gatewayId = gatewayId, gatewayName = name, gatewayMac = Mac(gatewayId), gatewayVersion = 2, networkName = "net", isOnline = online ? 1 : 0 };
        }

        /// <summary>A lock, reached through the gateway (or through none). "3" in its features: passcodes and IC cards.</summary>
        public void AddLock(int lockId, string alias, int? gatewayId)
        {
            lock (sync)
            {
                // The battery level is fixed at 100 and lockData is just "data" plus the lock id.
                // Both are built here, not read from a lock.
                locks[lockId] = new Lock { lockId = lockId, lockName = "L" + lockId, lockAlias = alias, lockMac = Mac(lockId), electricQuantity = 100, featureValue = "3", lockData = "data" + lockId, date = Now(), GatewayId = gatewayId, hasGateway = (byte)(gatewayId.HasValue ? 1 : 0) };
                if (gatewayId.HasValue && gateways.TryGetValue(gatewayId.Value, out var gateway))
                    gateway.lockNum++;
            }
        }

        /// <summary>The lock's open state as the last remote command left it (1 unlocked, 0 locked).</summary>
        public int LockState(int lockId)
        {
            lock (sync)
                return locks[lockId].state;
        }

        /// <summary>The lock's alias (its name in the apps), as the last rename left it.</summary>
        public string? LockAlias(int lockId)
        {
            lock (sync)
                return locks[lockId].lockAlias;
        }

        public async Task StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            app = builder.Build();
            app.Urls.Add("http://127.0.0.1:0");
            MapRoutes();
            await app.StartAsync();
            Url = app.Urls.First().TrimEnd('/') + "/";
        }

        public async ValueTask DisposeAsync()
        {
            if (app != null)
                await app.DisposeAsync();
        }

        private void MapRoutes()
        {
            Post("oauth2/token", false, (q, _) =>
            {
                if (q.GetValueOrDefault("grant_type") == "refresh_token")
                {
                    // A refreshed pair replaces the old one: the old access token stops working.
                    if (!refreshTokens.Remove(q.GetValueOrDefault("refresh_token") ?? string.Empty, out var access))
                        return Error(10011, "invalid refresh_token");
                    tokens.Remove(access, out var old);
                    return Issue(old.User, old.Uid);
                }
                if (!users.TryGetValue(q.GetValueOrDefault("username") ?? string.Empty, out var user) || user.PasswordMd5 != q.GetValueOrDefault("password"))
                    return Error(10007, "invalid account or invalid password");
                return Issue(user.username, user.Uid);
            });

            Get("v3/user/list", false, (q, _) => Page(users.Values, q));
            Post("v3/user/register", false, (q, _) =>
            {
                var name = q.GetValueOrDefault("username") ?? string.Empty;
                if (name.Length == 0 || !name.All(char.IsAsciiLetterOrDigit))
                    return Error(30002, "invalid username, only English character and digits are allowed");
                if (users.ContainsKey(name))
                    return Error(30003, "existing registered users");
                users[name] = new User { username = name, regtime = Now(), PasswordMd5 = q.GetValueOrDefault("password"), Uid = ++lastId };
                return new { errcode = 0, username = name };
            });
            Post("v3/user/resetPassword", false, (q, _) =>
            {
                if (!users.TryGetValue(q.GetValueOrDefault("username") ?? string.Empty, out var user))
                    return Error(-3, "invalid parameter");
                user.PasswordMd5 = q.GetValueOrDefault("password");
                return Done;
            });
            Post("v3/user/delete", false, (q, _) => users.Remove(q.GetValueOrDefault("username") ?? string.Empty) ? Done : Error(30004, "invalid userid to delete"));

            Get("v3/lock/list", true, (q, _) => Page(locks.Values.Where(l => !q.ContainsKey("groupId") || l.groupId == Int(q, "groupId")), q));
            Get("v3/lock/detail", true, (q, _) => FindLock(q, out var l) ?? l);
            Get("v3/lock/unlock", true, (q, user) => Remote(q, user, 1, 12));
            Get("v3/lock/lock", true, (q, user) => Remote(q, user, 0, 11));
            Get("v3/lock/queryOpenState", true, (q, _) => ThroughGateway(q, out var l) ?? new { errcode = 0, l.state });
            Get("v3/lock/queryDate", true, (q, _) => ThroughGateway(q, out var l) ?? new { errcode = 0, date = Now() + l.ClockOffset });
            Post("v3/lock/updateDate", true, (q, _) =>
            {
                if (ThroughGateway(q, out var l) is { } refused)
                    return refused;
                // There is no lock clock here. Setting the date only stores how far it is from the
                // host clock; queryDate and the lock dates of remote-command records add that
                // offset back.
                l.ClockOffset = Long(q, "date") - Now();
                return new { errcode = 0, date = Long(q, "date") };
            });
            Post("v3/lock/rename", true, (q, _) =>
            {
                if (FindLock(q, out var l) is { } refused)
                    return refused;
                l.lockAlias = q.GetValueOrDefault("lockAlias");
                return Done;
            });

            Get("v3/gateway/list", true, (q, _) => Page(gateways.Values, q));

            Post("v3/key/send", true, (q, user) =>
            {
                if (FindLock(q, out var l) is { } refused)
                    return refused;
                var receiver = q.GetValueOrDefault("receiverUsername") ?? string.Empty;
                if (!users.TryGetValue(receiver, out var holder))
                    return Error(-4064, "failed. The eKey can only be sent to a registered account");
                if (receiver == user)
                    return Error(-2019, "you cannot send an eKey to yourself");
                var key = new Key { keyId = ++lastId, lockId = l.lockId, username = receiver, uid = holder.Uid, senderUsername = user };
                SetPeriod(key, q);
                key.keyName = q.GetValueOrDefault("keyName");
                key.remarks = q.GetValueOrDefault("remarks");
                key.remoteEnable = Int(q, "remoteEnable");
                key.keyRight = Int(q, "keyRight");
                key.keyStatus = key.keyRight == 1 ? KeyAuthorised : KeyNormal;
                keys.Add(key);
                return new { errcode = 0, key.keyId };
            });
            Get("v3/key/list", true, (q, user) => Page(keys.Where(k => k.username == user && (!q.ContainsKey("lockAlias") || locks[k.lockId].lockAlias == q["lockAlias"])
                                                                   && (!q.ContainsKey("groupId") || locks[k.lockId].groupId == Int(q, "groupId"))).Select(HeldKey), q));
            Get("v3/key/get", true, (q, user) =>
            {
                var key = keys.FirstOrDefault(k => k.username == user && k.lockId == Int(q, "lockId"));
                return key == null ? Error(-1008, "eKey does not exist") : HeldKey(key);
            });
            Get("v3/lock/listKey", true, (q, _) => FindLock(q, out var l) ?? Page(keys.Where(k => k.lockId == l.lockId), q));
            Post("v3/key/delete", true, (q, _) => ChangeKey(q, k => keys.Remove(k)));
            Post("v3/key/update", true, (q, _) => ChangeKey(q, k => { k.keyName = q.GetValueOrDefault("keyName"); k.remoteEnable = Int(q, "remoteEnable"); }));
            Post("v3/key/changePeriod", true, (q, _) => ChangeKey(q, k => SetPeriod(k, q)));
            Post("v3/key/freeze", true, (q, _) => ChangeKey(q, k => k.keyStatus = KeyFrozen));
            Post("v3/key/unfreeze", true, (q, _) => ChangeKey(q, k => k.keyStatus = k.keyRight == 1 ? KeyAuthorised : KeyNormal));
            Post("v3/key/authorize", true, (q, _) => ChangeKey(q, k => { k.keyRight = 1; if (k.keyStatus != KeyFrozen) k.keyStatus = KeyAuthorised; }));
            Post("v3/key/unauthorize", true, (q, _) => ChangeKey(q, k => { k.keyRight = 0; if (k.keyStatus != KeyFrozen) k.keyStatus = KeyNormal; }));

            Get("v3/identityCard/list", true, (q, _) => FindLock(q, out var l) ?? Page(cards.Where(c => c.lockId == l.lockId), q));
            foreach (var add in new[] { "add", "addForReversedCardNumber" })
                Post("v3/identityCard/" + add, true, (q, user) =>
                {
                    if (Reach(q, "addType", out var l) is { } refused)
                        return refused;
                    var card = new Card { cardId = ++lastId, lockId = l.lockId, cardNumber = q.GetValueOrDefault("cardNumber"), createDate = Now(), senderUsername = user };
                    SetCard(card, q);
                    card.cardName = q.GetValueOrDefault("cardName");
                    card.cardType = Int(q, "cardType");
                    cards.Add(card);
                    return new { errcode = 0, card.cardId };
                });
            Post("v3/identityCard/delete", true, (q, _) => ChangeCard(q, "deleteType", c => cards.Remove(c)));
            Post("v3/identityCard/clear", true, (q, _) =>
            {
                if (ThroughGateway(q, out var l) is { } refused)
                    return refused;
                cards.RemoveAll(c => c.lockId == l.lockId);
                return Done;
            });
            Post("v3/identityCard/rename", true, (q, _) => ChangeCard(q, null, c => c.cardName = q.GetValueOrDefault("cardName")));
            Post("v3/identityCard/changePeriod", true, (q, _) => ChangeCard(q, "changeType", c => SetCard(c, q)));

            Get("v3/lock/listKeyboardPwd", true, (q, _) => FindLock(q, out var l) ?? Page(passcodes.Where(p => p.lockId == l.lockId), q));
            Post("v3/keyboardPwd/get", true, (q, user) =>
            {
                if (FindLock(q, out var l) is { } refused)
                    return refused;
                string code;
                do code = Random.Shared.Next(1000000, 9999999).ToString();
                while (passcodes.Any(p => p.lockId == l.lockId && p.keyboardPwd == code));
                var passcode = new Passcode { keyboardPwdId = ++lastId, lockId = l.lockId, keyboardPwd = code, keyboardPwdName = q.GetValueOrDefault("keyboardPwdName"), keyboardPwdType = Int(q, "keyboardPwdType"), startDate = Long(q, "startDate"), endDate = Long(q, "endDate"), sendDate = Now(), senderUsername = user };
                passcodes.Add(passcode);
                return new { errcode = 0, passcode.keyboardPwd, passcode.keyboardPwdId };
            });
            Post("v3/keyboardPwd/add", true, (q, user) =>
            {
                if ((Reach(q, "addType", out var l) ?? CheckPasscode(l.lockId, q.GetValueOrDefault("keyboardPwd"), 0)) is { } refused)
                    return refused;
                var passcode = new Passcode { keyboardPwdId = ++lastId, lockId = l.lockId, keyboardPwd = q["keyboardPwd"], keyboardPwdName = q.GetValueOrDefault("keyboardPwdName"), keyboardPwdType = Int(q, "keyboardPwdType"), startDate = Long(q, "startDate"), endDate = Long(q, "endDate"), sendDate = Now(), isCustom = 1, senderUsername = user };
                passcodes.Add(passcode);
                return new { errcode = 0, passcode.keyboardPwdId };
            });
            Post("v3/keyboardPwd/delete", true, (q, _) => ChangePasscode(q, "deleteType", p => passcodes.Remove(p)));
            Post("v3/keyboardPwd/change", true, (q, _) =>
            {
                var id = Int(q, "keyboardPwdId");
                if (q.TryGetValue("newKeyboardPwd", out var code) && CheckPasscode(Int(q, "lockId"), code, id) is { } invalid)
                    return invalid;
                return ChangePasscode(q, "changeType", p =>
                {
                    p.keyboardPwd = code ?? p.keyboardPwd;
                    p.keyboardPwdName = q.GetValueOrDefault("keyboardPwdName") ?? p.keyboardPwdName;
                    if (Long(q, "startDate") != 0) p.startDate = Long(q, "startDate");
                    if (Long(q, "endDate") != 0) p.endDate = Long(q, "endDate");
                });
            });

            Get("v3/lockRecord/list", true, (q, _) => FindLock(q, out var l) ?? Page(records.Where(r => r.lockId == l.lockId
                                                    && (!q.ContainsKey("startDate") || r.lockDate >= Long(q, "startDate"))
                                                    && (!q.ContainsKey("endDate") || r.lockDate <= Long(q, "endDate"))).OrderByDescending(r => r.lockDate), q));
        }

        private void Get(string path, bool token, Func<Dictionary<string, string>, string, object> answer) => Map("GET", path, token, answer);

        private void Post(string path, bool token, Func<Dictionary<string, string>, string, object> answer) => Map("POST", path, token, answer);

        /// <summary>
        /// Every call names the client application (clientId, and clientSecret where the client
        /// sends it) and carries the current time (date, within 5 minutes); a call on the user's
        /// behalf carries a valid access token.
        /// </summary>
        private void Map(string method, string path, bool token, Func<Dictionary<string, string>, string, object> answer)
        {
            app!.MapMethods("/" + path, new[] { method }, (HttpRequest request) =>
            {
                var q = request.Query.ToDictionary(p => p.Key, p => p.Value.ToString());
                Requests.Enqueue(new CloudRequest(method, path, q));
                lock (sync)
                {
                    object reply;
                    string user = string.Empty;
                    if (q.GetValueOrDefault("clientId") != clientId)
                        reply = Error(10000, "invalid client_id");
                    else if (!token && q.GetValueOrDefault("clientSecret") != clientSecret)
                        reply = Error(10001, "invalid client");
                    else if (q.ContainsKey("date") && Math.Abs(Long(q, "date") - Now()) > 300000)
                        reply = Error(80000, "date must be current time, in 5 minutes");
                    else if (token && (!tokens.TryGetValue(q.GetValueOrDefault("accessToken") ?? string.Empty, out var t) || t.Expires <= DateTimeOffset.UtcNow))
                        reply = Error(10003, "invalid token");
                    else
                    {
                        if (token)
                            user = tokens[q["accessToken"]].User;
                        reply = answer(q, user);
                    }
                    return Results.Json(reply, Json);
                }
            });
        }

        private object Issue(string user, int uid)
        {
            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            tokens[access] = (user, uid, DateTimeOffset.UtcNow.AddSeconds(TokenLifetime));
            refreshTokens[refresh] = access;
            return new { uid, openid = uid, access_token = access, expires_in = TokenLifetime, refresh_token = refresh, scope = "user,key,room", token_type = "Bearer" };
        }

        private object? FindLock(Dictionary<string, string> q, out Lock l)
        {
            return locks.TryGetValue(Int(q, "lockId"), out l!) ? null : Error(-1003, "lock does not exist");
        }

        /// <summary>A command the lock itself must carry out reaches it through its gateway.</summary>
        private object? ThroughGateway(Dictionary<string, string> q, out Lock l)
        {
            if (FindLock(q, out l) is { } refused)
                return refused;
            if (l.GatewayId is not int gateway)
                return Error(-2012, "the lock is not connected to any gateway");
            return gateways[gateway].isOnline == 1 ? null : Error(-3002, "the gateway is offline. Please check and try again");
        }

        /// <summary>A change sent "via gateway" (2) goes to the lock; one via the phone (1) is only recorded.</summary>
        private object? Reach(Dictionary<string, string> q, string changeType, out Lock l)
        {
            return Int(q, changeType) == 2 ? ThroughGateway(q, out l) : FindLock(q, out l);
        }

        private object Remote(Dictionary<string, string> q, string user, int state, int recordType)
        {
            if (ThroughGateway(q, out var l) is { } refused)
                return refused;
            // No lock is driven. Once the gateway check passes, the stored state changes and a
            // record is logged with success 1, so a remote command here never fails at the lock.
            l.state = state;
            records.Add(new Record { recordId = ++lastId, lockId = l.lockId, recordTypeFromLock = 28, recordType = recordType, success = 1, username = user, lockDate = Now() + l.ClockOffset, serverDate = Now(), electricQuantity = (byte)l.electricQuantity });
            return Done;
        }

        private object ChangeKey(Dictionary<string, string> q, Action<Key> change)
        {
            var key = keys.FirstOrDefault(k => k.keyId == Int(q, "keyId"));
            if (key == null)
                return Error(-1008, "eKey does not exist");
            change(key);
            return Done;
        }

        private object ChangeCard(Dictionary<string, string> q, string? changeType, Action<Card> change)
        {
            if ((changeType != null ? Reach(q, changeType, out _) : FindLock(q, out _)) is { } refused)
                return refused;
            var card = cards.FirstOrDefault(c => c.cardId == Int(q, "cardId") && c.lockId == Int(q, "lockId"));
            if (card == null)
                return Error(-1021, "this IC card does not exist");
            change(card);
            return Done;
        }

        private object ChangePasscode(Dictionary<string, string> q, string changeType, Action<Passcode> change)
        {
            if (Reach(q, changeType, out _) is { } refused)
                return refused;
            var passcode = passcodes.FirstOrDefault(p => p.keyboardPwdId == Int(q, "keyboardPwdId") && p.lockId == Int(q, "lockId"));
            if (passcode == null)
                return Error(-3, "invalid parameter");
            change(passcode);
            return Done;
        }

        private object? CheckPasscode(int lockId, string? code, int keyboardPwdId)
        {
            if (code == null || code.Length < 6 || code.Length > 9 || !code.All(char.IsAsciiDigit))
                return Error(-3006, "invalid passcode. Passcode should be between 6 - 9 digits in length");
            return passcodes.Any(p => p.lockId == lockId && p.keyboardPwd == code && p.keyboardPwdId != keyboardPwdId)
                ? Error(-3007, "the same passcode already exists. Please use another one") : null;
        }

        private static void SetPeriod(Key key, Dictionary<string, string> q)
        {
            key.startDate = Long(q, "startDate");
            key.endDate = Long(q, "endDate");
            key.startDay = Long(q, "startDay");
            key.endDay = Long(q, "endDay");
            key.weekDays = q.GetValueOrDefault("weekDays");
            key.keyType = q.ContainsKey("keyType") ? Int(q, "keyType") : 1;
        }

        private static void SetCard(Card card, Dictionary<string, string> q)
        {
            card.startDate = Long(q, "startDate");
            card.endDate = Long(q, "endDate");
            card.cyclicConfig = q.TryGetValue("cyclicConfig", out var cyclic) ? JsonNode.Parse(cyclic) : new JsonArray();
        }

        /// <summary>An eKey as its holder sees it: the key with its lock's data.</summary>
        private object HeldKey(Key k)
        {
            var l = locks[k.lockId];
            return new { errcode = 0, k.keyId, k.keyName, l.lockData, k.lockId, userType = "1", k.keyStatus, l.lockName, l.lockAlias, l.lockMac, l.electricQuantity, k.startDate, k.endDate, k.remarks, k.keyRight, l.featureValue, k.remoteEnable };
        }

        private static object Page<T>(IEnumerable<T> all, Dictionary<string, string> q)
        {
            var items = all.ToList();
            int pageNo = Math.Max(1, Int(q, "pageNo")), pageSize = q.ContainsKey("pageSize") ? Math.Max(1, Int(q, "pageSize")) : 20;
            return new { errcode = 0, list = items.Skip((pageNo - 1) * pageSize).Take(pageSize).ToList(), pageNo, pageSize, pages = (items.Count + pageSize - 1) / pageSize, total = items.Count };
        }

        private static object Error(int errcode, string errmsg) => new { errcode, errmsg, description = errmsg };

        private static int Int(Dictionary<string, string> q, string name) => int.TryParse(q.GetValueOrDefault(name), out var v) ? v : 0;

        private static long Long(Dictionary<string, string> q, string name) => long.TryParse(q.GetValueOrDefault(name), out var v) ? v : 0;

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        private static string Mac(int id) => string.Join(":", BitConverter.GetBytes((long)id).Take(6).Reverse().Select(b => b.ToString("X2")));

        // The records the service keeps; public fields are the JSON the client reads.
        private sealed class User { public string username = string.Empty; public long regtime; internal string? PasswordMd5; internal int Uid; }
        private sealed class Gateway { public int gatewayId; public string? gatewayMac, gatewayName, networkName; public int gatewayVersion, lockNum, isOnline; }
        private sealed class Lock { public int lockId, electricQuantity, groupId, state; public string? lockName, lockAlias, lockMac, featureValue, lockData; public byte hasGateway; public long date; internal int? GatewayId; internal long ClockOffset; }
        private sealed class Key { public int keyId, lockId, uid, keyRight, remoteEnable, keyType = 1; public string? username, keyName, keyStatus, weekDays, senderUsername, remarks; public long startDate, endDate, startDay, endDay; }
        private sealed class Card { public int cardId, lockId, cardType = 1; public string? cardNumber, cardName, senderUsername; public long startDate, endDate, createDate; public JsonNode? cyclicConfig; }
        private sealed class Passcode { public int keyboardPwdId, lockId, keyboardPwdType, isCustom; public string? keyboardPwd, keyboardPwdName, senderUsername; public long startDate, endDate, sendDate; }
        private sealed class Record { public long recordId, lockDate, serverDate; public int lockId, recordTypeFromLock, recordType, success; public string? username, keyboardPwd; public byte electricQuantity; }
    }
}
