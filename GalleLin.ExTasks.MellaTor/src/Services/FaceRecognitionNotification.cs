/*
 * Listens on a gRPC bidirectional stream for face-recognition notifications for one customer
 * database. Each recognized face becomes a cardholder event and, when the camera belongs to a door
 * and the person is in an open-door group, a timed open-door command. Start checks the license,
 * then ListenEvents loads settings and groups before OpenConnection connects with retries, starts
 * a 15-second ping and launches HandleResponsesAsync to read messages. Stop and
 * RestartFaceRecognitionEventListnen share the cancellation source, ping timer and read-loop task
 * held in fields. A restart follows two failed pings in a row or a Connect message from the
 * server.
 */
using Grpc.Core;
using Grpc.Net.ClientFactory;
using Microsoft.Extensions.DependencyInjection;
using RALNERIX.FaceRecognitionCommon.Notification;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.GrpcCommon;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.MellaTor.Services
{
    /// <summary>
    /// Each instance keeps the connection state for a single customer in fields, so one Start call
    /// governs one listener at a time.
    /// </summary>
    public class FaceRecognitionNotification : IFaceRecognitionNotification
    {
        private readonly ILoggerAdapter<FaceRecognitionNotification> logger;
        private readonly IServiceProvider serviceProvider;
        private readonly GrpcClientFactory grpcClientFactory;

        /// <summary>
        /// Set by Start and applied with ChangeDatabase in every scope, so each lookup reads the
        /// customer's own database.
        /// </summary>
        private string DatabaseName = string.Empty;
        private CancellationToken parentCancellationToken;
        private int CustomerID;
        /// <summary>
        /// Replaced on each (re)start by a source linked to the parent token; cancelling it stops
        /// connect retries, the read loop and any pending database calls.
        /// </summary>
        private CancellationTokenSource cancelTokenSourceFaceRecognitionEvents;
        /// <summary>
        /// A deferred LINQ query over the loaded cardholder groups, so it is evaluated again on
        /// each Contains check in FaceRecognitionEventReceived.
        /// </summary>
        private IEnumerable<int> cardholderOpenDoorGroups;
        /// <summary>
        /// Starts as a completed task so that Stop returns at once when no stream was ever opened.
        /// </summary>
        private Task handleResponsTask = Task.CompletedTask;
        /// <summary>
        /// Replaced on every successful connect; the ping callback and the read loop use whichever
        /// stream is current.
        /// </summary>
        private ResponseStreamWriter<ActionMessage, NotificationMessage> requestStream;
        private Timer? pingTimer;
        /// <summary>
        /// Counts ping failures since the last successful ping; a success resets it to zero.
        /// </summary>
        private int CallErrorCount = 0;
        private IModulesHolder modulesHolder;

        public FaceRecognitionNotification(ILoggerAdapter<FaceRecognitionNotification> logger,
            IServiceProvider serviceProvider,
            GrpcClientFactory grpcClientFactory)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;
            this.grpcClientFactory = grpcClientFactory;

            // Lets Stop cancel something even if Start never reached
            // StartListenFaceRecognitionEvents.
            cancelTokenSourceFaceRecognitionEvents = new CancellationTokenSource();
        }

        /// <summary>
        /// Returns without listening when the license has no face-recognition level, the level is
        /// zero, or the license lookup throws, which is only logged.
        /// </summary>
        public void Start(string DatabaseName, int CustomerID,IModulesHolder modulesHolder, CancellationToken cancellationToken)
        {
            this.DatabaseName = DatabaseName;
            this.CustomerID = CustomerID;

            #region Is There Any Camera with the Face Recognition functionality
            int FaceRecognitionEnabled = 0;
            this.modulesHolder = modulesHolder;

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var license = scope.ServiceProvider.GetRequiredService<ILicense>().GetLicense(CustomerID);

                    // The level defaults to 0 when the feature key is absent, which is treated as
                    // disabled below.
                    if(license.LicenseFeatureLevel.ContainsKey(LicenseFeature.CCTV_FaceId))
                        FaceRecognitionEnabled = license.LicenseFeatureLevel.FirstOrDefault(x => x.Key == LicenseFeature.CCTV_FaceId).Value;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, nameof(Start)));
            }

            if (FaceRecognitionEnabled == 0)
                return;
            #endregion

            // Stored only after the license check because every restart links its new token source
            // to this parent token.
            parentCancellationToken = cancellationToken;

            StartListenFaceRecognitionEvents();
        }

        public Task Stop()
        {
            // Disarming the timer before disposing it stops any pending tick from firing again.
            pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            pingTimer?.Dispose();
            pingTimer = null;

            cancelTokenSourceFaceRecognitionEvents?.Cancel();
            cardholderOpenDoorGroups = null;

            // Callers can await this to learn when the read loop has ended after the cancellation
            // above.
            return handleResponsTask;
        }

        private void StartListenFaceRecognitionEvents()
        {
            // The linked source cancels when the parent token is cancelled or when Stop cancels it
            // directly.
            cancelTokenSourceFaceRecognitionEvents = CancellationTokenSource.CreateLinkedTokenSource(parentCancellationToken);

            // The task is not awaited, so Start returns while the settings load and the connection
            // attempts run in the background.
            ListenEvents().ConfigureAwait(false); ;
        }

        private async Task ListenEvents()
        {
            string CollectionName = string.Empty;

            bool UseFaceId = true;
            try
            {
                #region GetData
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    // Switches the scoped data context to the customer's database before any of
                    // the CCTV queries below.
                    millenniumContext.ChangeDatabase(DatabaseName);

                    var ConfSettings = await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.RALNERIXNotificationServerCollection, cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false);
                    CollectionName = ConfSettings.FirstOrDefault()?.Value ?? string.Empty;
                    
                    var OptionsFaceId = await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.UseFaceRecognition, cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false);

                    UseFaceId = Converter.ToBoolean(OptionsFaceId.FirstOrDefault()?.Value);

                    // Without a collection name or with face recognition switched off, no
                    // connection is opened and the listener stays idle.
                    if (string.IsNullOrEmpty(CollectionName) || !UseFaceId)
                        return;

                    var CardholderGroups = await millenniumContext.CCTVFaceRecCardholders_GetListAsync(null, cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false);

                    // Only groups flagged OpenDoor qualify a recognized cardholder for the door
                    // command.
                    cardholderOpenDoorGroups = CardholderGroups.Where(x => x.OpenDoor).Select(x => x.GroupID);
                }
                #endregion

                // A cancellation during the connect retries surfaces here as
                // OperationCanceledException and is swallowed quietly.
                await OpenConnection(CollectionName).ConfigureAwait(false); ;
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, nameof(ListenEvents)));
            }
        }

        private async Task OpenConnection(string CollectionName)
        {
            int retryCount = 0;
            bool connected = false;
            // Captured once, so a restart's new token source does not affect this loop; cancelling
            // the current source ends it.
            var token = cancelTokenSourceFaceRecognitionEvents.Token;

            // Keeps retrying until the Connect message is written or listening is cancelled. The
            // delay is 1000 ms, then 5000 ms once retryCount passes 30, and 60000 ms once it passes
            // 42. For example, after the 31st failure each wait is 5000 ms.
            while (!connected)
            {
                token.ThrowIfCancellationRequested();
                try
                {
                    // The client is built by name from the factory on each attempt, so every retry
                    // opens a fresh call.
                    var client = grpcClientFactory.CreateClient<NotificationService.NotificationServiceClient>("FaceRecognitionNotification");
                    requestStream = new ResponseStreamWriter<ActionMessage, NotificationMessage>(client.Connect());
                    // The Connect message with the collection name must be the first write; if it
                    // throws, the catch below schedules a retry.
                    await requestStream.WriteAsync(new ActionMessage() { Connect = new ConnectMessage() { CollectionName = CollectionName } });

                    connected = true;

                    // Any timer left from an earlier connection is stopped before a new one is
                    // created for this stream.
                    pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                    pingTimer?.Dispose();

                    // One-shot timer that is re-armed only at the end of each callback, so pings
                    // never overlap. For example, a failure sets the count to 1 and re-arms; a
                    // second failure in a row makes it 2, which is greater than 1, so the timer is
                    // dropped and a restart begins.
                    pingTimer = new Timer(async o =>
                    {
                        try
                        {
                            await requestStream.WriteAsync(new ActionMessage() { Ping = new ConnectMessage() { CollectionName = CollectionName } });
                            CallErrorCount = 0;
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, Helpers.GetFullName(this, nameof(OpenConnection)) + " pingTimerCallback");

                            CallErrorCount++;
                            if (CallErrorCount > 1)
                            {
                                CallErrorCount = 0;
                                pingTimer?.Dispose();
                                pingTimer = null;
                                // Not awaited; the restart runs on its own while this callback
                                // returns without re-arming.
                                RestartFaceRecognitionEventListnen();
                                return;
                            }
                        }

                        pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);
                    });

                    // Schedules the first ping 15 seconds after the connection.
                    pingTimer?.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);

                    // Stored so Stop can return it and a restart can wait for the read loop to
                    // finish first.
                    handleResponsTask = HandleResponsesAsync(cancelTokenSourceFaceRecognitionEvents.Token);
                }
                catch (Exception ex)
                {
                    // Failures whose message contains that send-error text are retried without
                    // logging, so repeated unreachable-server attempts do not fill the log.
                    if(!ex.Message.Contains("An error occurred while sending the request"))
                        logger.LogError(ex, Helpers.GetFullName(this, nameof(OpenConnection)) + " OpenConnection(" + CollectionName + ")");

                    int timeOut = 1000;
                    if (retryCount > 42)
                        timeOut = 60000;
                    else if (retryCount > 42)
                        timeOut = 5000;
                    else if (retryCount > 30)
                        timeOut = 5000;

                    // The counter stops at int.MaxValue so incrementing it can never overflow.
                    if (retryCount != int.MaxValue)
                        retryCount++;

                    // Cancelling the token throws out of the delay, ending the retry loop.
                    await Task.Delay(timeOut, token);
                }
            }
        }

        /// <summary>
        /// The order matters: Stop cancels the old source and waits for the old read loop, then a
        /// new linked source and connection are created.
        /// </summary>
        private async Task RestartFaceRecognitionEventListnen()
        {
            await Stop().ConfigureAwait(false);

            StartListenFaceRecognitionEvents();
        }

        private async Task HandleResponsesAsync(CancellationToken token)
        {
            if (requestStream == null)
                return;
            
            try
            {
                // MoveNext ends with false when the server closes the stream, and throws when the
                // token is cancelled.
                while (await requestStream.ResponseStream.MoveNext(token))
                {
                    NotificationMessage? response = requestStream.ResponseStream.Current;
                    switch(response.ActionCase)
                    {
                        case NotificationMessage.ActionOneofCase.Command:
                            // A Command message shuts the listener down: pinging stops and
                            // cancelling the source ends this loop through the catch blocks below.
                            pingTimer?.Dispose();
                            pingTimer = null;
                            cancelTokenSourceFaceRecognitionEvents?.Cancel();
                            break;
                        case NotificationMessage.ActionOneofCase.Message:
                            // Not awaited, so several recognitions can be processed at the same
                            // time while reading continues.
                            FaceRecognitionEventReceived(response.Message);
                            break;
                        case NotificationMessage.ActionOneofCase.Connect:
                            // A Connect from the server triggers a full reconnect; Stop inside it
                            // cancels this loop, which the restart then waits for.
                            RestartFaceRecognitionEventListnen();
                            break;
                        case NotificationMessage.ActionOneofCase.None:
                            continue;
                    }
                }
            }
            catch (OperationCanceledException) 
            {
                // Cancellation is the normal shutdown path, so the timer is stopped without
                // logging.
                pingTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                pingTimer?.Dispose();
                pingTimer = null;
            }
            catch (RpcException ex)
            {
                // A Cancelled status is treated as a normal shutdown; any other gRPC status is
                // logged.
                if (ex.StatusCode != StatusCode.Cancelled)
                    logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(HandleResponsesAsync))} CompanyID:{CustomerID}");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(HandleResponsesAsync))} CompanyID:{CustomerID}");
            }
        }

        private async Task FaceRecognitionEventReceived(EventMessage message)
        {
            string CameraName = string.Empty;
            int CameraTenant = 0;
            int DoorID = 0;
            ObjectType DoorType = ObjectType.Undefined;
            string CardholderName = string.Empty;
            int[] cardholderCards = Array.Empty<int>();

            try
            {
                #region Get Data

                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    // The camera supplies the display name, tenant and optional door used for both
                    // the event and the command.
                    var Camera = (await millenniumContext.CCTVCameras_GetListAsync(ID: message.CameraID, ct: cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false)).FirstOrDefault();

                    if (Camera != null)
                    {
                        CameraName = Camera.Name;
                        CameraTenant = Camera.TenantID;
                        DoorID = Camera.DoorID ?? 0;
                        DoorType = Camera.DoorObjectTypeID ?? ObjectType.Undefined;
                    }

                    // An unknown camera, or one with an empty name, is logged and the notification
                    // is dropped.
                    if (string.IsNullOrEmpty(CameraName))
                    {
                        logger.LogError($"{Helpers.GetFullName(this, nameof(FaceRecognitionEventReceived))} Camera with ID {message.CameraID} for company {CustomerID} not found.");
                        return;
                    }

                    var cardholder = (await millenniumContext.Cardholders_GetListAsync(ID: message.CardholderID, ct: cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false)).FirstOrDefault();

                    // A name is built only when both last and first names are present; otherwise
                    // the cardholder counts as not found.
                    if (cardholder != null && !string.IsNullOrWhiteSpace(cardholder.LastName) && !string.IsNullOrWhiteSpace(cardholder.FirstName))
                    {
                        if (string.IsNullOrWhiteSpace(cardholder.MiddleName))
                            CardholderName = string.Format("{0}, {1}", cardholder.LastName, cardholder.FirstName).Trim();
                        else
                            CardholderName = string.Format("{0}, {2}. {1}", cardholder.LastName, cardholder.FirstName, cardholder.MiddleName).Trim();
                    }

                    if (string.IsNullOrEmpty(CardholderName))
                    {
                        logger.LogError($"{Helpers.GetFullName(this, nameof(FaceRecognitionEventReceived))} Cardholder ID {message.CardholderID} for company {CustomerID} not found.");
                        return;
                    }

                    // Door handling applies only when the camera has a door linked (DoorID above
                    // zero).
                    if (DoorID > 0)
                    {
                        var groups = await millenniumContext.GroupObjects_GetByObjectIDAsync(message.CardholderID, ObjectType.Cardholder, HardwareType.Unspecified, cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false);

                        // Cards are loaded only if one of the cardholder's groups is among the
                        // open-door groups loaded in ListenEvents.
                        if (groups.Any(x => cardholderOpenDoorGroups.Contains(x.GroupID)))
                        {
                            var cards = await millenniumContext.Cards_GetListAsync(CardholderID: message.CardholderID, ct: cancelTokenSourceFaceRecognitionEvents.Token).ConfigureAwait(false);
                            cardholderCards = cards.Select(x => x.ID).ToArray();
                        }
                    }
                }

                #endregion

                // The event is sent for every recognition whose camera and cardholder were found,
                // whether or not a door opens.
                var msg = new HardwareEventMessage()
                {
                    CompanyID = CustomerID,
                    ObjectTypeID = ObjectType.Cardholder,
                    ObjectID = message.CardholderID,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.Cardholder.FaceRecognition(EventStateValue.Cardholder.FaceRecognition.ValueIDs.Preformed),
                    FormatArgs = null,
                    ObjectName = CardholderName,
                    OriginID = message.CameraID,
                    OriginTypeID = ObjectType.CCTVCamera,
                    Tenants = new List<int>() { CameraTenant },
                    AdditionalInfo = "Camera: " + CameraName
                };

                modulesHolder.SendEvent(msg);

                // The open command is sent only when there is a door and at least one card;
                // cardholderCards stays empty when the group check fails.
                if (DoorID > 0 && cardholderCards.Count() > 0)
                {
                    // The hardware type comes from the door's object type, so the command
                    // addresses the door type stored on the camera.
                    var commandMessage = new CommandMessage()
                    {
                        CommandID = HardwareCommands.OpenTimedAccessEx,
                        HardwareType = Converter.ObjectType2HardwareType(DoorType),
                        ObjectID = DoorID,
                        ObjectType = DoorType,
                        CompanyID = CustomerID
                    };

                    // Passes all of the cardholder's card IDs along with the cardholder ID.
                    commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardIDs, cardholderCards);
                    commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardholderID, message.CardholderID);

                    modulesHolder.SendCommand(commandMessage);
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(FaceRecognitionEventReceived))}" + $"Company {CustomerID}.");
            }
        }
    }
}
