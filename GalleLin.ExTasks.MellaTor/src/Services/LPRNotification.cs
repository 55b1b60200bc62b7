/*
 * Keeps a per-customer gRPC duplex stream open to a licence-plate recognition notification service
 * and turns its messages into system events and door display commands. Start stores the database,
 * customer, modules holder and parent token, then launches a background listener. The listener
 * reads CCTV settings and opens the stream with retries only if a company name is set and the
 * online flag is true. Once connected, a self-rescheduling ping timer and a response loop share
 * one linked cancellation source. Stop or a CloseAll message cancels them, while a Reconnect
 * message or two failed pings in a row restart the whole listener. Each plate message is matched
 * to a camera and reported as an event; for a camera tied to a door, the plate is looked up as a
 * vehicle cardholder to send a display command.
 */
using Grpc.Core;
using Grpc.Net.ClientFactory;
using Microsoft.Extensions.DependencyInjection;
using Ultra.LPRRecognitionCommon.Notification;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
// using GalleLin.Common.SystemEvents; -- namespace in no part of the tree and nothing in this file uses it
using GalleLin.DataProvider.Interfaces;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.GrpcCommon;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.MellaTor.Services
{
    public class LPRNotification : ILPRNotification
    {
        private readonly ILoggerAdapter<LPRNotification> logger;
        private readonly IServiceProvider serviceProvider;
        public int CustomerID { get; private set; }
        private readonly GrpcClientFactory grpcClientFactory;
        /// <summary>
        /// Linked to the token given to Start and replaced on every start or restart, so cancelling
        /// it stops the current retry loop, response loop and database calls without cancelling the
        /// parent token.
        /// </summary>
        private CancellationTokenSource cancelTokenSourceLPREvents;

        public LPRNotification(ILoggerAdapter<LPRNotification> logger, IServiceProvider serviceProvider, GrpcClientFactory grpcClientFactory)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;
            this.grpcClientFactory = grpcClientFactory;
            cancelTokenSourceLPREvents = new CancellationTokenSource();
        }

        private string DatabaseName;
        private IModulesHolder modulesHolder;
        /// <summary>
        /// Starts completed so Stop can be awaited before any connection exists; each successful
        /// connect replaces it with that connection's response loop.
        /// </summary>
        private Task handleResponsTask = Task.CompletedTask;
        private CancellationToken parentCancellationToken;

        /// <summary>
        /// Holds the duplex call of the latest connect attempt; written by the connect step and the
        /// ping timer, read by the response loop.
        /// </summary>
        private ResponseStreamWriter<ActionMessage, NotificationMessage> requestStream;
        /// <summary>
        /// One-shot timer that reschedules itself after each ping, so one ping finishes before the
        /// next is scheduled.
        /// </summary>
        private Timer pingTimer;
        /// <summary>
        /// Consecutive ping failures; any successful ping resets it to 0.
        /// </summary>
        private int CallErrorCount = 0;

        /// <summary>
        /// Only stores its arguments and starts listening in the background, so it returns before
        /// any connection is made and reports no connection failure to the caller.
        /// </summary>
        public void Start(string DatabaseName, int CustomerID, IModulesHolder modulesHolder, CancellationToken cancellationToken)
        {
            this.DatabaseName = DatabaseName;
            this.CustomerID = CustomerID;
            this.modulesHolder = modulesHolder;
            this.parentCancellationToken = cancellationToken;

            StartListenLPREvents();
        }

        private void StartListenLPREvents()
        {
            // Disposes the previous source and links a fresh one to the parent, so a restart gets
            // an uncancelled token while a cancelled parent token still cancels it.
            cancelTokenSourceLPREvents?.Dispose();
            cancelTokenSourceLPREvents = CancellationTokenSource.CreateLinkedTokenSource(parentCancellationToken);
            // Not awaited: ListenEvents runs in the background and catches its own exceptions.
            ListenEvents().ConfigureAwait(false);
        }

        private async Task ListenEvents()
        {
            string CompanyNameUnique = string.Empty;

            try
            {

                logger.LogInformation($"CompanyID:{CustomerID} Start LPR connection");

                // Settings are read in a short-lived scope with the context switched to this
                // customer's database, and the scope is disposed before connecting, so it is not
                // held during the retry loop.
                using (IServiceScope scope = serviceProvider.CreateScope())
                {
                    IMillenniumNet millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    // Check LPR settings for company
                    var userCompanyname = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.MGI_LPRCompanyNameUnique, cancelTokenSourceLPREvents.Token).ConfigureAwait(false)).FirstOrDefault();
                    CompanyNameUnique = userCompanyname?.Value ?? string.Empty;
                    var LprOnlineStr = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.MGI_CCTVOnline, cancelTokenSourceLPREvents.Token).ConfigureAwait(false)).FirstOrDefault();

                    bool MgiLPROnline = Converter.ToBoolean(LprOnlineStr?.Value);

                    // A missing company name or an online flag that is not true ends the listener
                    // without connecting; this check runs again only on a later Start or restart.
                    if (string.IsNullOrEmpty(CompanyNameUnique) || !MgiLPROnline)
                    {
                        logger.LogInformation($"CompanyID:{CustomerID} MELLATOR Off line or MGI_LPRCompanyNameUnique parameter empty");
                        return;
                    }
                }

                // When cancelled, the retry delay inside OpenConnection throws
                // OperationCanceledException, which the first catch below swallows; any other
                // exception is logged and ends the listener.
                await OpenConnection(CompanyNameUnique).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
            }
        }

        /// <summary>
        /// Retries until the Connect message is written or the listener is cancelled. There is no
        /// attempt limit, only a delay between tries.
        /// </summary>
        private async Task OpenConnection(string CompanyNameUnique)
        {
            logger.LogInformation($"CompanyID:{CustomerID} Start connecting");

            int retryCount = 0;
            bool connected = false;
            // Captured once, so the loop keeps checking the source that was current when
            // connecting began.
            CancellationToken token = cancelTokenSourceLPREvents.Token;

            while (!connected && !token.IsCancellationRequested)
            {
                try
                {
                    // A new client and call are created on every attempt, so a failed call is
                    // never reused.
                    var client = grpcClientFactory.CreateClient<NotificationService.NotificationServiceClient>("LPRNotification");
                    requestStream = new ResponseStreamWriter<ActionMessage, NotificationMessage>(client.Connect());
                    // The connection counts as established only after the Connect message is
                    // written; a failure here takes the retry path below.
                    await requestStream.WriteAsync(new ActionMessage() { Connect = new ConnectMessage() { CompanyNameUnique = CompanyNameUnique } });
                    connected = true;

                    // Drops any timer left from an earlier connection before creating one for this
                    // stream.
                    pingTimer?.Dispose();
                    // The Timer(callback) constructor leaves the timer unscheduled, so the first
                    // ping fires only after the Change call below, 15 seconds after connecting.
                    pingTimer = new Timer(async o =>
                    {
                        try
                        {
                            await requestStream.WriteAsync(new ActionMessage() { Ping = new ConnectMessage() { CompanyNameUnique = CompanyNameUnique } });
                            CallErrorCount = 0;
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, Helpers.GetFullName(this) + " pingTimerCallback");
                            // Example: one failed ping sets the count to 1 and the timer is
                            // rescheduled. A second failure in a row makes it 2, which stops
                            // pinging and restarts the listener without rescheduling. A success in
                            // between resets the count to 0.
                            CallErrorCount++;
                            if (CallErrorCount > 1) // получили ошибку 2 раза подрят -> перезапустим прослушку
                            {
                                CallErrorCount = 0;
                                pingTimer?.Dispose();
                                pingTimer = null;
                                RestartLPREventListnen();
                                return;
                            }
                        }
                        // Rescheduled only after the write completes, with no period, so each ping
                        // starts 15 seconds after the previous one ends.
                        pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);
                    });
                    pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan); // ждем начиная со второго вызова - 15 секунд

                    // The response loop is started but not awaited, so OpenConnection returns once
                    // connected; Stop later returns this task.
                    handleResponsTask = HandleResponsesAsync(cancelTokenSourceLPREvents.Token);
                }
                catch (Exception ex)
                {
                    // Failures whose message contains this text are retried without logging; every
                    // failure takes the same delay path.
                    if (!ex.Message.Contains("An error occurred while sending the request"))
                    {
                        logger.LogError(ex, $"{Helpers.GetFullName(this)} OpenConnection({CompanyNameUnique})");
                    }

                    // Backoff: retryCount 0 to 30 waits 1 s, 31 to 42 waits 5 s, and 43 or more
                    // waits 60 s. For example, the 32nd failure (count 31) waits 5 s and the 44th
                    // (count 43) waits 60 s.
                    int IntervalMs = 1000; // 1 second

                    if (retryCount > 42)
                    {
                        IntervalMs = 60000; // 60 sec
                    }
                    else if (retryCount > 30)
                    {
                        IntervalMs = 5000; // 5 sec
                    }

                    // The count stops at Int32.MaxValue instead of overflowing to a negative
                    // value, which would fall back to the 1-second delay.
                    if (retryCount != Int32.MaxValue)
                    {
                        retryCount++;
                    }

                    // If the token is cancelled, the delay throws OperationCanceledException,
                    // which leaves the loop and OpenConnection.
                    await Task.Delay(IntervalMs, token);
                }
            }
        }

        /// <summary>
        /// Awaits Stop, which cancels the current source and returns the running response loop, so
        /// the new listener starts only after that loop has ended; the callers in this class do not
        /// await the restart.
        /// </summary>
        private async Task RestartLPREventListnen()
        {
            await Stop().ConfigureAwait(false);
            StartListenLPREvents();
        }

        /// <summary>
        /// Disposes the ping timer and cancels the current linked source, which ends the retry
        /// delay, the response loop and pending calls using that token. The returned task completes
        /// when the response loop finishes; the source itself is disposed on the next start.
        /// </summary>
        public Task Stop()
        {
            pingTimer?.Dispose();
            pingTimer = null;
            cancelTokenSourceLPREvents?.Cancel();
            return handleResponsTask;
        }

        private async Task HandleResponsesAsync(CancellationToken token)
        {
            if (requestStream == null)
            {
                return;
            }

            try
            {
                // MoveNext returns false when the server ends the stream; the loop then exits
                // without any restart.
                while (await requestStream.ResponseStream.MoveNext(token))
                {
                    var item = requestStream.ResponseStream.Current;
                    switch (item.ActionCase)
                    {
                        // CloseAll stops pinging and cancels without restarting; the cancelled
                        // token ends the loop at the next read.
                        case NotificationMessage.ActionOneofCase.CloseAll:
                            pingTimer?.Dispose();
                            pingTimer = null;
                            cancelTokenSourceLPREvents?.Cancel();
                            break;
                        case NotificationMessage.ActionOneofCase.Message:
                            // Not awaited, so the loop keeps reading while this message's database
                            // lookups run; the handler logs its own failures.
                            LPREventReceived(item.Message);
                            break;
                        case NotificationMessage.ActionOneofCase.Reconnect:
                            // The restart cancels this loop's token through Stop and starts a
                            // fresh listener once this loop has exited.
                            RestartLPREventListnen();
                            break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                pingTimer?.Dispose();
                pingTimer = null;
            }
            catch (RpcException ex)
            {
                // A Cancelled status is handled like cancellation and is not logged; any other
                // status is.
                if (ex.StatusCode != StatusCode.Cancelled)
                {
                    logger.LogError(ex, $"{Helpers.GetFullName(this)} CompanyID:{CustomerID}");
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this)} CompanyID:{CustomerID}");
            }
        }

        private async Task LPREventReceived(LPRMessage message)
        {
            string CameraName = string.Empty;
            int CameraTenant = 0;
            int DoorID = 0;
            ObjectType DoorType = ObjectType.Undefined;

            try
            {
                using (IServiceScope scope = serviceProvider.CreateScope())
                {
                    IMillenniumNet millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    var camera = (await millenniumContext.CCTVCameras_GetListAsync(message.CameraID, null, null, cancelTokenSourceLPREvents.Token).ConfigureAwait(false)).FirstOrDefault();
                    // The defaults above stand for "no camera", and an empty name after this
                    // lookup aborts the message.
                    if (camera != null)
                    {
                        CameraName = camera.Name;
                        CameraTenant = camera.TenantID;
                        DoorID = camera.DoorID ?? 0;
                        DoorType = camera.DoorObjectTypeID ?? ObjectType.Undefined;
                    }

                    // A camera with an empty name is treated like a missing one: no event is sent
                    // and no plate check runs.
                    if (string.IsNullOrEmpty(CameraName))
                    {
                        logger.LogError($"{Helpers.GetFullName(this)} Camera with ID {message.CameraID} for company {CustomerID} not found.");
                        return;
                    }
                }

                // The event carries the camera as its object, the camera's tenant, local time and
                // the plate in AdditionalInfo. It is sent before, and regardless of, the door
                // check.
                HardwareEventMessage hardwarevent = new()
                {
                    CompanyID = CustomerID,
                    ObjectTypeID = ObjectType.Camera,
                    ObjectID = message.CameraID,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.MellaTor.MellaTorEvent(EventStateValue.MellaTor.MellaTorEvent.ValueIDs.LPRevent),
                    FormatArgs = null,
                    ObjectName = CameraName,
                    OriginID = 0,
                    Tenants = [CameraTenant],
                    AdditionalInfo = message.LicensePlate
                };
                modulesHolder.SendEvent(hardwarevent);


                // Only a camera tied to a door (DoorID above 0) leads to a plate lookup; DoorType
                // stays Undefined if the camera has no door object type.
                if (DoorID > 0)
                {
                    await CheckLicensePlate(message.LicensePlate, DoorID, DoorType);
                }
                else
                {
                    logger.LogWarning($"{Helpers.GetFullName(this)}Company {CustomerID}. Door not found for cameraID {message.CameraID} not found");
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this)}Company {CustomerID}.");
            }
        }

        private async Task CheckLicensePlate(string licensePlate, int doorID, ObjectType doorType)
        {
            try
            {
                // Declared outside the scope so the results outlive it; the database scope is
                // released before the command is built.
                DataProvider.Models.MillenniumNet.Cardholder car;
                DataProvider.Models.MillenniumNet.Card card;

                using (IServiceScope scope = serviceProvider.CreateScope())
                {
                    IMillenniumNet millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    // Each '*' in the plate is replaced by '_' before the search, so "AB*123" is
                    // searched as "AB_123". Only the first vehicle cardholder returned is used.
                    car = (await millenniumContext.Cardholders_SearchAsync(new() { EmployeeID = licensePlate.Replace('*', '_'), OperatorID = 0, CardholderTypeSearch = GalleLin.Common.CardholderType.Vehicle }, int.MaxValue, cancelTokenSourceLPREvents.Token).ConfigureAwait(false)).FirstOrDefault();
                    if (car == null)
                    {
                        logger.LogWarning($"{Helpers.GetFullName(this)}Company {CustomerID}. Car with license plate:{licensePlate} not found");
                        return;
                    }

                    // Only the cardholder's first card is used; a vehicle with no card gets no
                    // command.
                    card = (await millenniumContext.Cards_GetListAsync(car.ID, null, null, null, null, cancelTokenSourceLPREvents.Token).ConfigureAwait(false)).FirstOrDefault();
                    if (card == null)
                    {
                        logger.LogWarning($"{Helpers.GetFullName(this)}Company {CustomerID}. Car with ID:{car.ID} card not found");
                        return;
                    }
                }

                // A display-message command addressed to the camera's door, with the hardware type
                // derived from the door's object type.
                CommandMessage commandMessage = new()
                {
                    CommandID = HardwareCommands.DisplayMessage,
                    HardwareType = Converter.ObjectType2HardwareType(doorType),
                    ObjectID = doorID,
                    ObjectType = doorType,
                    CompanyID = CustomerID
                };
                // The card ID is passed as a one-element array under DisplaySettings, and the
                // cardholder ID under CardCMTID.
                commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.DisplaySettings, new int[] { card.ID });
                commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardCMTID, car.ID);

                modulesHolder.SendCommand(commandMessage);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this)}Company {CustomerID}. LicensePlate:{licensePlate}, DoorID:{doorID}, DoorType:{doorType}");
            }
        }
    }
}
