/*
 * Keeps one helper object per active camera of a customer and connects those helpers to the
 * database and to event delivery. Start stores the customer settings and, without waiting, reads
 * the cameras of the matching type and starts a helper for each online one; the helpers are loaded
 * from a separate assembly in a submodules folder. Audit events add, replace or remove helpers,
 * and pattern changes start a plate-list comparison for each connected camera. When the expected
 * and stored plate lists differ, DownloadPlates writes the expected list to a temporary CSV for
 * the helper to upload, and DownloadPlatesCompleted replaces the stored list from a CSV file it is
 * given. Stop cancels pending reads and stops and forgets every helper.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using static GalleLin.Common.EventStateValue.DahuaCamera;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.Dahua.Models;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.ExTasks.DahuaServerCommon;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Dahua.Services
{
    public class DahuaCameraService : IExTaskModule, ICameraService
    {
        private readonly ILoggerAdapter<DahuaCameraService> logger;

        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Identifier of customer
        /// </summary>
        private int CustomerID;

        /// <summary>
        /// Name of customer database on Millennium DB server.
        /// </summary>
        private string DatabaseName;
        /// <summary>
        /// Sending event to connected and interested clients.
        /// </summary>
        private IModulesHolder ModulesHolder;

        /// <summary>
        /// Global cancellation token used to stop monitoring of incoming data.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;

        /// <summary>
        /// Cancellation token created from <see cref="cancelTokenSource"/> as Linked token source.
        /// <br>Used to cancel reading from <see cref="GalleLin.DataProvider.DataProvider"/> database</br>
        /// </summary>
        private CancellationTokenSource cancelTokenSourceReader;

        /// <summary>
        /// Helpers keyed by camera ID, each paired with the database row it was started from;
        /// DownloadPlates uses that row when a plate detection arrives.
        /// </summary>
        private Dictionary<int, (ICameraHelper CameraHelper, CCTVCamera Camera)> cameras;

        /// <summary>
        /// path to <c>DahuaHelper.dll</c> with <see cref="ICameraHelper"/> interface
        /// </summary>
        string path;


        public DahuaCameraService(ILoggerAdapter<DahuaCameraService> logger, IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;

            cameras = new Dictionary<int, (ICameraHelper CameraHelper, CCTVCamera Camera)>();

            //load DLL in separate folder
            path = Assembly.GetExecutingAssembly().Location;
            // The path becomes the submodules folder beside the executing assembly plus the helper
            // file name; ChangeExtension appends .dll because the combined name has no extension.
            path = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(path), "submodules", "DahuaHelper"), ".dll");

            if (!File.Exists(path))
            {
                logger.LogError("{0}. Dahua helper dll not found file {1}.", Helpers.GetMethodFullName(this), path);
                // An empty path tells the private Start to skip loading cameras. The validation
                // command does not read this field and builds its own path.
                path = string.Empty;
            }
        }


        public void SendEvent(HardwareEventMessage message, DahuaCameraEvent eventType)
        {
            // A plate detection from a known camera starts a new plate comparison without waiting
            // for it; after that the message is forwarded like any other event.
            if ((DahuaCameraEvent.ValueIDs)eventType.ValueID == DahuaCameraEvent.ValueIDs.LicensePlateDetected)
            {
                if (cameras.ContainsKey(message.ObjectID))
                {
                    //checks whether there is new downloaded plates
                    _ = DownloadPlates(cameras[message.ObjectID].Camera);
                }
            }

            // Null-conditional, so events raised before Start has set the holder are dropped.
            ModulesHolder?.SendEvent(message);
        }


        public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            // Commands for another task type get an empty string. So does an unknown command ID,
            // and so does a validation that threw.
            if (command.ExTaskType != ExTaskType.DahuaCamera)
            {
                return Task.FromResult(string.Empty);
            }

            if (command.CommandID == ExTaskCommandType.Dahua_ValidateCredential)
            {
                // Replies are the text of a bool, True or False; JSON that yields no Camera gives
                // False.
                if(JsonConvert.DeserializeObject<Camera>(command.JsonParams) is not Camera camera)
                {
                    return Task.FromResult(false.ToString());
                }
                try
                {
                    // The path and the file's existence are checked again on each call, and a
                    // fresh helper instance is loaded just for this validation.
                    string path = Assembly.GetExecutingAssembly().Location;
                    path = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(path), "submodules", "DahuaHelper"), ".dll");

                    if (!File.Exists(path))
                    {
                        logger.LogError("{0}. Dahua helper dll not found file {1}.", Helpers.GetMethodFullName(this), path);
                        return Task.FromResult(false.ToString());
                    }

                    var cameraHelper = LoadCameraInterface(path);

                    if (cameraHelper == null)
                    {
                        return Task.FromResult(false.ToString());
                    }

                    return Task.FromResult(cameraHelper.ValidateCredential(camera).ToString());
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    // Like a cancellation, which is swallowed above without logging, a logged
                    // failure falls through to the empty-string reply.
                    logger.LogError(ex, Helpers.GetMethodFullName(this));
                }
            }
        
            return Task.FromResult(string.Empty);
        }


        public async Task ProcessEventMessage(HardwareEventMessage message)
        {
            // Only audit events are handled. Each case treats message.ObjectID as the camera ID,
            // which is also what both local functions below read.
            if (message.StateValueID.StateID == EventStateIDs.Audit)
            {
                switch (message.StateValueID.ValueID)
                {
                    //remove camera
                    case AuditState.ValueIDs.CctvCameraDeleted:
                        RemoveCamera();
                        break;
                    //insert camera
                    case AuditState.ValueIDs.CctvCameraAdded:
                        await AddCamera().ConfigureAwait(false);
                        break;
                    case AuditState.ValueIDs.CctvCameraUpdated:
                        //updated, also a camera that has no helper yet (it was offline)
                        // Remove runs before add so the old helper is stopped before a new one
                        // takes the same ID.
                        RemoveCamera();
                        await AddCamera().ConfigureAwait(false);
                        break;

                    //create and engage DENIED
                    //  call download files from all connected cameras connected cameras
                    case AuditState.ValueIDs.PatternInserted:
                    case AuditState.ValueIDs.PatternUpdated:
                    case AuditState.ValueIDs.PatternDeleted:
                        // DownloadPlates is started without awaiting for each connected camera, so
                        // comparisons for several cameras can run at the same time.
                        foreach(var (CameraHelper, Camera) in cameras.Values)
                        {
                            if (CameraHelper.IsConnected)
                            {
                                _ = DownloadPlates(Camera);
                            }
                        }
                        break;
                        
                }
            }            


            // Stops the helper before dropping it from the dictionary; an unknown ID does nothing.
            void RemoveCamera()
            {
                if (cameras.ContainsKey(message.ObjectID))
                {
                    cameras[message.ObjectID].CameraHelper.Stop();
                    cameras.Remove(message.ObjectID);
                }
            }

            //camera inserted
            async Task AddCamera()
            {
                // A fresh scope gives a database service that is switched to this customer's
                // database and disposed at the end of the block.
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(DatabaseName);

                    //load CCTVCamera with ID==message.ObjectID
                    CCTVCamera camera = (await millenniumNet.CCTVCameras_GetListAsync(ID: message.ObjectID,
                                                                                      OperatorID: null,
                                                                                      CCTVType: CCTVType.DahuaCamera,
                                                                                      ct: cancelTokenSourceReader.Token).ConfigureAwait(false)).FirstOrDefault();

                    // If the query returns no row, nothing is started; an updated camera then
                    // stays removed.
                    if (camera != null)
                    {
                        StartCamera(camera);
                    }
                }
            }

        }


        private void StartCamera(CCTVCamera cctvCamera)
        {
            // Connection settings are kept as JSON in the row's Extra field. If that cannot be
            // read into a Camera, the problem is only logged and no helper is created.
            Camera camera = JsonConvert.DeserializeObject<Camera>(cctvCamera.Extra);

            if(camera == null)
            {
                logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Extra can not be deserialize to Camera instance.", Helpers.GetFullName(this), CustomerID, cctvCamera);
                return;
            }

            // An offline camera gets an OffLine event through SendEvent, which only forwards an
            // event of this kind, and no helper is loaded for it.
            if (camera.IsOnline == false)
            {
                DahuaCameraEvent cameraEvent = new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OffLine);
                SendEvent(message: new HardwareEventMessage()
                {
                    CompanyID = CustomerID,
                    ObjectTypeID = ObjectType.CCTVCamera,
                    ObjectID = cctvCamera.ID,
                    Time = DateTime.Now,
                    StateValueID = cameraEvent,
                    FormatArgs = null,
                    ObjectName = cctvCamera.Name,
                    OriginID = 0,
                    Tenants = new List<int>(1) { cctvCamera.TenantID }
                },
                          eventType: cameraEvent);

                return;
            }


            // Each camera gets its own helper instance, loaded from the path resolved in the
            // constructor.
            ICameraHelper dahuaCameraHelper = LoadCameraInterface(path);
            if (dahuaCameraHelper == null)
            {
                return;
            }
       
            //camera with ObjectID already in collection is replaced
            cameras[cctvCamera.ID] = (dahuaCameraHelper, cctvCamera);
            // The dictionary entry exists before the helper's Start runs; DownloadPlates finds the
            // helper through this entry.
            dahuaCameraHelper.Start(CustomerID, cctvCamera, camera, cameraService: this, logger: logger, serviceProvider);

        }


        public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
        {
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.ModulesHolder = ModulesHolder;

            // The reader source is linked to the main one, so cancelling cancelTokenSource in Stop
            // also cancels reads that use the reader token.
            cancelTokenSource = new CancellationTokenSource();
            cancelTokenSourceReader = CancellationTokenSource.CreateLinkedTokenSource(cancelTokenSource.Token);
            // Camera loading is not awaited, so this method completes before any helper starts;
            // exceptions are caught inside the private Start.
            _ = Start();

            return Task.CompletedTask;
        }


        private async Task Start()
        {
            if (string.IsNullOrEmpty(path))
            {
                //dll not exists
                return;
            }

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(DatabaseName);

                    // Only the camera type is set in this query, with ID and operator left null.
                    // The token is checked between cameras, so a Stop during start-up prevents
                    // further helpers from starting.
                    var cameraList = await millenniumNet.CCTVCameras_GetListAsync(ID: null, OperatorID: null, CCTVType: CCTVType.DahuaCamera,
                                                                               ct: cancelTokenSourceReader.Token).ConfigureAwait(false);
                    foreach (var cameraCCTV in cameraList)
                    {
                        if (cancelTokenSourceReader.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        StartCamera(cameraCCTV);
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetMethodFullName(this));
            }
        }


        private ICameraHelper LoadCameraInterface(string path)
        {
            try
            {
                // GetWeakContext returns a weak reference. If its target is not an AssemblyLoader,
                // or Load does not give an ICameraHelper, the failure is logged and null is
                // returned.
                if ((AssemblyLoader.GetWeakContext(path).Target as AssemblyLoader)?.Load("GalleLin.ExTasks.Dahua.DahuaHelper.CameraHelper") is ICameraHelper cameraHelper)
                {
                    return cameraHelper;

                }
                else
                {
                    logger.LogError("Dahua helper dll can not be created from {path}.", path);
                }
            }
            catch (Exception ex)
            {
                // Exceptions while loading are logged and become a null result, which both callers
                // treat as no helper.
                logger.LogError(ex, "");
            }

            return null;
        }        


        public async Task Stop()
        {
            //send stop
            await (cancelTokenSource?.CancelAsync() ?? Task.CompletedTask);

            // Each helper is stopped before the dictionary is emptied, so a later Start builds a
            // new set of helpers.
            foreach (var camera in cameras)
            {
                camera.Value.CameraHelper.Stop();
            }

            cameras.Clear();
        }

        public async Task DownloadPlatesCompleted(string fileName, int cameraID)
        {
            try
            {
                // Records are read into a list inside the using block, because GetRecords reads
                // lazily and the reader is closed afterwards.
                IEnumerable<DahuaCameraCarDownload> records = Array.Empty<DahuaCameraCarDownload>();
                using (var reader = new StreamReader(fileName))
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    // The date pattern and class map match those the writer in DownloadPlates
                    // uses, so files written there can be read back here.
                    var typeOptions = new TypeConverterOptions
                    {
                        Formats = new[] { "yyyy-MM-dd HH:mm:ss" }
                    };
                    csv.Context.TypeConverterOptionsCache.AddOptions<DateTime>(typeOptions);
                    csv.Context.RegisterClassMap<DahuaCameraCarDownloadMap>();

                    records = csv.GetRecords<DahuaCameraCarDownload>().ToList();
                }

                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(DatabaseName);

                    // Deleting the camera's stored plates and inserting the new ones in one
                    // transaction means a failure leaves the old list in place, since the
                    // transaction is disposed without a commit.
                    using (var transaction = await millenniumNet.BeginTransactionAsync().ConfigureAwait(false))
                    {
                        await millenniumNet.DahuaCameraCars_DeleteAsync(cameraID).ConfigureAwait(false);

                        foreach (var car in records)
                        {
                            await millenniumNet.DahuaCameraCars_AddAsync(cameraID, car).ConfigureAwait(false);
                        }

                        await transaction.CommitAsync().ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{caller:l} CustomerID:{CompanyID}, {fileName} CameraID:{cameraID}. DownloadPlates failed.", Helpers.GetFullName(this), CustomerID, fileName, cameraID);
            }
            finally
            {
                // The CSV file is deleted in finally, whether or not parsing and saving succeeded.
                using (var scope = serviceProvider.CreateScope())
                {
                    scope.ServiceProvider.GetRequiredService<IFilesHelper>().DeleteFile(fileName);
                }
            }
        }


        /// <summary>      
        /// Prepare input file within <see cref="Task"/>. Upload file should not take long than few second.
        /// </summary>
        /// <param name="camera"><see cref="CCTVCamera"/> with configurations</param>
        /// <returns>async</returns>
        public async Task DownloadPlates(CCTVCamera camera)
        {
            // Without both a door object type and a door ID the expected plates cannot be queried,
            // so a DoorNotAssigned event is sent instead.
            if (!camera.DoorObjectTypeID.HasValue || !camera.DoorID.HasValue)
            {
                HardwareEventMessage error = new HardwareEventMessage()
                {
                    CompanyID = CustomerID,
                    ObjectTypeID = ObjectType.CCTVCamera,
                    ObjectID = camera.ID,
                    Time = DateTime.Now,
                    StateValueID = new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.DoorNotAssigned),
                    FormatArgs = null,
                    ObjectName = camera.Name,
                    OriginID = 0,   //EXTasks cannot be source of the message
                    Tenants = new List<int>(1) { camera.TenantID }
                };

                ModulesHolder.SendEvent(error);

                return;
            }

            try
            {
                IList<DahuaCameraCarDownload> toDownload = new List<DahuaCameraCarDownload>();
                IList<DahuaCameraCar> rawData = new List<DahuaCameraCar>();
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(DatabaseName);

                    // The expected plates come from the door assigned to the camera; the stored
                    // plates are the rows saved for the camera ID.
                    toDownload = await millenniumNet.DahuaCamera_GetCarsAsync(DoorID: camera.DoorID.Value,
                                                                              HardwareTypeID: Converter.ObjectType2HardwareType(camera.DoorObjectTypeID.Value),
                                                                              ObjectTypeID: camera.DoorObjectTypeID.Value).ConfigureAwait(false);

                    rawData = await millenniumNet.DahuaCameraCars_GetListAsync(CameraID: camera.ID).ConfigureAwait(false);
                }

                //if there is some differencies create file 
                if (toDownload.Except(rawData).Any() || rawData.Except(toDownload).Any())
                {
                    //fill input file with plate numbers to download
                    string fileName = Path.GetTempFileName();
                    using (var writer = new StreamWriter(fileName))
                    using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
                    {
                        var typeOptions = new TypeConverterOptions
                        {
                            Formats =new[] { "yyyy-MM-dd HH:mm:ss" }
                        };
                        csv.Context.TypeConverterOptionsCache.AddOptions<DateTime>(typeOptions);
                        csv.Context.RegisterClassMap<DahuaCameraCarDownloadMap>();

                        csv.WriteRecords(toDownload);
                    }

                    // The writer has been closed by this point, so the file is complete; the
                    // helper receives its path and the number of records.
                    await cameras[camera.ID].CameraHelper.UploadFile(fileName, toDownload.Count);
                    // Returning here means LPSyncFinished is sent only when no upload was needed.
                    return;
                }

                HardwareEventMessage upToDate = new HardwareEventMessage()
                {
                    CompanyID = CustomerID,
                    ObjectTypeID = ObjectType.CCTVCamera,
                    ObjectID = camera.ID,
                    Time = DateTime.Now,
                    StateValueID = new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPSyncFinished),
                    FormatArgs = null,
                    ObjectName = camera.Name,
                    OriginID = 0,
                    Tenants = new List<int>(1) { camera.TenantID }
                };

                ModulesHolder.SendEvent(upToDate);
            }
            catch (Exception ex)
            {
                // A failure in the queries, the file write or the upload is logged, and neither
                // event is sent.
                logger.LogError(ex, "{caller:l} CustomerID:{CompanyID}, {@camera}. DownloadPlates failed.", Helpers.GetFullName(this), CustomerID, camera);
            }
        }
    }
}
