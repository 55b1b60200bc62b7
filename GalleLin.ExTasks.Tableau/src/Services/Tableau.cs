/*
 * Runs the Tableau integration for one customer: it answers commands, publishes generated
 * workbooks and reports progress through a shared results dictionary. Start must succeed before
 * report commands are served; it reads the account options, signs in, resolves the target project
 * into ProjectID, signs out and sets successfullyInit. A start command looks up the report record,
 * stores a pending response keyed by its RequestID and launches PrepareReport without awaiting it.
 * PrepareReport loads the report's plugin, fills the workbook template with the plugin's data file
 * and publishes it under sessionLock, then marks the stored response finished. Callers poll with
 * check commands, and CleanDictionary expires entries that are left behind.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.Tableau;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.ExTasks.Tableau.Common.Server;
using GalleLin.ExTasks.Tableau.Interfaces;
using GalleLin.ExTasks.Tableau.Models;
using GalleLin.ExTasks.Tableau.Models.API;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Tableau.Services
{
    public class Tableau : GalleLin.ServerCommon.Interfaces.IExTaskModule
    {
        private readonly ILoggerAdapter<Tableau> logger;
        private readonly ITableauHelper tableauHelper;
        private readonly IServiceProvider serviceProvider;
        private readonly IFilesHelper filesHelper;
        /// <summary>
        /// Replaced on each Start and cancelled by Stop; its token is passed to every server and
        /// database call, and it also ends the removal retry loops.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Folder read from the customer options in Start and handed to the plugin's GetData; it
        /// stays empty if the option is missing.
        /// </summary>
        private string HistoricalLogFolder = string.Empty;
        /// <summary>
        /// Progress of background report jobs keyed by RequestID: StartReportGeneration adds an
        /// entry, PrepareReport updates it, CheckResult removes it once finished, and
        /// CleanDictionary removes it five hours after its LastUpdate.
        /// </summary>
        private ConcurrentDictionary<Guid, InternalTableauResponse> executionResult;
        private int CustomerID;
        private string DatabaseName;
        private string HisLogDatabaseName;
        /// <summary>
        /// Id of the project matching the configured project name, found in Start and used as the
        /// publish target.
        /// </summary>
        private string ProjectID = string.Empty;
        private IModulesHolder ModulesHolder;
        /// <summary>
        /// Credentials loaded from the customer options in Start; Login always signs in with these.
        /// </summary>
        private TableauAccount tableauAccount;
        /// <summary>
        /// Filled by Login only when a token comes back, and reset to an empty instance by Logout
        /// and Stop, so each publish must sign in again first.
        /// </summary>
        private AuthenticationData authenticationData;
        /// <summary>
        /// Set to true only at the end of a full Start; while false, ExecuteExTaskCommand answers
        /// report commands with a failure.
        /// </summary>
        private bool successfullyInit;
        // The module's one session (authenticationData): a report's sign-in, publish and sign-out hold it alone.
        private readonly SemaphoreSlim sessionLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Sets up empty state so credential and project-list commands can run before Start; the
        /// token source made here serves until Start replaces it.
        /// </summary>
        public Tableau(ILoggerAdapter<Tableau> logger,
                       ITableauHelper tableauHelper,
                       IServiceProvider serviceProvider,
                       IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.tableauHelper = tableauHelper;
            this.serviceProvider = serviceProvider;
            this.filesHelper = filesHelper;

            cancelTokenSource = new CancellationTokenSource();
            tableauAccount = new TableauAccount();
            authenticationData = new AuthenticationData();
            executionResult = new ConcurrentDictionary<Guid, InternalTableauResponse>();

        }

        /// <summary>
        /// Dispatches a command and returns its result as JSON. Credential checks and project lists
        /// carry their own account in JsonParams, so they run even without a successful Start;
        /// report start and result checks run only after Start succeeded; any other command gets a
        /// finished, failed response.
        /// </summary>
        public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            string result = string.Empty;
            if (command.CommandID == ExTaskCommandType.Tableau_ValidateCredential)
                result = (await ValidateCredential(command)).ToJson();
            else if (command.CommandID == ExTaskCommandType.Tableau_GetProjectList)
                result = (await GetProjectList(command)).ToJson();
            else if (successfullyInit)
            {
                if (command.CommandID == ExTaskCommandType.TableauStartReportGeneration)
                    result = (await StartReportGeneration(command).ConfigureAwait(false)).ToJson();
                else if (command.CommandID == ExTaskCommandType.TableauCheckExecutionResult)
                    result = CheckResult(command);
                else
                    result = new TableauResponse { IsFinished = true, IsSuccess = false, Message = $"Command {command.CommandID} ignored" }.ToJson();
            }
            else
                result = new TableauResponse { IsFinished = true, IsSuccess = false, Message = $"Tableau integration bad configured." }.ToJson();

            // Expiry runs after every command, in the background and not awaited, so a stale entry
            // is removed only once some later command arrives.
            _ = Task.Run(CleanDictionary);
            return result;
        }

        /// <summary>
        /// Signs in with the account taken from JsonParams to test it; the session is not stored in
        /// authenticationData, so the module's own session stays untouched.
        /// </summary>
        private async Task<TableauResponse> ValidateCredential(ExTaskCommand command)
        {
            try
            {
                var account = JsonConvert.DeserializeObject<TableauAccount>(command.JsonParams);
                if (account == null)
                    return new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Command does not contains account information" };

                LoginResponse loginResponse = await tableauHelper.LoginAsync(account, cancelTokenSource.Token).ConfigureAwait(false);
                _ = new AuthenticationData();

                // Success depends only on a non-empty token; a response with no credentials counts
                // as a failed login rather than an error.
                return string.IsNullOrEmpty(loginResponse.credentials?.token)
                    ? new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Login failed" }
                    : new TableauResponse { IsFinished = true, IsSuccess = true };
            }
            catch (Exception ex)
            {
                return new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Login to Tableau failed\r\n" + ex.Message };
            }

        }

        /// <summary>
        /// Signs in with the account from the command, lists that site's projects and signs out
        /// again, returning the names joined by "##,##", e.g. projects Sales and Ops give
        /// "Sales##,##Ops".
        /// </summary>
        private async Task<TableauResponse> GetProjectList(ExTaskCommand command)
        {
            try
            {
                var tabAccount = JsonConvert.DeserializeObject<TableauAccount>(command.JsonParams);
                if (tabAccount == null)
                    return new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Command does not contains account information" };

                LoginResponse loginResponse = await tableauHelper.LoginAsync(tabAccount, cancelTokenSource.Token).ConfigureAwait(false);
                // A local session object, so this lookup never overwrites the module's shared
                // authenticationData that a running publish may be using.
                var aData = new AuthenticationData();

                if (!string.IsNullOrEmpty(loginResponse.credentials?.token))
                {
                    aData.ServerAddress  = tabAccount.ServerAddress;
                    aData.SecurityToken  = loginResponse.credentials.token;
                    aData.UserID         = loginResponse.credentials.user.id;
                    aData.SiteContentUrl = loginResponse.credentials.site.contentUrl;
                    aData.SiteID         = loginResponse.credentials.site.id;
                }
                else
                    return new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Login failed" };

                var projects = await tableauHelper.GetProjects(aData, cancelTokenSource.Token).ConfigureAwait(false);
                await tableauHelper.Logout(aData).ConfigureAwait(false);

                // An empty list is reported as a failure, so a success always carries at least one
                // name.
                return projects.Count() == 0
                    ? new TableauResponse { IsFinished = true, IsSuccess = false, Message = "No projects found" }
                    : new TableauResponse { IsFinished = true, IsSuccess = true, Message = string.Join("##,##", projects.Select(x => x.name)) };

            }
            catch (Exception ex)
            {
                return new TableauResponse { IsFinished = true, IsSuccess = false, Message = "Request to Tableau failed\r\n" + ex.Message };
            }
        }

        /// <summary>
        /// Removes results whose LastUpdate is at least five hours old, e.g. an entry updated at
        /// 09:00 goes on the first run at or after 14:00.
        /// </summary>
        private void CleanDictionary()
        {
            Guid[] keysToRemoveFromResultDictionary = executionResult.Where(x => x.Value.LastUpdate.AddHours(5) <= DateTime.Now)
                                                                  .Select(x => x.Key)
                                                                  .ToArray();
            foreach (var key in keysToRemoveFromResultDictionary)
            {
                bool success = false;
                // Retries the removal until it succeeds, stopping once the token is cancelled, so
                // a Stop ends the loop.
                do
                {
                    if (cancelTokenSource.IsCancellationRequested)
                        break;

                    success = executionResult.TryRemove(key, out _);

                } while (!success);
            }
        }

        /// <summary>
        /// Reads the status of a background job by the Guid in JsonParams; a text that does not
        /// parse as a Guid, or an unknown id, gives a finished, failed response.
        /// </summary>
        private string CheckResult(ExTaskCommand command)
        {
            if (!Guid.TryParse(command.JsonParams, out Guid RequestID) || !executionResult.ContainsKey(RequestID))
                return new TableauResponse { IsFinished = true, IsSuccess = false, Message = $"Task with Guid {command.JsonParams} not found" }.ToJson();

            // A finished result is removed here, so it can be read only once and a later check for
            // the same id reports not found; an unfinished one is left for the next poll.
            var response = executionResult[RequestID];
            if (response.IsFinished)
            {
                bool success = false;
                do
                {
                    if (cancelTokenSource.IsCancellationRequested)
                        break;

                    success = executionResult.TryRemove(RequestID, out _);

                } while (!success);
            }

            return response.ToJson();
        }

        /// <summary>
        /// Finds the report record and, if found, returns a pending response at once while
        /// PrepareReport does the work in the background; the caller then polls with the returned
        /// RequestID.
        /// </summary>
        private async Task<InternalTableauResponse> StartReportGeneration(ExTaskCommand command)
        {
            try
            {
                var request = JsonConvert.DeserializeObject<TableauRequest>(command.JsonParams);
                if (request == null)
                    return new InternalTableauResponse { IsFinished = true, IsSuccess = false, Message = "Command don't contains TableauRequest parameter" };

                TableauReport tableauReport;

                using (var scope = serviceProvider.CreateScope())
                {
                    // Global reports come from the master database, others from the customer
                    // database named in Start; only the first record for the ReportID is used.
                    if (request.IsGlobalReport)
                    {
                        var masterProvider = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                        tableauReport = (await masterProvider.TableauReports_GetListAsync(request.ReportID, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault();

                    }
                    else
                    {
                        var netProvider = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                        // The provider is switched to this customer's database before the query,
                        // as Start also does.
                        netProvider.ChangeDatabase(DatabaseName);

                        tableauReport = (await netProvider.TableauReports_GetListAsync(request.ReportID, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault();
                    }
                }


                if (tableauReport == null)
                    return new InternalTableauResponse { IsFinished = true, IsSuccess = false, Message = $"Tableau report with ID:{request.ReportID} not found." };

                // The entry must be stored before PrepareReport starts, because PrepareReport
                // reads and updates it by RequestID from its first failure check on.
                InternalTableauResponse internalTableauResponse = new InternalTableauResponse { IsFinished = false, IsSuccess = true };
                executionResult[internalTableauResponse.RequestID] = internalTableauResponse;
                // Not awaited; PrepareReport catches its own exceptions and writes them into the
                // stored entry, so the caller learns the outcome only by polling.
                _ = PrepareReport(request, tableauReport, internalTableauResponse.RequestID);

                return internalTableauResponse;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName(nameof(StartReportGeneration))} Customer with ID: {CustomerID} Database:{DatabaseName}. Request:{command.JsonParams}");
                return new InternalTableauResponse { IsFinished = true, IsSuccess = false, Message = ex.Message };
            }

        }

        /// <summary>
        /// Builds and publishes the workbook for one request. Each exit, success or failure, sets
        /// LastUpdate, Message, IsSuccess and IsFinished on the entry for RequestID, and the
        /// finally block unloads the plugin and deletes the temporary directories on every path,
        /// the early returns included.
        /// </summary>
        private async Task PrepareReport(TableauRequest request, TableauReport tableauReport, Guid RequestID)
        {
            WeakReference pluginContext = null!;
            string directoryForCreateWorkbook = string.Empty,
                   directoryForServerReport = string.Empty,
                   twbxFullfileName = string.Empty;

            try
            {

                // The context is held only through weak references so that the Unload in the
                // finally block can let the plugin assembly be collected. A strong reference kept
                // here would keep the plugin loaded; the plugin's object is held (dataExport) only
                // while the report is made, else it may be collected before its use.
                pluginContext = PluginLoadContext.GetWeakContext(tableauReport.FileName, false);
                // Load returns a weak reference to the plugin object; a missing context or an
                // object that is not an IDataExport ends the job as failed.
                WeakReference pluginRef = (pluginContext.Target as PluginLoadContext)?.Load()!;
                if (pluginRef == null || !(pluginRef.Target is IDataExport dataExport))
                {
                    var failedResponse = executionResult[RequestID];
                    failedResponse.LastUpdate = DateTime.Now;
                    failedResponse.Message = "Can't load server workbook dll";
                    failedResponse.IsFinished = true;
                    failedResponse.IsSuccess = false;
                    return;
                }

                //Prepare workbook template
                string workbookTemplateFullfile = FindDirectoryHelper.FindDirectory(AppDomain.CurrentDomain.BaseDirectory, "Tableau", dataExport.TemplateFileName);
                // The template is looked up under the application base directory by the plugin's
                // TemplateFileName; a missing file ends the job before any temporary directory is
                // made.
                if (string.IsNullOrEmpty(workbookTemplateFullfile) || !File.Exists(workbookTemplateFullfile))
                {
                    var failedResponse = executionResult[RequestID];
                    failedResponse.LastUpdate = DateTime.Now;
                    failedResponse.Message = $"Workbook template {dataExport.TemplateFileName} not found";
                    failedResponse.IsFinished = true;
                    failedResponse.IsSuccess = false;
                    logger.LogError($"Workbook template {workbookTemplateFullfile} not found");

                    return;
                }

                //Extract workbook template to working directory
                directoryForCreateWorkbook = filesHelper.CreateNewTempDirectory();
                // One directory holds the unpacked template and the other the repacked workbook,
                // so the archive is never written into the folder it is built from.
                directoryForServerReport = filesHelper.CreateNewTempDirectory();

                // The packaged workbook template is a zip archive; it is unpacked with overwrite
                // so its files can be edited in place.
                using (var stream = new FileStream(workbookTemplateFullfile, FileMode.Open))
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
                {
                    archive.ExtractToDirectory(directoryForCreateWorkbook, true);
                }

                // The template must carry at least one .csv anywhere in its tree; only the first
                // path returned is replaced by the generated data.
                string[] csvFiles = Directory.GetFiles(directoryForCreateWorkbook, "*.csv", SearchOption.AllDirectories);

                if (csvFiles.Length == 0)
                {
                    var failedResponse = executionResult[RequestID];
                    failedResponse.LastUpdate = DateTime.Now;
                    failedResponse.Message = $"Workbook template {dataExport.TemplateFileName} does not contains .csv data file";
                    failedResponse.IsFinished = true;
                    failedResponse.IsSuccess = false;
                    logger.LogError($"Workbook template {workbookTemplateFullfile} does not contains .csv data file");

                    return;
                }

                //Call server module for report
                string theResultFile = await dataExport.GetData(serviceProvider,
                                                                                     CustomerID,
                                                                                     request.Parameters,
                                                                                     HisLogDatabaseName,
                                                                                     HistoricalLogFolder).ConfigureAwait(false);
                // The plugin returns a path to the data file it wrote; if no file exists there,
                // the job fails before anything is published.
                if (!File.Exists(theResultFile))
                {
                    var failedResponse = executionResult[RequestID];
                    failedResponse.LastUpdate = DateTime.Now;
                    failedResponse.Message = $"Server module for {workbookTemplateFullfile} does not return file with data";
                    failedResponse.IsFinished = true;
                    failedResponse.IsSuccess = false;
                    logger.LogError($"Server module for {workbookTemplateFullfile} does not return file with data");

                    return;
                }

                // The generated data takes the place of the template's csv, so the repacked
                // workbook holds the customer's data with the template's layout.
                filesHelper.MoveFile(theResultFile, csvFiles[0]);

                // The repacked file keeps the template's name, and it is published under that name
                // without extension, e.g. Sales.twbx is published as workbook Sales.
                twbxFullfileName = Path.Combine(directoryForServerReport, dataExport.TemplateFileName);

                //Create .twbx archive
                ZipFile.CreateFromDirectory(directoryForCreateWorkbook, twbxFullfileName);

                // Sign-in, publish and sign-out share the authenticationData field, so concurrent
                // jobs wait here and run them one at a time; the release in finally frees the lock
                // even when publishing throws.
                await sessionLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    //Login to Tableau 
                    await Login().ConfigureAwait(false);

                    //Publish workbook
                    await tableauHelper.PublishWorbook(authenticationData, ProjectID, Path.GetFileNameWithoutExtension(dataExport.TemplateFileName), twbxFullfileName, cancelTokenSource.Token).ConfigureAwait(false);

                    //Logout
                    await Logout().ConfigureAwait(false);
                }
                finally
                {
                    sessionLock.Release();
                }

                // Reached only after a publish with no exception; any throw goes to the catch
                // below, which marks the job failed with a generic message and logs the details.
                var response = executionResult[RequestID];
                response.LastUpdate = DateTime.Now;
                response.Message = "Workbook successfully published";
                response.IsSuccess = true;
                response.IsFinished = true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName(nameof(PrepareReport))} Customer with ID: {CustomerID} Request:{request.ToJson()}");

                var failedResponse = executionResult[RequestID];
                failedResponse.LastUpdate = DateTime.Now;
                failedResponse.Message = "Prepare workbook failed";
                failedResponse.IsFinished = true;
                failedResponse.IsSuccess = false;
            }
            finally
            {
                // The null check covers an exception thrown before the context was obtained;
                // clearing Target drops the last reference so the unloaded plugin can be
                // collected.
                if (pluginContext != null)
                {
                    (pluginContext.Target as PluginLoadContext)?.Unload();
                    pluginContext.Target = null!;
                }

                // Cleanup runs after the result is written, so a caller may see the job finished
                // while its files are still being deleted.
                filesHelper.DeleteDirectory(directoryForCreateWorkbook, false);
                filesHelper.DeleteDirectory(directoryForServerReport, false);

            }

        }

        /// <summary>
        /// Hardware events are accepted and ignored by this module.
        /// </summary>
        public Task ProcessEventMessage(HardwareEventMessage message)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Prepares the module for one customer: reads the history database and options, checks
        /// them against the server, and sets successfullyInit only when every step passes. Each
        /// failure after the options are read sends an event to the master and leaves
        /// successfullyInit false.
        /// </summary>
        public async Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
        {
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.ModulesHolder = ModulesHolder;

            // A fresh token source replaces the one cancelled by a previous Stop.
            cancelTokenSource = new CancellationTokenSource();
            // Marks that the customer database was reached; only then does an exception send a
            // WrongConfigured event, otherwise it is just logged.
            var dbOK = false;

            try
            {
                //Read Historical log
                using (var scope = serviceProvider.CreateScope())
                {
                    var masterProvider = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                    Company company = (await masterProvider.Companies_GetListAsync(CustomerID, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault();

                    // An unknown customer is only logged, and successfullyInit keeps its earlier
                    // value.
                    if (company == null)
                    {
                        logger.LogError($"{this.GetFullName(nameof(Start))} Customer with ID: {CustomerID} not found");
                        return;
                    }
                    // Database name passed to the plugin's GetData with each report.
                    HisLogDatabaseName = company.HistoricalLog;
                }

                using (var scope = serviceProvider.CreateScope())
                {
                    var millennium = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millennium.ChangeDatabase(DatabaseName);

                    var CustomerOptions = await millennium.CustomerOptions_GetListAsync(null, cancelTokenSource.Token).ConfigureAwait(false);
                    // Set right after the first successful options read, so a later failure is
                    // reported to the master as wrong configuration.
                    dbOK = true;

                    // A missing option becomes an empty string, which the check below treats as
                    // not configured.
                    tableauAccount.Login = CustomerOptions.FirstOrDefault(x => x.Name == CustomerOption.TableauLogin)?.Value ?? string.Empty;
                    tableauAccount.SiteName = CustomerOptions.FirstOrDefault(x => x.Name == CustomerOption.TableauSiteName)?.Value ?? string.Empty;
                    tableauAccount.Password = CustomerOptions.FirstOrDefault(x => x.Name == CustomerOption.TableauPassword)?.Value ?? string.Empty;
                    tableauAccount.ServerAddress = CustomerOptions.FirstOrDefault(x => x.Name == CustomerOption.TableauServerAddress)?.Value ?? string.Empty;
                    tableauAccount.ProjectName = CustomerOptions.FirstOrDefault(x => x.Name == CustomerOption.TableauProjectName)?.Value ?? string.Empty;

                    // All five settings are required; if any is empty, a NotConfigured event is
                    // sent and no sign-in is tried.
                    if (string.IsNullOrEmpty(tableauAccount.Login) ||
                        string.IsNullOrEmpty(tableauAccount.SiteName) ||
                        string.IsNullOrEmpty(tableauAccount.Password) ||
                        string.IsNullOrEmpty(tableauAccount.ServerAddress) ||
                        string.IsNullOrEmpty(tableauAccount.ProjectName))
                    {
                        var messageToMaster = new HardwareEventMessage
                        {
                            CompanyID = CustomerID,
                            ObjectTypeID = ObjectType.ExTask,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new TableauEvent(TableauEvent.ValueIDs.NotConfigured),
                            FormatArgs = null!,
                            ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
                            OriginID = 0,
                            Tenants = new List<int> { 0 }
                        };
                        ModulesHolder.SendEvent(messageToMaster);

                        successfullyInit = false;
                        return;
                    }

                    //Read company config
                    string customerHistoricalDataPath = (await millennium.CustomerOptions_GetListAsync(CustomerOption.ChemicalHistoricalLogFolder, CancellationToken.None).ConfigureAwait(false)).FirstOrDefault()?.Value ?? string.Empty;
                    // Read without the module's token, as a separate query on the same database.
                    HistoricalLogFolder = customerHistoricalDataPath;

                }

                // Login fills authenticationData on success; the returned response is checked here
                // because Login itself does not throw on a missing token.
                var loginToTableau = Login().ConfigureAwait(false);

                // No token means the stored credentials were rejected, so a WrongConfigured event
                // is sent and the module stays unusable.
                if (string.IsNullOrEmpty((await loginToTableau)?.credentials?.token))
                {
                    var messageToMaster = new HardwareEventMessage
                    {
                        CompanyID = CustomerID,
                        ObjectTypeID = ObjectType.ExTask,
                        ObjectID = 0,
                        Time = DateTime.Now,
                        StateValueID = new TableauEvent(TableauEvent.ValueIDs.WrongConfigured),
                        FormatArgs = null!,
                        ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
                        OriginID = 0,
                        Tenants = new List<int> { 0 }
                    };
                    ModulesHolder.SendEvent(messageToMaster);
                    successfullyInit = false;
                    return;
                }

                var projects = await tableauHelper.GetProjects(authenticationData, cancelTokenSource.Token).ConfigureAwait(false);
                // The project is matched by name ignoring case; a null list is treated like no
                // match.
                var tableauProject = projects?.FirstOrDefault(x => x.name.Equals(tableauAccount.ProjectName, StringComparison.InvariantCultureIgnoreCase));

                // The session is closed before reporting, and the event carries the configured
                // project name as its format argument.
                if (tableauProject == null)
                {
                    await Logout();

                    var messageToMaster = new HardwareEventMessage
                    {
                        CompanyID = CustomerID,
                        ObjectTypeID = ObjectType.ExTask,
                        ObjectID = 0,
                        Time = DateTime.Now,
                        StateValueID = new TableauEvent(TableauEvent.ValueIDs.ProjectNotFound),
                        FormatArgs = new string[] { tableauAccount.ProjectName },
                        ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
                        OriginID = 0,
                        Tenants = new List<int>(1) { 0 }
                    };
                    ModulesHolder.SendEvent(messageToMaster);
                    successfullyInit = false;
                    return;
                }
                // Kept for later publishes, which sign in again and need only this id to target
                // the project.
                ProjectID = tableauProject.id;

                // The start-up session is closed; each publish opens its own under sessionLock.
                await Logout();
                successfullyInit = true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName(nameof(Start))} Customer with ID: {CustomerID} Database:{DatabaseName}");
                // Sends the exception message as the event's format argument; successfullyInit is
                // not changed in this path.
                if (dbOK)
                {
                    var messageToMaster = new HardwareEventMessage
                    {
                        CompanyID = CustomerID,
                        ObjectTypeID = ObjectType.ExTask,
                        ObjectID = 0,
                        Time = DateTime.Now,
                        StateValueID = new TableauEvent(TableauEvent.ValueIDs.WrongConfigured),
                        FormatArgs = new string[] { ex.Message },
                        ObjectName = ExTaskType.Tableau.GetDescriptionAttribute(),
                        OriginID = 0,
                        Tenants = new List<int>(1) { 0 }
                    };
                    ModulesHolder.SendEvent(messageToMaster);
                }
            }
        }

        /// <summary>
        /// Signs in with the stored account and copies token, user, site and server address into
        /// the shared authenticationData only when a token is returned; otherwise the field keeps
        /// its previous contents. Exceptions reach the caller.
        /// </summary>
        private async Task<LoginResponse> Login()
        {
            try
            {
                //Login and load security token       
                LoginResponse loginResponse = await tableauHelper.LoginAsync(tableauAccount, cancelTokenSource.Token).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(loginResponse.credentials?.token))
                {
                    authenticationData.ServerAddress = tableauAccount.ServerAddress;
                    authenticationData.SecurityToken = loginResponse.credentials.token;
                    authenticationData.UserID = loginResponse.credentials.user.id;
                    authenticationData.SiteContentUrl = loginResponse.credentials.site.contentUrl;
                    authenticationData.SiteID = loginResponse.credentials.site.id;
                }
                // The response is returned either way, so callers can tell a rejected login by its
                // empty token.
                return loginResponse;
            }
            catch { throw; }

        }

        /// <summary>
        /// Ends the current session and replaces authenticationData with an empty instance; if the
        /// helper throws, the exception reaches the caller and the old data is kept.
        /// </summary>
        private async Task Logout()
        {
            try
            {
                await tableauHelper.Logout(authenticationData).ConfigureAwait(false);
                authenticationData = new AuthenticationData();
            }
            catch { throw; }

        }

        /// <summary>
        /// Returns the module to its unstarted state; a new Start is needed before report commands
        /// are served again.
        /// </summary>
        public Task Stop()
        {
            successfullyInit = false;
            // Cancels pending server and database calls made with this token and ends any removal
            // retry loop.
            cancelTokenSource.Cancel();
            authenticationData = new AuthenticationData();
            tableauAccount = new TableauAccount();
            ProjectID = string.Empty;
            // Pending results are dropped, so a later check for an id issued before Stop reports
            // not found.
            executionResult.Clear();
            return Task.CompletedTask;
        }
    }
}
