/*
 * Keeps one company's SignalR link to the FENRIVEX hub open, reports its state as hardware events
 * and passes incoming hub messages to FENRIVEXActions. Connect builds the connection with the
 * token in its query string, hooks Closed, runs the OpenConnection retry loop and registers the
 * hub handlers. Close tears all of that down. A one-permit semaphore keeps Connect and Close from
 * overlapping, and a cancellation source cuts short the waits between retries. When the link
 * drops, Connection_Closed reports OffLine, waits, closes and tells IFenrivexNotification about
 * the company, while Reconnect swaps the token and connects again.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using FENRIVEX.APIModels;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Json;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    public class FENRIVEXClient : Interfaces.IUMCClient
    {
        private readonly ILoggerAdapter logger;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        private readonly string DatabaseName;
        public int CompanyID { get; private set; }
        private readonly string CompanyName;

        /// <summary>
        /// OpenConnection raises this to 60 seconds after five minutes of failures and to 300
        /// seconds after thirty-five, and a confirmed connection sets it back to 5 seconds.
        /// </summary>
        private int timeOut = 1000*5; //5 seconds wait for re connect to FENRIVEX Hub
        private string Token;
        private readonly IEventSender eventSender;
        private readonly IServiceProvider factory;
        /// <summary>
        /// One permit, taken by Connect and Close. OpenConnection runs while Connect holds it, so
        /// Close can only start once the retry loop has ended.
        /// </summary>
        private readonly SemaphoreSlim semaphore;
        private HubConnection connection;
        /// <summary>
        /// True while Connection_Closed is hooked to connection.Closed, so the handler is added
        /// once per connection and removed in Close.
        /// </summary>
        private bool subscribed = false;

        /// <summary>
        /// The last state reported, used so that OffLine is sent once per drop rather than on every
        /// path that notices it.
        /// </summary>
        private bool IsOnline = true;
        /// <summary>
        /// Zero means the setting has not been read yet.
        /// </summary>
        private int ReconnectDelay = 0;
        /// <summary>
        /// DateTime.MaxValue means no failure in the current run of attempts. The first failure
        /// stores its time, and the backoff is measured from it.
        /// </summary>
        private DateTime connectionFailedTime = DateTime.MaxValue;
        /// <summary>
        /// Close cancels this and only Reconnect replaces it. After a Close, a plain Connect finds
        /// it already cancelled, so the first retry wait ends the loop.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Set once the hub handlers are on the current connection. Close clears it because the
        /// connection they were added to is disposed.
        /// </summary>
        private bool SignalRActionsSubscribed = false;

        private readonly FENRIVEXActions fenrivexActions;

        public FENRIVEXClient(ILoggerAdapter logger, Microsoft.Extensions.Configuration.IConfiguration configuration, IServiceProvider factory, int CompanyID, string DatabaseName, string CompanyName, string Token, IEventSender eventSender)
        {
            this.logger = logger;
            this.configuration = configuration;
            this.CompanyID = CompanyID;
            this.DatabaseName = DatabaseName;
            this.CompanyName = CompanyName;
            this.Token = Token;
            this.eventSender = eventSender;
            this.factory = factory;

            semaphore = new SemaphoreSlim(1, 1);

            // Resolved once from the root provider and shared by all hub handlers of this client.
            fenrivexActions = factory.GetRequiredService<FENRIVEXActions>();
        }

        public async Task Close()
        {
            // Cancelling before taking the semaphore ends a retry wait inside a running Connect,
            // so that Connect returns and frees the semaphore. Otherwise Close would block for the
            // whole retry loop.
            cancellationTokenSource.Cancel();

            await semaphore.WaitAsync();

            try
            {
                if (connection != null)
                {
                    // Unhooked before stopping so that the deliberate StopAsync does not run
                    // Connection_Closed and start a reconnect.
                    if (subscribed)
                        connection.Closed -= Connection_Closed;
                    subscribed = false;
                    if (connection.State == HubConnectionState.Connected)
                    {
                        try
                        {
                            if (connection.State != HubConnectionState.Disconnected)
                                await connection.StopAsync().ConfigureAwait(false);
                        }
                        catch { }

                        if (IsOnline)
                        {
                            SendEvent(FENRIVEXStatus.ValueIDs.OffLine);
                            IsOnline = false;
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // These cleanup steps run even when the steps above threw. Nulling the field makes
                // the next Connect build a fresh connection, and the semaphore is released last.
                SignalRActionsSubscribed = false;
                try
                {
                    if (connection != null)
                        await connection.DisposeAsync().ConfigureAwait(false);
                }
                catch { }

                connection = null;
                semaphore.Release();
            }
        }

        /// <summary>
        /// If the server rejects this token, retrying cannot help. Clearing Token stops both the
        /// retry loop and ReconectOnLostConnection. TokenReset is sent before FENRIVEXDisconnected.
        /// </summary>
        private Task Connection_Closed(Exception error)
        {
            // The token check looks for the current Token inside the exception text, so it matches
            // only the rejection of this exact token.
            if (error!= null && error.Message.Contains($"Company with token={this.Token} not found"))
            {
                this.cancellationTokenSource.Cancel();
                this.Token = string.Empty;
				SendEvent(FENRIVEXStatus.ValueIDs.WrongTicket);
				SendEvent(FENRIVEXStatus.ValueIDs.OffLine);
                return Close();
			}

			logger.LogError(error, $"FENRIVEX connection lost. Start new connection. Company={CompanyName}. Thread Id={System.Threading.Thread.CurrentThread.ManagedThreadId}");
            // Any other drop is treated as temporary: OffLine is reported once, then the delayed
            // close and notification follow.
            if (IsOnline)
            {
                SendEvent(FENRIVEXStatus.ValueIDs.OffLine);
                IsOnline = false;
            }

            return ReconectOnLostConnection();
        }

        private async Task ReconectOnLostConnection()
        {
            // Read once from FENRIVEX:DelaySecondsBetweenReconnect, with 5 passed as the fallback. A
            // later nonzero value is kept.
            if (ReconnectDelay == 0)
                ReconnectDelay = Converter.ToInt32(configuration[$"FENRIVEX:DelaySecondsBetweenReconnect"], 5);
			// An empty Token means it was rejected or cleared, so nothing is scheduled.
			if (string.IsNullOrEmpty(this.Token))
				return;

			await Task.Delay(TimeSpan.FromSeconds(ReconnectDelay));
            // No new connection is made here. The client is closed, and IFenrivexNotification is told
            // about CompanyID in a fresh scope.
            await Close().ConfigureAwait(false);

            // A new scope gives the notification its own scoped services, which are disposed when
            // it returns.
            using (var scope = factory.CreateScope())
            {
                await scope.ServiceProvider.GetService<IFenrivexNotification>().TickedChanged(CompanyID);
            }
        }

        /// <summary>
        /// Every status goes out as a HardwareEventMessage for the FENRIVEX object type with object
        /// 0, tenant list {0} and local time.
        /// </summary>
        private void SendEvent(FENRIVEXStatus.ValueIDs eventID)
        {
            eventSender.SendEvent(new HardwareEventMessage
            {
                CompanyID = CompanyID,
                ObjectTypeID = ObjectType.FENRIVEX,
                ObjectID = 0,
                Time = DateTime.Now,
                StateValueID = new FENRIVEXStatus(eventID),
                Tenants = new List<int> { 0 },
                ObjectName = "FENRIVEX"
            });
        }

        public async Task Connect()
        {
            bool failed = false;
            await semaphore.WaitAsync();
            try
            {
                // With an empty token Connect does nothing and leaves the connection as it is.
                if (Token.Length > 0)
                {
                    if (connection == null)
                        connection = new HubConnectionBuilder().WithUrl($"{configuration["Ultra:FENRIVEX:Hub"] ?? "https://fenrivex.example/"}/ultra?token=" + Token).Build();

                    if (!subscribed)
                        connection.Closed += Connection_Closed;
                    subscribed = true;

                    logger.LogWarning($"FENRIVEX client starting connection, Company=" + CompanyName);

                    await OpenConnection();
                    // Handlers are added after OpenConnection returns, whether it confirmed the
                    // link or left through cancellation or the early return. The flag keeps a
                    // second Connect on the same connection from adding them twice.
                    if (connection != null && !SignalRActionsSubscribed)
                    {
                        connection.On<FENRIVEX.APIModels.CardholdersSynchronizationRequest>("CardholdersSynchronization", CardholdersSynchronization);
                        connection.On<FENRIVEX.APIModels.OpenDoorRequest>("OpenDoor", OpenDoor);
                        connection.On<FENRIVEX.APIModels.SendDoorsListRequest>("GetDoors", GetDoors);
                        connection.On<FENRIVEX.APIModels.SendCardsListRequest>("GetCards", GetCards);
                        connection.On<FENRIVEX.APIModels.LockRecordsNotification>("SendMobileLockOneEvent", SendMobileLockOneEvent);
                        connection.On<FENRIVEX.APIModels.MobileLockOneCredentials>("SendMobileLockOneCredentials", SendMobileLockOneCredentials);
                        connection.On<FENRIVEX.APIModels.GetLiveViewRequest>("GetLiveViewRequest", GetLiveView);

                        this.SignalRActionsSubscribed = true;
                        IsOnline = true;
                    }
                }
            }
            catch (Exception ee)
            {
                logger.LogError(ee, "FENRIVEX client starting connection failed. Company=" + CompanyName);
                failed = true;
            }
            finally
            {
                semaphore.Release();
            }

            // Close runs only after the semaphore is released here, because it takes the same
            // semaphore and would otherwise wait on itself.
            if (failed)
                await Close();
        }
        private async Task OpenConnection()
        {
            // wait stays false for the first attempt so it starts at once. Any failure sets it, so
            // later attempts first sleep timeOut milliseconds.
            bool wait = false;
            bool alreadyConnected = false;
            while (true)
            {
                try
                {
                    if (wait)
                    {
                        try
                        {
                            await Task.Delay(timeOut, cancellationTokenSource.Token).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                            break;
                        }
                    }

                    // The loop also ends once the token has been cleared, for example after the
                    // hub rejected it.
                    if ((connection == null)
                        || string.IsNullOrEmpty(Token))
                        break;

                    if (connection.State == HubConnectionState.Disconnected)
                    {
                        await connection.StartAsync().ConfigureAwait(false);
                        await Task.Delay(100).ConfigureAwait(false);
                    }
                    else alreadyConnected = true;

                    // A connected transport is not enough. The hub must also confirm the token
                    // through VerifyConnection; a refusal is a failed attempt like the others below.
                    // It ends its connection (Closed unhooked meanwhile, so no reconnect starts), so
                    // the next attempt starts one and reports OnLine.
                    if (connection.State != HubConnectionState.Connected
                            || !await connection.InvokeAsync<bool>("VerifyConnection", Token).ConfigureAwait(false))
                    {
                        connection.Closed -= Connection_Closed;
                        await connection.StopAsync().ConfigureAwait(false);
                        connection.Closed += Connection_Closed;
                        throw new Microsoft.AspNetCore.SignalR.HubException($"FENRIVEX hub did not confirm the company token. Company={CompanyName}");
                    }
                    // A confirmed connection resets the backoff, so the next run of failures
                    // starts again at 5 seconds.
                    timeOut = 1000*5;
                    connectionFailedTime = DateTime.MaxValue;
                    // FENRIVEXConnected is sent only when this call actually started the connection,
                    // not when it found one already up.
                    if (!alreadyConnected)
                    {
                        logger.LogWarning($"FENRIVEX connection established. Company=" + CompanyName);
                        SendEvent(FENRIVEXStatus.ValueIDs.OnLine);
                    }
                    IsOnline = true;
                    break;
                }
                catch (OperationCanceledException e1)
                {
                    // A cancelled start or invoke is treated as a lost link. The loop keeps
                    // retrying, while the detached ReconectOnLostConnection waits ReconnectDelay
                    // and calls Close, whose cancellation then ends the next wait.
                    wait = true;
                    logger.LogWarning(e1, $"FENRIVEX connection lost. Open connection failed, re-connect Hub. Company=" + CompanyName);
                    // Not awaited: its Close waits for the semaphore this Connect holds.
                    _ = ReconectOnLostConnection();
                }
                catch (InvalidOperationException ex)
                {
                    wait = true;
                    // This exact message means the connection is already starting or started. The
                    // loop stops and leaves the rest to the detached reconnect.
                    if (ex.Message.Equals("The HubConnection cannot be started if it is not in the Disconnected state."))
                    {
                        logger.LogWarning(ex, $"FENRIVEX connection lost. Open connection failed, re-connect Hub. Company=" + CompanyName);
                        _ = ReconectOnLostConnection();
                        return;
                    }
                    // Unlike the general branch below, this one sends ConnectionFailed on every
                    // such failure.
                    logger.LogError(ex, $"FENRIVEX connection lost. Open connection failed. Company=" + CompanyName);
                    SendEvent(FENRIVEXStatus.ValueIDs.ConnectionFailed);
                    IsOnline = false;
                }
                catch (Exception e2)
                {
                    // FENRIVEXConnectionFailed is sent only for the first failure of a run, not on
                    // every retry.
                    if (!wait)
                        SendEvent(FENRIVEXStatus.ValueIDs.ConnectionFailed);
                    wait = true;
                    IsOnline = false;
                    if (connectionFailedTime == DateTime.MaxValue)
                        connectionFailedTime = DateTime.Now;
                    // Both checks run in the same pass. If failures began at minute 0, waits stay
                    // at 5 seconds until more than 5 minutes have passed, then 60 seconds, and 300
                    // seconds once more than 35 minutes have passed.
                    if (timeOut == 1000*5)
                    {
                        if ((DateTime.Now - connectionFailedTime).TotalMinutes > 5)
                            timeOut = 1000*60;
                    }

                    if (timeOut == 1000*60)
                    {
                        if ((DateTime.Now - connectionFailedTime).TotalMinutes > 35)
                            timeOut = 1000*300;
                    }

                    logger.LogError(e2, $"FENRIVEX connection lost. Open connection failed. Company={CompanyName}. Reconnect timeout:{timeOut / 1000} seconds.");
                }
            }
        }
        /// <summary>
        /// Copying the field to a local first means a Close that nulls it between the check and the
        /// State read cannot cause a null dereference.
        /// </summary>
        public bool IsConnected()
        {
            var con = connection;
            if (con == null)
                return false;
            return con.State == HubConnectionState.Connected;
        }
        /// <summary>
        /// The new token is stored before Close, so an empty token leaves the client closed. A
        /// fresh cancellation source is needed because Close cancelled the old one.
        /// </summary>
        public async Task Reconnect(string Token)
        {
            this.Token = Token;
            await Close().ConfigureAwait(false);
            if (string.IsNullOrEmpty(Token))
                return;

            cancellationTokenSource = new CancellationTokenSource();
            await Connect().ConfigureAwait(false);
        }

        /// <summary>
        /// The hub handlers registered in Connect all follow this form: pass CompanyID,
        /// DatabaseName and the request to FENRIVEXActions, and log any exception so it never
        /// reaches SignalR's dispatcher.
        /// </summary>
        public async Task CardholdersSynchronization(CardholdersSynchronizationRequest request)
        {
            try
            {
                await fenrivexActions.CardholdersSynchronization(CompanyID, DatabaseName, request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Cardholders Synchronization failed. CompanyID: {CompanyID}");
            }
        }


        public async Task GetDoors(SendDoorsListRequest request)
        {
            try
            {
                await fenrivexActions.GetDoors(CompanyID, DatabaseName, request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Get Doors for CardID={request.CardID}. CompanyID: {CompanyID}");
            }
        }

        public async Task OpenDoor(OpenDoorRequest request)
        {
            try
            {
                await fenrivexActions.OpenDoor(CompanyID, DatabaseName, request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. OpenDoor for CardID={request.CardID}, CompanyID: {CompanyID}, DoorID:{request.DoorID} failed.");
            }
        }

        /// <summary>
        /// Not registered as a hub handler. It passes the current Token instead of a request, so
        /// after a rejection it runs with an empty token.
        /// </summary>
        public async Task CardSynchronize()
        {
            try
            {
                await fenrivexActions.CardSynchronize(Token, CompanyID, DatabaseName).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Card syncronization failed. CompanyID: {CompanyID}");
            }
        }

        public async Task GetCards(SendCardsListRequest request)
        {
            try
            {
                await fenrivexActions.GetCards(CompanyID, DatabaseName, request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Get Cards for CardID={request.CardID}. CompanyID: {CompanyID}. Thread Id={System.Threading.Thread.CurrentThread.ManagedThreadId}");
            }
        }

        public async Task SendMobileLockOneEvent(LockRecordsNotification lockRecordsNotify)
        {
            try
            {
                await fenrivexActions.SendMobileLockOneEvent(CompanyID, DatabaseName, lockRecordsNotify).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Cardholders Synchronization failed. CompanyID: {CompanyID}");
            }
        }

        public async Task SendMobileLockOneCredentials(MobileLockOneCredentials mobileLockOneCredentials)
        {
            try
            {
                await fenrivexActions.SendMobileLockOneCredentials(CompanyID, DatabaseName, mobileLockOneCredentials).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Cardholders Synchronization failed. CompanyID: {CompanyID}");
            }
        }

        /// <summary>
        /// Registered under the hub name GetLiveViewRequest, which differs from this method's name.
        /// </summary>
        public async Task GetLiveView(GetLiveViewRequest request)
        {
            try
            {
                await fenrivexActions.GetLiveView(CompanyID, DatabaseName, request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                this.logger.LogError(e, $"FENRIVEX integration. Get GetLiveView for DoorID={request.DoorID}, TypeID={request.TypeID}. CompanyID: {CompanyID}. Thread Id={System.Threading.Thread.CurrentThread.ManagedThreadId}");
            }
        }
    }
}
