/*
 * Runs the MellaTor module for one customer. It dispatches server commands, starts and stops the
 * module, polls MGI cameras for events and forwards them as hardware events, keeps the database
 * camera list in step with the MGI service, and reacts to audit events. Start stores the customer
 * context and launches StartReadEvents without awaiting it. StartReadEvents loads settings, waits
 * for any earlier poller, creates new cancellation sources, syncs face recognition with the cloud
 * when enabled, restarts the face and LPR notifications and starts ReadEventsAsync.
 * cancelTokenSourceEventReader is linked to cancelTokenSource, so Stop cancels everything, while
 * CameraSynchronization cancels only the poller before starting it again.
 */
using Grpc.Core;

using Microsoft.Extensions.DependencyInjection;

using Newtonsoft.Json;

using SkiaSharp;

using System.Collections.Concurrent;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using static GalleLin.Common.EventStateValue.MellaTor;
using GalleLin.Common.ExternalSystems;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.ExTasks.MellaTor.Models;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

using AcceptedEventTypes = GalleLin.ExTasks.SoltaVo.Models.AcceptedEventTypes;
using Camera = GalleLin.ExTasks.SoltaVo.Models.Camera;
using ClipError = GalleLin.ExTasks.SoltaVo.Models.ClipError;
using ClipStatus = GalleLin.ExTasks.SoltaVo.Models.ClipStatus;
using CreateClip = GalleLin.ExTasks.SoltaVo.Models.CreateClip;

namespace GalleLin.ExTasks.MellaTor.Services
{
    public partial class MellaTor : IExTaskModule
    {
        #region Commands

        /// <summary>
        /// Executes command received from the server
        /// </summary>
        /// <param name="command">Command</param>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            logger.LogInformation("Command received: {0}", command.ToString());

            try
            {
                // Camera sync and alarm clip creation run in the background, and the command
                // returns an empty result at once. The face commands are awaited and their result
                // text is returned. Unknown commands and exceptions also return empty.
                switch (command.CommandID)
                {
                    case ExTaskCommandType.SyncCameras:
                        _ = CameraSynchronization();
                        break;
                    case ExTaskCommandType.MellaTor_CreateFaceCollection:
                        return await CreateCollection().ConfigureAwait(false);
                    case ExTaskCommandType.MellaTor_DeleteFaceCollection:
                        return await DeleteCollection().ConfigureAwait(false);
                    case ExTaskCommandType.FaceRecognitionSyncCameras:
                        return await CloudCameraSynchronization().ConfigureAwait(false);
                    case ExTaskCommandType.MellaTor_SyncFaces:
                        return await SyncFaces(false).ConfigureAwait(false);
                    case ExTaskCommandType.MellaTor_DeleteFace:
                        return await DeleteFace(command.JsonParams).ConfigureAwait(false);
                    case ExTaskCommandType.MellaTor_AddFace:
                        return await AddFace(command.JsonParams).ConfigureAwait(false);
                    case ExTaskCommandType.MellaTor_FullDownloadFaces:
                        return await SyncFaces(true).ConfigureAwait(false);
                    case ExTaskCommandType.CreateAlarmClip:
                        _ = CreateAlarmClip(command);
                        return string.Empty;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, nameof(ExecuteExTaskCommand)));
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates a clip for an alarm and stores the clip ID in the alarm
        /// </summary>
        /// <param name="command">Command with clip parameters</param>
        private async Task CreateAlarmClip(ExTaskCommand command)
        {
            // These are declared outside the try block so the catch block can see them. Only
            // cameraToken and SI_Key are read after assignment.
            var SI_Key = string.Empty;
            var cameraToken = string.Empty;
            var createClips = false;

            try
            {
                // A null deserialization result ends the method without logging. JSON that fails
                // to parse throws and is logged by the catch.
                var cmdParam = JsonConvert.DeserializeObject<GalleLin.Common.ExternalSystems.CreateClip>(command.JsonParams);
                if (cmdParam == null) { return; }

                using var scope = serviceProvider.CreateScope();
                var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                millenniumContext.ChangeDatabase(DatabaseName);

                // All CCTV settings are read at once and picked by name below. A missing value
                // falls back to empty, false or 0.
                var config = await millenniumContext.CCTVSettings_GetListAsync(null, cancelTokenSource.Token).ConfigureAwait(false);

                SI_Key = config.FirstOrDefault(x => x.Name == CCTVOption.Key)?.Value ?? string.Empty;
                var isOnline = Converter.ToBoolean(config.FirstOrDefault(x => x.Name == CCTVOption.OnLine)?.Value, false);
                // This assigns the TenantID field of the class, not a local variable.
                TenantID = Converter.ToInt32(config.FirstOrDefault(x => x.Name == CCTVOption.TenantID)?.Value, 0);
                createClips = Converter.ToBoolean(config.FirstOrDefault(x => x.Name == CCTVOption.CreateAlarmClips)?.Value, false);

                // Nothing is done, and nothing is logged, unless the connection is marked online
                // and alarm clips are enabled.
                if (!isOnline || !createClips) { return; }

                if (string.IsNullOrEmpty(SI_Key))
                {
                    throw new ExecutionException("MELLATOR not configured");
                }

                cameraToken = (await millenniumContext.CCTVCameras_GetListAsync(cmdParam.CameraID, null, CCTVType.MGI, cancelTokenSource.Token).ConfigureAwait(false))
                              .FirstOrDefault()?.Extra ?? string.Empty;
                // The context is closed once the camera row is read. The historical log update
                // below uses other contexts from the same scope.
                millenniumContext.Close();

                if (cameraToken == null)
                {
                    throw new ExecutionException($"MellaTor Camera with ID:{cmdParam.CameraID} not found");
                }

                // The clip is requested with the AllToken taken from the camera row's Extra JSON.
                cameraToken = JsonConvert.DeserializeObject<Camera>(cameraToken)?.AllToken ?? string.Empty;
                if (cameraToken == null)
                {
                    throw new ExecutionException($"MellaTor Camera with ID:{cmdParam.CameraID} not found");
                }

                int ClipID = 0;

                // The clip covers 20 seconds before and 20 seconds after the current time in UTC.
                // It goes into the Alarm Clips group, is titled with the alarm ID, and is set to
                // be deleted after seven days.
                var clip = await mgiHelper.CreateClip(cameraToken, new CreateClip
                {
                    start = DateTime.Now.AddSeconds(-20).ToUniversalTime(),
                    end = DateTime.Now.AddSeconds(20).ToUniversalTime(),
                    delete_at = DateTime.Now.AddDays(7).ToUniversalTime(),
                    group = "Alarm Clips",
                    title = $"Alarm #{cmdParam.AlarmID}"
                }, null, cancelTokenSource.Token).ConfigureAwait(false);

                if (clip == null)
                {
                    throw new ExecutionException($"Send command to create clip for MellaTor Camera with ID:{cmdParam.CameraID} failed");
                }

                // A recording-disabled error gets its own message; any other error code is
                // included in the message as is.
                if (clip.status == ClipStatus.error)
                {
                    if (clip.error_code == ClipError.camera_recording_disabled)
                    {
                        throw new ExecutionException($"Start write clip failed{Environment.NewLine}Error: Camera recording disabled");
                    }

                    throw new ExecutionException($"Start write clip failed{Environment.NewLine}Error:{clip.error_code}");
                }

                // The clip ID from the service is cast to int, and 0 is treated as no clip
                // created.
                ClipID = (int)clip.id;
                if (ClipID == 0)
                {
                    throw new ExecutionException("Clip was not created");
                }

                // find historical log database
                if (string.IsNullOrEmpty(hisLogDatabaseName))
                {
                    // The historical log database name is looked up once from the company record
                    // in the master database and kept in hisLogDatabaseName for later alarms.
                    var masterContext = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                    await masterContext.OpenAsync().ConfigureAwait(false);
                    var companies = await masterContext.Companies_GetListAsync(CustomerID, cancelTokenSource.Token).ConfigureAwait(false);
                    hisLogDatabaseName = companies?.FirstOrDefault()?.HistoricalLog ?? string.Empty;
                    if (string.IsNullOrEmpty(hisLogDatabaseName))
                    {
                        throw new ExecutionException($"Company with ID: {CustomerID} not found");
                    }

                    masterContext.Close();
                }

                var logContext = scope.ServiceProvider.GetRequiredService<IMillenniumLog>();
                logContext.ChangeDatabase(hisLogDatabaseName);
                // Only the clip ID argument is given; the other optional values are passed as
                // null.
                await logContext.Alarms_UpdateAsync(cmdParam.AlarmID, null, null, null, null, null, ClipID, cancelTokenSource.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every failure, including the ExecutionException texts above, ends here and is
                // only logged, because the command has already returned to the server.
                logger.LogError(ex, "CreateAlarmClip error.");
            }
        }

        #endregion

        #region Start and Stop

        /// <summary>
        /// Starts the module
        /// </summary>
        /// <param name="CustomerID">Customer ID</param>
        /// <param name="DatabaseName">Customer database name</param>
        /// <param name="ModulesHolder">Modules holder</param>
        public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
        {
            // Stores the customer context that every other method relies on, then returns at once
            // while StartReadEvents runs in the background.
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.ModulesHolder = ModulesHolder;

            _ = StartReadEvents();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts notifications and the event poller
        /// </summary>
        private async Task StartReadEvents()
        {
            // Settings are loaded first, because ReadEventsAsync reads its delays from them.
            settings = await moduleSetting.Get().ConfigureAwait(false);

            // Waits for an earlier poller to finish, so it has stopped before the camera table is
            // cleared. CameraSynchronization cancels the old poller before calling this method.
            await readEventsTask.ConfigureAwait(false);

            // New sources replace cancelled ones. The event reader source is linked, so cancelling
            // cancelTokenSource also stops the poller.
            cancelTokenSource = new CancellationTokenSource();
            cancelTokenSourceEventReader = CancellationTokenSource.CreateLinkedTokenSource(cancelTokenSource.Token);
            // Cleared once the old poller has ended, then refilled by GetCamerasToReadEventsAsync.
            camerasToReadEvents.Clear();

            // When the connection is not marked online, nothing is started and no poller runs.
            if (!await IsMgiOnline().ConfigureAwait(false)) { return; }

            // Runs before the notifications restart, so the cloud cameras and faces are synced and
            // the face recognition lists are filled first.
            await VerifyNeedSyncWithCloud().ConfigureAwait(false);

            // Both notifications are stopped together and awaited before they are started again
            // with the new token.
            await Task.WhenAll(faceRecognitionNotification.Stop(), lPRNotification.Stop()).ConfigureAwait(false);

            logger.LogInformation("Call FaceRecognition  and LPR Start");
            faceRecognitionNotification.Start(DatabaseName, CustomerID, ModulesHolder, cancelTokenSource.Token);
            lPRNotification.Start(DatabaseName, CustomerID, ModulesHolder, cancelTokenSource.Token);

            // The event reader token is used here, so cancelling the poller also cancels this
            // load.
            await GetCamerasToReadEventsAsync().ConfigureAwait(false);

            // With no pollable cameras, readEventsTask keeps the earlier, finished task.
            if (camerasToReadEvents.Count == 0) { return; }

            readEventsTask = ReadEventsAsync();
        }

        /// <summary>
        /// Reads whether face recognition is in use (UseFaceRecognition and a collection name) and,
        /// when it is, synchronizes the cloud cameras and faces; this also fills
        /// FaceRecognitionCameras and FaceRecognitionGroups, which ProcessEventMessage reads.
        /// </summary>
        private async Task VerifyNeedSyncWithCloud()
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);
                    var useFaceRecognition = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.UseFaceRecognition, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault()?.Value;
                    var collectionName = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault()?.Value;
                    // Example: UseFaceRecognition set to true with no collection name leaves face
                    // recognition disabled and skips the cloud sync.
                    IsFaceRecognitionEnabled = Converter.ToBoolean(useFaceRecognition) && !string.IsNullOrEmpty(collectionName);
                }

                if (!IsFaceRecognitionEnabled) { return; }

                await CloudCameraSynchronization().ConfigureAwait(false);
                // Cameras are synced before faces. Both refill the lists that ProcessEventMessage
                // and CameraSynchronization check.
                await SyncFaces(false).ConfigureAwait(false);
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(VerifyNeedSyncWithCloud)));
            }
        }

        /// <summary>
        /// Stops the module
        /// </summary>
        public async Task Stop()
        {
            // Cancelling the main source also cancels the linked event reader source, which ends
            // the poller loop.
            cancelTokenSource.Cancel();

            // Waits for the poller and both notifications before the shared state is cleared, so
            // the poller is not reading a table that is being emptied.
            await Task.WhenAll(readEventsTask, faceRecognitionNotification.Stop(), lPRNotification.Stop()).ConfigureAwait(false);

            // These are cleared so a later Start refills them from the database and the cloud.
            camerasToReadEvents.Clear();
            IsFaceRecognitionEnabled = false;
            FaceRecognitionCameras.Clear();
            FaceRecognitionGroups.Clear();
        }

        #endregion

        #region Events

        /// <summary>
        /// Checks if MELLATOR is 'On Line'
        /// </summary>
        private async Task<bool> IsMgiOnline()
        {
            // Any exception gives false, and so does a cancelled settings read, because
            // GetCctvSettings returns an empty list then.
            try
            {
                using var scope = serviceProvider.CreateScope();
                var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                millenniumContext.ChangeDatabase(DatabaseName);

                var config = await GetCctvSettings(millenniumContext).ConfigureAwait(false);
                return IsCctvOnLine(config);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(IsMgiOnline)));
                return false;
            }
        }

        /// <summary>
        /// Polls cameras for events and sends them to the server
        /// </summary>
        private async Task ReadEventsAsync()
        {
            // Each pass visits every camera in the table, then waits DelayBetweenCallsMiliseconds.
            // Online status is refreshed only on a pass that starts after CheckOnlineTime.
            while (!cancelTokenSourceEventReader.IsCancellationRequested)
            {
                // The time is taken once per pass, so all cameras in the pass share the same
                // online-check decision.
                var timeToCheck = DateTime.Now;

                foreach (var item in camerasToReadEvents)
                {
                    if (cancelTokenSourceEventReader.IsCancellationRequested) { return; }

                    try
                    {
                        if (timeToCheck > CheckOnlineTime)
                        {
                            item.Value.IsOnline = await mgiHelper.IsCameraAvailableAsync(item.Value.CameraToken, null, cancelTokenSourceEventReader.Token).ConfigureAwait(true);
                        }

                        // Offline cameras are skipped; they are not asked for events until a pass
                        // finds them online again.
                        if (!item.Value.IsOnline) { continue; }

                        // Events are requested from the camera's LastEventTime onward.
                        var events = await mgiHelper.GetCameraEventsAsync(item.Value.CameraToken, item.Value.LastEventTime, cancelTokenSourceEventReader.Token).ConfigureAwait(false);

                        foreach (var ev in events)
                        {
                            if (ev.time > item.Value.LastEventTime)
                            {
                                // The stored time moves just past the newest event seen, so the
                                // next request starts after it: an event at 12:00:00.000 moves it
                                // to 12:00:00.001.
                                item.Value.LastEventTime = ev.time.AddMilliseconds(1);
                            }

                            if (cancelTokenSourceEventReader.IsCancellationRequested) { return; }

                            MellaTorEvent.ValueIDs valueID;
                            switch (ev.EventType)
                            {
                                case AcceptedEventTypes.network:
                                    // Network events map to OnLine or OffLine from the online
                                    // flag, and a missing flag counts as offline. Event types
                                    // other than network, motion and object and scene detection
                                    // are skipped by continue.
                                    valueID = ev.online.GetValueOrDefault() ? MellaTorEvent.ValueIDs.OnLine : MellaTorEvent.ValueIDs.OffLine;
                                    break;
                                case AcceptedEventTypes.motion:
                                    valueID = MellaTorEvent.ValueIDs.Motion;
                                    break;
                                case AcceptedEventTypes.object_and_scene_detection:
                                    valueID = MellaTorEvent.ValueIDs.ObjectAndSceneDetection;
                                    break;
                                default:
                                    continue;
                            }

                            // The tenant list always includes 0. A camera tenant of 5 gives [0,
                            // 5], and a tenant of 0 is reduced to [0] by Distinct.
                            var msg = new HardwareEventMessage()
                            {
                                CompanyID = CustomerID,
                                ObjectTypeID = ObjectType.CCTVCamera,
                                ObjectID = item.Key,
                                Time = ev.time.ToLocalTime(),
                                StateValueID = new MellaTorEvent(valueID),
                                FormatArgs = null,
                                ObjectName = item.Value.Name,
                                OriginID = 0,
                                Tenants = new[] { 0, item.Value.TenantID }.Distinct().ToList()
                            };

                            ModulesHolder.SendEvent(msg);
                        }
                    }
                    catch (OperationCanceledException) { return; }
                    catch (Exception ex)
                    {
                        // An error on one camera is logged and the pass moves on to the next
                        // camera. A cancellation, caught above, ends the poller instead.
                        logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(ReadEventsAsync)));
                    }
                }

                try
                {
                    // The delay throws when the reader token is cancelled, and the catch ends the
                    // loop.
                    await Task.Delay(settings.DelayBetweenCallsMiliseconds, cancelTokenSourceEventReader.Token).ConfigureAwait(false);
                }
                catch
                {
                    break;
                }

                CheckOnlineTime = DateTime.Now.AddSeconds(settings.DelayBetweenCheckCameraOnlineSeconds);
            }
        }

        /// <summary>
        /// Fills the list of cameras to poll for events
        /// </summary>
        private async Task GetCamerasToReadEventsAsync()
        {
            try
            {
                using var scope = serviceProvider.CreateScope();
                var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                millenniumContext.ChangeDatabase(DatabaseName);

                // Uses the event reader token, so cancelling the poller also stops this query.
                var cameras = await millenniumContext.CCTVCameras_GetListAsync(null, null, CCTVType.MGI, cancelTokenSourceEventReader.Token).ConfigureAwait(false);

                foreach (var camera in cameras)
                {
                    // A row whose Extra holds no camera JSON cannot be polled and is skipped; the
                    // cameras after it are still polled.
                    Camera? mgiCamera;
                    try { mgiCamera = JsonConvert.DeserializeObject<Camera>(camera.Extra ?? string.Empty); }
                    catch (JsonException) { continue; }
                    if (mgiCamera == null) { continue; }
                    // TryAdd leaves an existing entry in place when its ID is already in the
                    // table.
                    camerasToReadEvents.TryAdd(camera.ID, new CameraEvent
                    {
                        ID = camera.ID,
                        Name = camera.Name,
                        CameraToken = mgiCamera.AllToken,
                        TenantID = camera.TenantID
                    });
                }
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(GetCamerasToReadEventsAsync)));
            }
        }

        #endregion

        #region Cameras synchronization

        /// <summary>
        /// Gets cameras from MGI service by SI key
        /// </summary>
        private async Task<IEnumerable<Camera>> GetCamerasSIKeyAsync(string SI_Key)
        {
            var list = new List<Camera>();

            try
            {
                // Each channel needs a second call to get its time zone. The channel token is used
                // as both the watch token and the all token.
                var channels = await mgiHelper.GetChannelsV5Async(SI_Key, null);
                foreach (var channel in channels)
                {
                    var camera = new Camera
                    {
                        Id = channel.id,
                        Name = channel.name
                    };

                    var channelInfo = await mgiHelper.GetChannelInfoAsync(channel.token, null, null);
                    // FindSystemTimeZoneById throws on an unknown id. The catch then logs and
                    // rethrows, so no partial list is returned.
                    camera.Timezone = TimeZoneInfo.FindSystemTimeZoneById(channelInfo.timezone).Id;
                    camera.WatchToken = channel.token;
                    camera.AllToken = channel.token;

                    list.Add(camera);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so CameraSynchronization stops before it changes
                // any database rows.
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(GetCamerasSIKeyAsync)));
                throw;
            }

            return list;
        }

        /// <summary>
        /// Gets cameras from MGI service by L key
        /// </summary>
        private async Task<IEnumerable<Camera>> GetCamerasLKeyAsync(string LKey)
        {
            var list = new List<Camera>();

            try
            {
                foreach (var channel in await mgiHelper.GetChannelsAsync(LKey, null, null))
                {
                    // Time zone IDs pass through FindSystemTimeZoneById, so an unknown ID throws
                    // and the whole list is discarded after logging.
                    list.Add(new Camera
                    {
                        Id = channel.id,
                        Name = channel.name,
                        Timezone = TimeZoneInfo.FindSystemTimeZoneById(channel.timezone).Id,
                        WatchToken = channel.access_tokens.watch,
                        AllToken = channel.access_tokens.all
                    });
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(GetCamerasLKeyAsync)));
                // Rethrown so CameraSynchronization stops before it changes any database rows.
                throw;
            }

            return list;
        }

        /// <summary>
        /// Reads CCTV settings
        /// </summary>
        private async Task<IEnumerable<CCTVSetting>> GetCctvSettings(IMillenniumNet millenniumContext)
        {
            // Without a database name no query is made, and the empty result makes IsCctvOnLine
            // return false.
            if (string.IsNullOrEmpty(DatabaseName)) { return Array.Empty<CCTVSetting>(); }

            try
            {
                // A cancelled or failed read also ends with an empty list, which callers treat as
                // offline.
                return await millenniumContext.CCTVSettings_GetListAsync(null, cancelTokenSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(GetCctvSettings)));
            }

            return Array.Empty<CCTVSetting>();
        }

        /// <summary>
        /// Checks the 'On Line' setting
        /// </summary>
        private bool IsCctvOnLine(IEnumerable<CCTVSetting> config)
        {
            // Only the value "true", in any letter case, counts as online. A missing setting or
            // value gives false.
            return config.FirstOrDefault(x => x.Name == CCTVOption.OnLine)?.Value?.Equals("true", StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        /// <summary>
        /// Rebuilds the database camera list from the MGI service. It adds new cameras, rewrites
        /// the stored JSON of matched ones and deletes those the service no longer lists. It then
        /// resyncs the cloud cameras when a face recognition camera changed, and restarts the event
        /// poller.
        /// </summary>
        private async Task CameraSynchronization()
        {
            logger.LogInformation(Helpers.GetMethodFullName(this, nameof(CameraSynchronization)));

            // taskStarted under lock(this) makes a second request return immediately while a sync
            // is running. The finally block clears the flag after failures and early returns
            // inside the try.
            lock (this)
            {
                // if there is active task or empty database return
                if (taskStarted || string.IsNullOrEmpty(DatabaseName)) { return; }
                taskStarted = true;
            }

            var SI_Key = string.Empty;

            try
            {
                var ResyncFaceRecognitionCameras = false;
                using var scope = serviceProvider.CreateScope();

                var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                millenniumContext.ChangeDatabase(DatabaseName);

                var config = await GetCctvSettings(millenniumContext).ConfigureAwait(false);         // get configuration settings
                if (!IsCctvOnLine(config)) { return; }                                               // return if MGI device not 'On Line'

                SI_Key = config.FirstOrDefault(x => x.Name == CCTVOption.Key)?.Value ?? string.Empty; // read key
                // An empty key throws an ExecutionException, which the catch below logs.
                if (string.IsNullOrEmpty(SI_Key))
                {
                    // throw exception for log
                    throw new ExecutionException("MELLATOR not configured", true);
                }

                var TenantID = Converter.ToInt32(config.FirstOrDefault(x => x.Name == CCTVOption.TenantID)?.Value, 0);
                // A configured tenant that no longer exists in the database falls back to 0 for
                // newly added cameras.
                if (TenantID != 0) { if ((await millenniumContext.Tenants_GetListAsync(TenantID, null, cancelTokenSource.Token).ConfigureAwait(false)).Count == 0) { TenantID = 0; } }


                // Stored MGI cameras. Their Extra JSON holds the service camera whose Id is
                // matched against the service list below.
                var existsDb = await millenniumContext.CCTVCameras_GetListAsync(null, null, CCTVType.MGI, cancelTokenSource.Token).ConfigureAwait(false);

                IEnumerable<Camera> cameras;

                // The key length selects the service call: up to 32 characters goes through
                // GetCamerasLKeyAsync, and 33 or more through GetCamerasSIKeyAsync.
                if (SI_Key.Length < 33)
                {
                    // send request to MGI service and get info about cameras
                    cameras = await GetCamerasLKeyAsync(SI_Key).ConfigureAwait(false);
                }
                else
                {
                    // send request to MGI service and get info about cameras
                    cameras = await GetCamerasSIKeyAsync(SI_Key).ConfigureAwait(false);
                }

                // convert datatype
                var exists = existsDb.Select(x => new SyncCamera(x, JsonConvert.DeserializeObject<Camera>(x.Extra)));

                // add new cameras
                await AddNewCamerasAsync(TenantID, cameras, exists).ConfigureAwait(false);

                // update changed cameras          
                ResyncFaceRecognitionCameras |= await UpdateCamerasAsync(cameras, exists).ConfigureAwait(false);

                // delete removed cameras 
                foreach (var item in exists.Where(x => !cameras.Any(y => y.Id == x.MgiCamera.Id)))
                {
                    // This loop removes database cameras whose MGI ID the service no longer lists.
                    // A cancel stops it partway and skips the poller restart.
                    if (cancelTokenSource.IsCancellationRequested) { return; }
                    await millenniumContext.CCTVCameras_DeleteAsync(item.DbCamera.ID, cancelTokenSource.Token).ConfigureAwait(false);   
                    
                    // Deleting a camera that was sent to the cloud requires a cloud camera resync.
                    ResyncFaceRecognitionCameras |= FaceRecognitionCameras.Contains(item.DbCamera.ID);
                }

                if (IsFaceRecognitionEnabled && ResyncFaceRecognitionCameras)
                {
                    await CloudCameraSynchronization().ConfigureAwait(false);
                }

                // Only the poller is cancelled. StartReadEvents waits for it to end, reloads the
                // camera table and starts a new poller.
                cancelTokenSourceEventReader.Cancel();
                _ = StartReadEvents(); // start event poller
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this, nameof(CameraSynchronization)));
            }
            finally
            {
                lock (this)
                {
                    taskStarted = false;  // allow next task to run
                }
            }
        }

        /// <summary>
        /// Adds each service camera whose ID matches no stored camera. The service data is stored
        /// as JSON in Extra, with the given tenant.
        /// </summary>
        private async Task AddNewCamerasAsync(int TenantID, IEnumerable<Camera> cameras, IEnumerable<SyncCamera> exists)
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);
                    await millenniumContext.OpenAsync().ConfigureAwait(false);
                    foreach (var item in cameras.Where(c => !exists.Any(e => e.MgiCamera.Id == c.Id)))
                    {
                        if (cancelTokenSource.IsCancellationRequested) { return; }

                        var DbCamera = new CCTVCamera
                        {
                            Name = item.Name,
                            CCTVType = CCTVType.MGI,
                            TenantID = TenantID,
                            Extra = JsonConvert.SerializeObject(item)
                        };

                        // Finds a free name by adding a suffix: if Lobby is taken, Lobby_1,
                        // Lobby_2 and so on are tried until CCTVCameras_ValidateNameAsync accepts
                        // one.
                        for (int i = 0; ; i++)
                        {
                            if (i > 0) { DbCamera.Name = $"{item.Name}_{i}"; }
                            if (await millenniumContext.CCTVCameras_ValidateNameAsync(DbCamera.Name, null, cancelTokenSource.Token).ConfigureAwait(false)) { break; }
                        }

                        await millenniumContext.CCTVCameras_AddAsync(DbCamera, cancelTokenSource.Token).ConfigureAwait(false);
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Overwrites the stored Extra JSON of each camera matched by MGI ID with the current
        /// service data, whether or not it changed. Returns true when any updated camera is a face
        /// recognition camera.
        /// </summary>
        private async Task<bool> UpdateCamerasAsync(IEnumerable<Camera> cameras, IEnumerable<SyncCamera> exists)
        {
            bool NeedResyncFaceCameras = false;
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);
                    foreach (var item in exists
                                        .Join(cameras, e => e.MgiCamera.Id, c => c.Id, (e, c) => new { DbCamera = e, NewData = c })
                                        )
                    {
                        if (cancelTokenSource.IsCancellationRequested) { return NeedResyncFaceCameras; }

                        // This is the row read in CameraSynchronization; only its Extra is changed
                        // before it is written back.
                        var Camera = item.DbCamera.DbCamera;
                        Camera.Extra = JsonConvert.SerializeObject(item.NewData);

                        await millenniumContext.CCTVCameras_UpdateAsync(Camera, cancelTokenSource.Token).ConfigureAwait(false);
                        if (FaceRecognitionCameras.Contains(Camera.ID))
                        {
                            NeedResyncFaceCameras = true;
                        }
                    }
                }
            }
            catch { throw; }

            return NeedResyncFaceCameras;
        }

        #endregion

        // For secondary servers
        public async Task ProcessEventMessage(HardwareEventMessage message)
        {
            // Only audit events with an AuditState value are handled. Camera deletes and updates
            // adjust the poll table, and group adds and deletes can trigger a face sync.
            if (message.StateValueID.StateID == EventStateIDs.AuditState &&
                message.StateValueID.ValueID is AuditState.ValueIDs)
            {
                AuditState.ValueIDs valueID = (AuditState.ValueIDs)message.StateValueID.ValueID;
                // if camera is changed (deleted), the next synchronization will refresh the list
                if (valueID == AuditState.ValueIDs.CctvCameraDeleted)
                {
                    if (camerasToReadEvents.ContainsKey(message.ObjectID))
                    {
                        // Removing the entry stops polling of that camera on the poller's next
                        // pass.
                        camerasToReadEvents.TryRemove(message.ObjectID, out CameraEvent ce);
                    }

                    if (FaceRecognitionCameras.Contains(message.ObjectID))
                    {
                        // A deleted face recognition camera is removed from the cloud by a full
                        // cloud camera resync.
                        await CloudCameraSynchronization().ConfigureAwait(false);
                    }
                }
                else if (valueID == AuditState.ValueIDs.CctvCameraUpdated &&
                         camerasToReadEvents.ContainsKey(message.ObjectID)) // if MGI camera name is changed
                {
                    if (camerasToReadEvents.TryGetValue(message.ObjectID, out CameraEvent ce))
                    {
                        ce.Name = message.ObjectName;
                        // The first tenant in the message becomes the camera's tenant for later
                        // events, or 0 when the list is empty.
                        ce.TenantID = message.Tenants.Count() > 0 ? message.Tenants[0] : 0;
                    }
                }
                else if (valueID == AuditState.ValueIDs.GroupAdded || valueID == AuditState.ValueIDs.GroupDeleted) // if cardholder group is added or removed
                {
                    // Only groups already known from the last SyncFaces trigger a face resync.
                    if (FaceRecognitionGroups.Any(x => x.GroupID == message.ObjectID))
                    {
                        await SyncFaces(false).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
