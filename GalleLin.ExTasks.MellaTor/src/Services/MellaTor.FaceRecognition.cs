/*
 * Manages the customer's cloud face recognition collection through the gRPC collection, camera and
 * face service clients. It creates and deletes the collection, pushes the licensed set of face
 * recognition cameras, and adds, deletes and resynchronizes cardholder faces. Each public method
 * first checks that the MGI connection is marked online and returns an empty string when it is
 * not. When there is work to do, a method opens a DI scope, points the IMillenniumNet context at
 * the customer database and reads the collection name from the CCTV settings. Results are strings:
 * the service's own result text, an error text from a method's checks or catch block, or empty.
 * CloudCameraSynchronization and SyncFaces refill the FaceRecognitionCameras and
 * FaceRecognitionGroups lists read by the event handling in the main file, and several methods
 * stop and restart the face recognition notifications so they see the new data.
 */
using Grpc.Core;

using RALNERIX.FaceRecognitionCommon.Cameras;
using RALNERIX.FaceRecognitionCommon.Collections;
using RALNERIX.FaceRecognitionCommon.Faces;

using Microsoft.Extensions.DependencyInjection;

using Newtonsoft.Json;

using SkiaSharp;

using System.Collections.Concurrent;
using System.Text;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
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
using GetListModel = RALNERIX.FaceRecognitionCommon.Faces.GetListModel;

namespace GalleLin.ExTasks.MellaTor.Services
{
    public partial class MellaTor : IExTaskModule
    {
        #region Delete face and cameras

        /// <summary>
        /// Creates new collection for face recognition
        /// </summary>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> CreateCollection()
        {
            // When a collection name is already configured, it is returned unchanged. Otherwise a
            // collection named after the company's full name is created, and the name the service
            // returns is stored. A service result starting with "ERROR:" is passed back and
            // nothing is stored.
            var result = string.Empty;

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                {
                    // Declared inside an extra block so the scope and its database context are
                    // disposed before the notifications are restarted below.
                    using var scope = serviceProvider.CreateScope();
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    // get collection name

                    var CollectionName = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                                 .ConfigureAwait(false))?
                                                                 .FirstOrDefault()?.Value
                                        ?? string.Empty;

                    // A configured name ends the method here and becomes the result, so the
                    // notifications are not restarted on this path.
                    if (!string.IsNullOrEmpty(CollectionName)) { return CollectionName; }

                    // CollectionName is new : create it!

                    CollectionName = (await millenniumContext.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.FullCompanyName, cancelTokenSource.Token)
                                                             .ConfigureAwait(false))?
                                                             .FirstOrDefault()?.Value
                                                             ?? string.Empty;

                    // The company's full name is the collection name sent to the service; without
                    // it no collection is created.
                    if (string.IsNullOrEmpty(CollectionName)) { return "ERROR: Company full name not found."; }

                    var client = scope.ServiceProvider.GetRequiredService<CollectionService.CollectionServiceClient>();
                    var response = await client.CreateAsync(new CreateCollectionModel
                    {
                        CollectionName = CollectionName,
                        CompanyID = CustomerID
                    }, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);

                    result = response.Result;

                    // On success, the value the service returned, not the company name, is saved
                    // as the collection name setting. Later calls therefore use the name the
                    // service reports.
                    if (result.StartsWith("ERROR:")) { return result; }

                    await millenniumContext.CCTVSettings_UpdateAsync(new CCTVSetting
                    {
                        Name = CCTVOption.FaceRecognitionCollectionName,
                        Value = result
                    },
                    cancelTokenSource.Token).ConfigureAwait(false);
                }

                // The notifications are restarted so they use the newly created collection.
                await faceRecognitionNotification.Stop().ConfigureAwait(false);
                faceRecognitionNotification.Start(DatabaseName, CustomerID, ModulesHolder, cancelTokenSource.Token);
            }
            catch (Exception ex)
            {
                // There is no separate catch for cancellation here, so a cancelled call also ends
                // with this error text.
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(CreateCollection))}. CompanyID: {CustomerID}");
                result = $"ERROR: Can't create Face Recognition Collection";
            }

            return result;
        }

        /// <summary>
        /// Delete collection for face recognition
        /// </summary>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> DeleteCollection()
        {
            // Deletes the configured collection in the cloud and then clears the collection name
            // setting. A cancelled call returns the result set so far. The notifications are not
            // restarted.
            var result = string.Empty;

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                {
                    using var scope = serviceProvider.CreateScope();
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    var CollectionName = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                                 .ConfigureAwait(false))?
                                                                 .FirstOrDefault()?.Value
                                        ?? string.Empty;

                    // Without a configured name there is nothing to delete, and this error text is
                    // returned.
                    if (string.IsNullOrEmpty(CollectionName)) { return "ERROR: Collection Name not configured"; }

                    var client = scope.ServiceProvider.GetRequiredService<CollectionService.CollectionServiceClient>();
                    var response = await client.DeleteAsync(new DeleteCollectionModel
                    {
                        CollectionName = CollectionName
                    }, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);

                    result = response.Result;

                    // The setting is cleared only after the service reports no error, so after a
                    // failed delete the stored name is still there for another try.
                    if (result.StartsWith("ERROR:")) { return result; }

                    await millenniumContext.CCTVSettings_UpdateAsync(new CCTVSetting
                    {
                        Name = CCTVOption.FaceRecognitionCollectionName,
                        Value = string.Empty
                    },
                    cancelTokenSource.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(DeleteCollection))}. CompanyID: {CustomerID}");
                result = $"ERROR: Can't delete Face Recognition Collection";
            }

            return result;
        }

        /// <summary>
        /// Reads WatchToken from a camera's Extra JSON. Null or empty Extra, JSON that fails to
        /// parse, a null result or a missing token all give an empty string, which
        /// CloudCameraSynchronization treats as a camera it can't send.
        /// </summary>
        private static string GetWatchToken(string extra)
        {
            if (string.IsNullOrEmpty(extra)) { return string.Empty; }
            try
            {
                return JsonConvert.DeserializeObject<Camera>(extra)?.WatchToken ?? string.Empty;
            }
            catch (JsonException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Synhronizes cameras in MGI DB and Cloud DB 
        /// </summary>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> CloudCameraSynchronization()
        {
            // Sends the cameras chosen for face recognition, with their watch tokens, to the cloud
            // collection. The number sent is capped by the license level, and the IDs sent are
            // recorded in FaceRecognitionCameras.
            var result = string.Empty;
            string CollectionName = string.Empty;
            var cam = new List<Tuple<int, string>> { };
            int camerasCount = 0;

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var client = scope.ServiceProvider.GetRequiredService<CameraService.CameraServiceClient>();
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    var config = await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                        .ConfigureAwait(false);

                    CollectionName = config.FirstOrDefault()?.Value ?? string.Empty;
                    if (string.IsNullOrEmpty(CollectionName)) { return "Face Recognition not configured"; }

                    // Camera IDs assigned to face recognition. Only MGI cameras whose ID is in
                    // this list are considered below.
                    var assignedCameras = await millenniumContext.CCTVFaceRecCameras_GetListAsync(null, cancelTokenSource.Token)
                                                                 .ConfigureAwait(false);

                    IList<CCTVCamera> cameras = await millenniumContext.CCTVCameras_GetListAsync(null, null, CCTVType.MGI, cancelTokenSource.Token)
                                                                       .ConfigureAwait(false);

                    cam.AddRange(cameras
                                    .Where(x => assignedCameras.Contains(x.ID))
                                    .Select(x =>
                                            new Tuple<int, string>(
                                                x.ID,
                                                GetWatchToken(x.Extra)))
                                );
                    // Cameras whose Extra holds no watch token are dropped. ToArray copies the
                    // matches first because a List can't be changed while it is being enumerated.
                    foreach (var item in cam.Where(x => x.Item2 == string.Empty).ToArray()) // Remove unsuported type cameras
                    {
                        cam.Remove(item);
                    }

                    // In this method call the license directly, because we need it for more the one time 
                    var license = scope.ServiceProvider.GetRequiredService<ILicense>().GetLicense(CustomerID);
                    // The license feature level is the number of cameras allowed. Without the
                    // feature, camerasCount stays 0.
                    if (license.LicenseFeatureLevel.ContainsKey(LicenseFeature.FaceRecognitionIntegration))
                    {
                        var cnt = license.LicenseFeatureLevel.FirstOrDefault(x => x.Key == LicenseFeature.FaceRecognitionIntegration);
                        camerasCount = cnt.Value;
                    }

                    // Example: five usable cameras with a level of 3 send a warning to all tenants
                    // and keep the first three in list order. With a level of 0, any camera
                    // triggers the warning and an empty camera list is sent.
                    if (cam.Count > camerasCount)
                    {
                        var msg = new HardwareEventMessage()
                        {
                            CompanyID = CustomerID,
                            ObjectTypeID = ObjectType.InfoMessage,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new SoftwareConfiguration(SoftwareConfiguration.ValueIDs.Warning),
                            FormatArgs = new[] { "Cameras for face recognition" },
                            ObjectName = $"Only first {camerasCount} cameras will be used for face recognition",
                            Tenants = { 0 } // to all tenants
                        };

                        ModulesHolder.SendEvent(msg);
                        cam = cam.Take(camerasCount).ToList();
                    }

                    // The list is replaced before the cloud call, so it holds the chosen cameras
                    // whatever the sync call returns.
                    this.FaceRecognitionCameras.Clear();
                    this.FaceRecognitionCameras.AddRange(cam.Select(x => x.Item1));
                    var request = new SyncModel { CollectionName = CollectionName };
                    request.Cameras.AddRange(cam.Select(x => new CameraInfo { ID = x.Item1, Token = x.Item2 }));
                    var response = await client.SyncAsync(request, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                    result = response?.Result ?? string.Empty;

                    if (!string.IsNullOrEmpty(result)) { return result; }
                }
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                result = "Can't synchronize cameras";
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(CloudCameraSynchronization))}. CompanyID:{CustomerID}  CollectionName:{CollectionName}");
            }

            return result;
        }

        /// <summary>
        /// Deletes faces in Cloud
        /// </summary>
        /// <param name="CardholderIDArray">Array of CardholderID devided by ';'</param>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> DeleteFace(string CardholderIDArray)
        {
            // Deletes the faces of the given cardholder IDs from the collection and then restarts
            // the notifications. A null or empty string, or one that yields no IDs, returns empty
            // without contacting the service.
            var result = string.Empty;

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                if (string.IsNullOrEmpty(CardholderIDArray)) { return result; }
                var IDArray = Converter.StringToArrayOfInt(CardholderIDArray);
                if (IDArray.Count() == 0) { return result; }

                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);

                    var CollectionName = (await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                                 .ConfigureAwait(false))?
                                                                 .FirstOrDefault()?.Value
                                        ?? string.Empty;

                    if (string.IsNullOrEmpty(CollectionName)) { return "Face Recognition not configured"; }

                    var client = scope.ServiceProvider.GetRequiredService<FaceService.FaceServiceClient>();
                    var request = new DeleteFaceModel { CollectionName = CollectionName };
                    request.IDs.AddRange(IDArray);

                    var response = await client.DeleteAsync(request, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                    // The service's result text is returned as is, and the notifications below
                    // restart whether or not it reports an error.
                    result = response?.Result ?? string.Empty;
                }

                // Notifications are restarted so they pick up the changed faces.
                await faceRecognitionNotification.Stop().ConfigureAwait(false);
                faceRecognitionNotification.Start(DatabaseName, CustomerID, ModulesHolder, cancelTokenSource.Token);
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                result = "Can't delete Face";
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(DeleteFace))}. CompanyID: {CustomerID}, CardholderIDArray:{CardholderIDArray}");
            }

            return result;
        }

        #endregion

        #region Add face

        /// <summary>
        /// Adds faces to Cloud
        /// </summary>
        /// <param name="CardholderIDArray">Array of CardholderID devided by ';'</param>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> AddFace(string CardholderIDArray)
        {
            // Uploads front images for members of the face recognition groups, within the license
            // face limit, replacing any face a member already has in the cloud. The given ID
            // string must yield at least one ID for any work to happen; the cardholders uploaded
            // are the group members.
            var result = string.Empty;
            var CollectionName = string.Empty;
            var FaceDirectoryPath = string.Empty;
            var facesLimit = 0;
            var cardholderArray = new List<int>();

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                if (string.IsNullOrEmpty(CardholderIDArray)) { return result; }
                var IDArray = Converter.StringToArrayOfInt(CardholderIDArray);
                if (IDArray.Count() == 0) { return result; }

                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumContext.ChangeDatabase(DatabaseName);
                    var license = scope.ServiceProvider.GetRequiredService<ILicense>().GetLicense(CustomerID);
                    if (license.LicenseFeatureLevel.ContainsKey(LicenseFeature.FaceRecognitionIntegration))
                    {
                        var cnt = license.LicenseFeatureLevel.FirstOrDefault(x => x.Key == LicenseFeature.FaceRecognitionIntegration);
                        // Example: a license level of 3 allows 3 * 10 = 30 faces. Without the
                        // feature, the limit stays 0.
                        facesLimit = cnt.Value * CardholdersPerCameraLicense;
                    }

                    var config = await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                        .ConfigureAwait(false);

                    CollectionName = config.FirstOrDefault()?.Value ?? string.Empty;

                    var groups = await millenniumContext.CCTVFaceRecCardholders_GetListAsync(null, cancelTokenSource.Token).ConfigureAwait(false);

                    if (string.IsNullOrEmpty(CollectionName))
                    { return "Face Recognition not configured"; }

                    // get cardholders of face recognition groups
                    foreach (var groupID in groups.Select(x => x.GroupID))
                    {
                        // Members of every face recognition group are gathered in group order.
                        // Each ObjectID is taken as a cardholder ID.
                        var groupObjects = await millenniumContext.GroupObjects_GetListAsync(groupID, null, cancelTokenSource.Token).ConfigureAwait(false);
                        cardholderArray.AddRange(groupObjects.Select(x => x.ObjectID));
                    }

                    // With no group members there is nothing to upload, and the method reports
                    // success.
                    if (cardholderArray.Count == 0) { return string.Empty; }

                    var client = scope.ServiceProvider.GetRequiredService<FaceService.FaceServiceClient>();
                    var cardholderArrayFromAws = await client.GetCardholdersAsync(new GetListModel { CollectionName = CollectionName }, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                    // Cardholder IDs that already have a face in the collection. A null response
                    // counts as none.
                    var faceCardholderArrayFromAws = cardholderArrayFromAws?.CardholderID?.ToArray() ?? new int[] { };

                    FaceDirectoryPath = (await millenniumContext.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.FaceImagesDownloadFolder, cancelTokenSource.Token).ConfigureAwait(false))
                                        .FirstOrDefault()?.Value ?? string.Empty;

                    if (string.IsNullOrEmpty(FaceDirectoryPath))
                    {
                        return "Cardholder image folder not configured";
                    }

                    // The folder must exist on this machine, because the images are read from it
                    // by path below.
                    if (!Directory.Exists(FaceDirectoryPath))
                    {
                        return "Cardholder image folder not found";
                    }

                    // When the count compared here exceeds the license face limit, a warning goes
                    // to all tenants and the local list is cut.
                    if (faceCardholderArrayFromAws.Count() + faceCardholderArrayFromAws.Except(cardholderArray).Count() > facesLimit)
                    {

                        var msg = new HardwareEventMessage()
                        {
                            CompanyID = CustomerID,
                            ObjectTypeID = ObjectType.InfoMessage,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new SoftwareConfiguration(SoftwareConfiguration.ValueIDs.Warning),
                            FormatArgs = new[] { "Cardholders for face recognition" },
                            ObjectName = $"Only first {facesLimit} cardholders will be used for face recognition",
                            Tenants = { 0 } // to all tenants
                        };

                        ModulesHolder.SendEvent(msg);

                        // Take receives the limit minus the number of cloud faces outside the
                        // local list, so those faces keep their share of the limit. A count of
                        // zero or less makes Take return nothing, and the method then returns
                        // empty.
                        cardholderArray = cardholderArray.Take(facesLimit - faceCardholderArrayFromAws.Except(cardholderArray).Count()).ToList();
                        if (cardholderArray.Count == 0) { return string.Empty; }
                    }

                    // Cardholders that already have a cloud face and are about to be uploaded
                    // again are deleted first, so each ends up with one freshly uploaded face.
                    var deleteArray = faceCardholderArrayFromAws.Intersect(cardholderArray);

                    if (deleteArray.Count() > 0)
                    {
                        var request1 = new DeleteFaceModel { CollectionName = CollectionName };
                        request1.IDs.AddRange(deleteArray);

                        var response = await client.DeleteAsync(request1, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                        result = response?.Result ?? string.Empty;
                    }

                    // A failed delete stops the method before any upload.
                    if (!string.IsNullOrEmpty(result)) { return result; }

                    foreach (var CHid in cardholderArray)
                    {
                        // Cancellation between uploads returns the status so far. Faces already
                        // uploaded stay in the cloud.
                        if (cancelTokenSource.IsCancellationRequested) { return result; }

                        var FileName = (await millenniumContext.CardholderImages_GetListAsync(CHid, ImageType.Front, cancelTokenSource.Token).ConfigureAwait(false))?.FirstOrDefault()?.FileName ?? string.Empty;
                        // A cardholder with no front image record, or whose image file is missing,
                        // is skipped without an error.
                        if (string.IsNullOrEmpty(FileName)) { continue; }
                        var FullFileName = Path.Combine(FaceDirectoryPath, FileName);
                        if (!File.Exists(FullFileName)) { continue; }

                        // SKBitmap.Decode returns null for a file it can't read. ScaleImageForAWS
                        // then throws, and the catch below returns the generic error text.
                        using (var img = SKBitmap.Decode(FullFileName))
                        using (var resizedImg = ScaleImageForAWS(img))
                        using (var encoded = resizedImg.Encode(SKEncodedImageFormat.Jpeg, 100))
                        {
                            // The image is scaled to fit 1920x1080 and sent as a JPEG at quality
                            // 100, together with its file name.
                            var request = new CreateFaceModel
                            {
                                CardholderID = CHid,
                                CollectionName = CollectionName,
                                FileName = FileName,
                                File = Google.Protobuf.ByteString.CopyFrom(encoded.ToArray())
                            };

                            var response = await client.CreateAsync(request, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                            // The status of the first failed upload is kept and returned.
                            if (string.IsNullOrEmpty(result)) { result = response?.Result ?? string.Empty; }
                        }
                    }
                }
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                result = "Can't add face";
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(AddFace))}. CardholderIDArray:{CardholderIDArray} CompanyID: {CustomerID}");
            }

            return result;
        }

        #endregion

        #region Sync Faces

        /// <summary>
        /// Synhronizes faces between Host DB and Cloud DB 
        /// </summary>
        /// <param name="WithFullDelete">If true, delete all faces in Cloud first</param>
        /// <returns>Error message or empty string if success</returns>
        public async Task<string> SyncFaces(bool WithFullDelete)
        {
            // Brings the cloud collection in line with the members of the face recognition groups.
            // It removes faces of cardholders no longer in any group, uploads faces of new members
            // up to the license limit, and collects upload errors one line per cardholder. With
            // WithFullDelete the whole collection is cleared first, and every member is uploaded
            // again.
            var result = string.Empty;
            var CollectionName = string.Empty;
            var FaceDirectoryPath = string.Empty;
            // Starts empty, so the full-delete path treats the cloud as holding no faces and
            // queues every local member for upload.
            IEnumerable<int> faceCardholderArrayFromAws = Array.Empty<int>();
            var faceLocalCardholderArray = new List<int>();
            var fileAddList = new List<FaceAddLocal>();
            var facesLimit = 0;

            if (!await IsMgiOnline().ConfigureAwait(false)) { return result; }

            try
            {
                using var scope = serviceProvider.CreateScope();

                var client = scope.ServiceProvider.GetRequiredService<FaceService.FaceServiceClient>();
                var request = new DeleteFaceModel();
                var millenniumContext = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                millenniumContext.ChangeDatabase(DatabaseName);
                var license = scope.ServiceProvider.GetRequiredService<ILicense>().GetLicense(CustomerID);
                if (license.LicenseFeatureLevel.ContainsKey(LicenseFeature.FaceRecognitionIntegration))
                {
                    var cnt = license.LicenseFeatureLevel.FirstOrDefault(x => x.Key == LicenseFeature.FaceRecognitionIntegration);
                    facesLimit = cnt.Value * CardholdersPerCameraLicense;
                }

                var config = await millenniumContext.CCTVSettings_GetListAsync(CCTVOption.FaceRecognitionCollectionName, cancelTokenSource.Token)
                                                    .ConfigureAwait(false);

                CollectionName = config.FirstOrDefault()?.Value ?? string.Empty;
                if (string.IsNullOrEmpty(CollectionName))
                { return "Face Recognition not configured"; }

                var groups = await millenniumContext.CCTVFaceRecCardholders_GetListAsync(null, cancelTokenSource.Token).ConfigureAwait(false);
                var grp = groups.Select(x => x.GroupID);
                this.FaceRecognitionGroups.Clear();
                // Refreshed on each sync that reaches it, because ProcessEventMessage checks group
                // events against this list.
                this.FaceRecognitionGroups.AddRange(groups);

                request.CollectionName = CollectionName;

                // There are three paths. With no groups, the collection is cleared and the delete
                // result is returned. With WithFullDelete and groups, the collection is cleared
                // and the method goes on to upload. Otherwise the current cloud cardholder list is
                // fetched and only the differences are applied.
                if (grp.Count() == 0 || WithFullDelete)
                {
                    request.IDs.Clear();
                    request.IDs.Add(0); // gel all
                    var response = await client.DeleteAsync(request, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                    result = response?.Result ?? string.Empty;
                    // This line is reached only when there are no groups or WithFullDelete is set,
                    // so it returns only when there are no groups.
                    if (grp.Count() == 0 || !WithFullDelete)
                    {
                        return result;
                    }
                }
                else
                {
                    var cardholderArrayFromAws = await client.GetCardholdersAsync(new GetListModel { CollectionName = CollectionName }, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);

                    faceCardholderArrayFromAws = cardholderArrayFromAws?.CardholderID?.ToArray() ?? new int[] { };
                }

                FaceDirectoryPath = (await millenniumContext.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.FaceImagesDownloadFolder, cancelTokenSource.Token).ConfigureAwait(false))
                                    .FirstOrDefault()?.Value ?? string.Empty;
                if (string.IsNullOrEmpty(FaceDirectoryPath))
                {
                    return "Cardholder image folder not configured";
                }

                if (!Directory.Exists(FaceDirectoryPath))
                {
                    return "Cardholder image folder not found";
                }

                // get cardholders of face recognition groups
                foreach (var groupID in grp)
                {
                    var groupObjects = await millenniumContext.GroupObjects_GetListAsync(groupID, null, cancelTokenSource.Token).ConfigureAwait(false);
                    // A cardholder who is in several groups is added more than once; the loop that
                    // picks new members applies Distinct.
                    faceLocalCardholderArray.AddRange(groupObjects.Select(x => x.ObjectID));
                }

                // delete faces of cardholders that are not in face recognition groups anymore
                var deleteArray = faceCardholderArrayFromAws.Except(faceLocalCardholderArray);
                // The result of this delete is not checked, so the uploads go ahead even if the
                // removal fails.
                if (deleteArray.Any())
                {
                    var deleteRequest = new DeleteFaceModel { CollectionName = CollectionName };
                    deleteRequest.IDs.AddRange(deleteArray);
                    await client.DeleteAsync(deleteRequest, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                }

                // Faces already in the cloud count toward the limit. The count comes from the list
                // fetched before the delete above.
                var existsCardholderImagesCount = faceCardholderArrayFromAws.Count();

                // Only members without a cloud face are considered, and each of them only once.
                foreach (var CHid in faceLocalCardholderArray.Distinct().Except(faceCardholderArrayFromAws))
                {
                    var FileName = (await millenniumContext.CardholderImages_GetListAsync(CHid, ImageType.Front, cancelTokenSource.Token).ConfigureAwait(false))?.FirstOrDefault()?.FileName;
                    if (string.IsNullOrEmpty(FileName)) { continue; }
                    var FullFileName = Path.Combine(FaceDirectoryPath, FileName);
                    if (!File.Exists(FullFileName)) { continue; }

                    // Example: with a limit of 30 and 28 faces in the cloud, the first new member
                    // gives 28+0+1=29 and the second 28+1+1=30. The third gives 31, which sends
                    // the warning and stops queuing, so two members are uploaded.
                    if ((existsCardholderImagesCount + fileAddList.Count + 1) > facesLimit)
                    {
                        var msg = new HardwareEventMessage()
                        {
                            CompanyID = CustomerID,
                            ObjectTypeID = ObjectType.InfoMessage,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new SoftwareConfiguration(SoftwareConfiguration.ValueIDs.Warning),
                            FormatArgs = new[] { "Cardholders for face recognition" },
                            ObjectName = $"Only first {facesLimit} cardholders will be used for face recognition",
                            Tenants = { 0 } // to all tenants
                        };

                        ModulesHolder.SendEvent(msg);
                        break;
                    }

                    var fileData = new FaceAddLocal()
                    {
                        CardholderID = CHid,
                        FileName = FileName,
                        FullFileName = FullFileName
                    };

                    fileAddList.Add(fileData);
                }

                // upload and resize local images

                var addErrors = new StringBuilder();
                foreach (var item in fileAddList)
                {
                    // Cancellation returns the result of the last upload, not the collected error
                    // lines.
                    if (cancelTokenSource.IsCancellationRequested) { return result; }
                    using (var img = SKBitmap.Decode(item.FullFileName))
                    using (var resizedImg = ScaleImageForAWS(img))
                    using (var stream = new MemoryStream())
                    {
                        // The JPEG is written to a memory stream and rewound, so FromStream reads
                        // it from the start.
                        resizedImg.Encode(SKEncodedImageFormat.Jpeg, 100).SaveTo(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        var addRequest = new CreateFaceModel
                        {
                            CardholderID = item.CardholderID,
                            CollectionName = CollectionName,
                            FileName = item.FileName,
                            File = Google.Protobuf.ByteString.FromStream(stream)
                        };

                        var response1 = await client.CreateAsync(addRequest, cancellationToken: cancelTokenSource.Token).ConfigureAwait(false);
                        result = response1?.Result ?? string.Empty;
                        // Errors are collected rather than returned, so one failed cardholder does
                        // not stop the uploads for the others.
                        if (!string.IsNullOrEmpty(result))
                        {
                            addErrors.AppendLine($"Cardholder ID:{item.CardholderID} AWS exception: {result}");
                        }
                    }
                }

                // The final result is the collected error lines, or empty when every upload
                // succeeded. This also replaces the result of a full delete.
                result = addErrors.ToString();

                // The notifications are restarted only after an ordinary sync, not after a full
                // download.
                if (!WithFullDelete) { await faceRecognitionNotification.Stop().ConfigureAwait(false); }

                if (!WithFullDelete) { faceRecognitionNotification.Start(DatabaseName, CustomerID, ModulesHolder, cancelTokenSource.Token); }
            }
            catch (OperationCanceledException) { /* do nothing */ }
            catch (Exception ex)
            {
                result = "Can't sync Faces";
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, nameof(SyncFaces))}. WithFullDelete:{WithFullDelete} CompanyID: {CustomerID}");
            }

            return result;
        }

        #endregion
    }
}
