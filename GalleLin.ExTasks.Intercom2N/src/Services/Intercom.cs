/*
 * Runs the 2N intercom devices of one customer. Start stores the customer, database and modules
 * holder, then launches Run in the background. Run loads the company and every online intercom and
 * starts an IIntercomAction for each inside its own DI scope. Running devices live in a concurrent
 * dictionary keyed by intercom ID, each paired with the scope that owns it, so both are stopped
 * and disposed together. Audit events from the core add, reload or drop entries, while CA commands
 * trigger cardholder downloads or validate an address or credentials through a short-lived scope.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using GalleLin.ExTasks.Intercom2N.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Intercom2N.Services
{
    public class Intercom : IExTaskModule
    {
        /// <summary>
        /// Token passed to the database calls in Run and AddIntercom. Start replaces it and Stop
        /// sets it to null, so Stop expects a prior Start.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        private readonly ILoggerAdapter<Intercom> logger;
        private readonly IServiceProvider serviceProvider;
        private readonly Intercom2NProxyServerConfig proxyServerConfig;
        /// <summary>
        /// CustomerID, DatabaseName and ModulesHolder are set by Start and read by Run, AddIntercom
        /// and the event logging.
        /// </summary>
        private int CustomerID;
        private string DatabaseName;
        private IModulesHolder ModulesHolder;
        /// <summary>
        /// Filled by Run from the customer option. It can still be null when AddIntercom runs
        /// before Run reaches it, so AddIntercom substitutes an empty string.
        /// </summary>
        private string CardholderImagesPath;
        /// <summary>
        /// Maps intercom ID to a started device and the scope that created it. The scope lives
        /// exactly as long as the device, and removing an entry stops the device before disposing
        /// the scope.
        /// </summary>
        private readonly ConcurrentDictionary<int, (IIntercomAction Device, IDisposable Scope)> devices = new();

        public Intercom(ILoggerAdapter<Intercom> logger, IServiceProvider serviceProvider, Intercom2NProxyServerConfig proxyServerConfig)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;
            this.proxyServerConfig = proxyServerConfig;
        }

        /// <summary>
        /// Контроллер команд из CA
        /// </summary>
        public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            logger.LogInformation($"{this.GetFullName()} Command received: {command}");

            switch (command.CommandID)
            {
                case ExTaskCommandType.DownloadCardholders:
                    // JsonParams is a JSON array of intercom IDs, for example [3,7]. A null result
                    // becomes an empty array, and IDs with no running device are skipped without
                    // error.
                    int[] arrIntercomId = JsonConvert.DeserializeObject<int[]>(command.JsonParams) ?? Array.Empty<int>();
                    foreach (int deviceId in arrIntercomId)
                    {
                        if (devices.TryGetValue(deviceId, out var device))
                        {
                            device.Device.DownloadCardholders();
                        }
                    }
                    return string.Empty;
                case ExTaskCommandType.Intercom2N_ValidateAddress:
                    {
                        ValidateCredential validate = JsonConvert.DeserializeObject<ValidateCredential>(command.JsonParams);
                        // A fresh scope resolves an IIntercomAction only for this check and is
                        // disposed when the case returns. The result's ToString is the reply to
                        // CA.
                        using var scope = serviceProvider.CreateScope();
                        return (await scope.ServiceProvider.GetRequiredService<IIntercomAction>().ValidateAddress(serviceProvider, validate.BaseAddress, command.CompanyID).ConfigureAwait(false)).ToString();
                    }
                case ExTaskCommandType.Intercom2N_ValidateCredential:
                    {
                        ValidateCredential validate = JsonConvert.DeserializeObject<ValidateCredential>(command.JsonParams);
                        using var scope = serviceProvider.CreateScope();
                        return (await scope.ServiceProvider.GetRequiredService<IIntercomAction>().ValidateCredential(serviceProvider, validate.BaseAddress, validate.Login, validate.Password, command.CompanyID).ConfigureAwait(false)).ToString();
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Обработка сообщений с ядра
        /// </summary>
        public Task ProcessEventMessage(HardwareEventMessage message)
        {
            // Only audit events are handled. The pattern test makes sure ValueID really is an
            // AuditState value before the casts below unbox it.
            if (message.StateValueID.StateID == EventStateIDs.Audit && message.StateValueID.ValueID is EventStateValue.AuditState.ValueIDs)
            {
                if ((EventStateValue.AuditState.ValueIDs)(object)message.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.DeletedFromDatabase)
                {
                    logger.LogInformation($"{this.GetFullName()} CompanyID={CustomerID} Intercom Deleted event received ID={message.ObjectID}");
                    // Removal runs on the thread pool and the task is discarded, so exceptions are
                    // caught and logged here instead of surfacing anywhere.
                    _ = Task.Run(() =>
                        {
                            try
                            {
                                RemoveIntercom(message.ObjectID);
                            }
                            catch (Exception ex)
                            {
                                logger.LogError(ex, $"Error removing intercom {message.ObjectID}");
                            }
                        });
                }
                else if ((EventStateValue.AuditState.ValueIDs)(object)message.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.UpdatedInDatabase)
                {
                    logger.LogInformation($"{this.GetFullName()} CompanyID={CustomerID} Intercom Updated event received ID={message.ObjectID}");
                    // An update is a remove followed by an add within one task. That order lets
                    // the old device stop and its scope be disposed before the new one loads, and
                    // the add still runs if the removal throws.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            RemoveIntercom(message.ObjectID);
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, $"Error removing intercom {message.ObjectID}");
                        }
                        await AddIntercom(message.ObjectID).ConfigureAwait(false);
                    });
                }
                else if ((EventStateValue.AuditState.ValueIDs)(object)message.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.LoggedToDatabase)
                {
                    logger.LogInformation($"{this.GetFullName()} CompanyID={CustomerID} Intercom Added event received ID={message.ObjectID}");
                    // AddIntercom catches its own exceptions and reports them as events, so
                    // discarding this task loses no error.
                    _ = AddIntercom(message.ObjectID).ConfigureAwait(false);
                }
                else if ((EventStateValue.AuditState.ValueIDs)(object)message.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.Acknowledged)
                {
                    // Acknowledged is taken as a change to cardholder fields: every running device
                    // downloads its cardholders again.
                    logger.LogInformation($"{this.GetFullName()} CompanyID={CustomerID} Intercom cardholder fields updated event received");
                    foreach (var dev in devices)
                        dev.Value.Device.DownloadCardholders();
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// TryRemove means only the caller that actually removes the entry stops and disposes it.
        /// An unknown ID does nothing.
        /// </summary>
        private void RemoveIntercom(int ID)
        {
            if (devices.TryRemove(ID, out var device))
            {
                device.Device.Stop();
                device.Scope.Dispose();
            }
        }
        private async Task AddIntercom(int ID)
        {
            try
            {
                // IDs below 1 are ignored. Any device already running under this ID is torn down
                // first, so a reload replaces it instead of overwriting a live scope.
                if (ID < 1) return;
                RemoveIntercom(ID);

                using (var scope = serviceProvider.CreateScope())
                {
                    IList<Company> companies = await scope.ServiceProvider.GetRequiredService<IMillenniumMaster>().Companies_GetListAsync(CustomerID, cancelTokenSource.Token).ConfigureAwait(false);
                    // The first company returned for CustomerID is used. An empty or null list
                    // raises an error that the catch below turns into an event.
                    Company company = companies?.FirstOrDefault();
                    if (company == null)
                        throw new ExecutionException($"Cusromer with ID={CustomerID} not found.");

                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    // The customer database must be selected before the connection is opened.
                    millenniumNet.ChangeDatabase(DatabaseName);
                    await millenniumNet.OpenAsync().ConfigureAwait(false);
                    // The list is filtered by ID. If the intercom no longer exists the method
                    // returns after the earlier removal, which leaves that ID unloaded.
                    var intercom = (await millenniumNet.Intercom2N_GetListAsync(ID, null, cancelTokenSource.Token).ConfigureAwait(false)).FirstOrDefault();
                    if (intercom == null) return;
                    if (intercom.Online)
                    {
                        logger.LogInformation($"Customer: {CustomerID} Load intercom {intercom.ID}");
                        // Not wrapped in using, because the dictionary entry owns this scope until
                        // RemoveIntercom or Stop disposes it.
                        var newScope = serviceProvider.CreateScope();

                        IIntercomAction device = newScope.ServiceProvider.GetRequiredService<IIntercomAction>();
                        // The entry is stored before Start is called on the device.
                        devices[intercom.ID] = (device, newScope);
                        device.Start(newScope.ServiceProvider, company, intercom, ModulesHolder, CardholderImagesPath ?? string.Empty);
                    }
                    else
                    {
                        logger.LogInformation($"Customer: {CustomerID} Intercom {intercom.ID} is offline");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}ID={ID}");
                // The failure is reported to the core as a DownloadError status for this intercom,
                // carrying the exception message, tenant 0, the local time and the UTC offset in
                // minutes. For example, UTC+3 gives 180.
                ModulesHolder.SendEvent(new HardwareEventMessage
                {
                    CompanyID = CustomerID,
                    HardwareTypeID = HardwareType.Intercom2N,
                    ObjectTypeID = ObjectType.Intercom2N,
                    ObjectID = ID,
                    ObjectName = string.Empty,
                    Tenants = new() { 0 },
                    Time = DateTime.Now,
                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.DownloadError),
                    AdditionalInfo = ex.Message,
                });
            }
        }
        /// <summary>
        /// Запуск модуля
        /// </summary>
        public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
        {
            // A repeated Start cancels and disposes the previous token, so a pending retry from
            // the earlier run is cancelled. Devices that are already running stay, and Run
            // replaces them one by one through RemoveIntercom.
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel();
                cancelTokenSource.Dispose();
            }
            cancelTokenSource = new CancellationTokenSource();
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.ModulesHolder = ModulesHolder;
            // Run is fire-and-forget: Start returns at once and the devices load in the
            // background.
            _ = Run().ConfigureAwait(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Останов модуля
        /// </summary>
        public Task Stop()
        {
            // Each device is stopped before its scope is disposed, the same order RemoveIntercom
            // uses.
            foreach (var device in devices)
            {
                device.Value.Device.Stop();
                device.Value.Scope.Dispose();
            }
            devices.Clear();
            cancelTokenSource.Cancel();
            cancelTokenSource.Dispose();
            cancelTokenSource = null;
            return Task.CompletedTask;
        }

        private async Task Run()
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    IList<Company> companies = await scope.ServiceProvider.GetRequiredService<IMillenniumMaster>().Companies_GetListAsync(CustomerID, cancelTokenSource.Token).ConfigureAwait(false);
                    Company company = companies?.FirstOrDefault();
                    if (company == null)
                        throw new ExecutionException($"Cusromer with ID={CustomerID} not found.");

                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(DatabaseName);
                    await millenniumNet.OpenAsync().ConfigureAwait(false);
                    // The image path is read once per Run. If the option is missing, the path is
                    // an empty string.
                    CardholderImagesPath = (await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.CardholderImagesPath).ConfigureAwait(false)).FirstOrDefault()?.Value ?? string.Empty;
                    // Only the token is passed, with no ID filter, so every intercom of the
                    // customer is returned.
                    foreach (var intercom in await millenniumNet.Intercom2N_GetListAsync(ct: cancelTokenSource.Token).ConfigureAwait(false))
                    {
                        if (intercom.Online)
                        {
                            logger.LogInformation($"Customer: {CustomerID} Load intercom {intercom.ID}");
                            // Any device left from an earlier Run or AddIntercom with the same ID
                            // is stopped and disposed before its slot is overwritten.
                            RemoveIntercom(intercom.ID);
                            var newScope = serviceProvider.CreateScope();
                            IIntercomAction device = newScope.ServiceProvider.GetRequiredService<IIntercomAction>();
                            devices[intercom.ID] = (device, newScope);
                            device.Start(newScope.ServiceProvider, company, intercom, ModulesHolder, CardholderImagesPath);
                        }
                        else
                        {
                            logger.LogInformation($"Customer: {CustomerID} Intercom {intercom.ID} is offline");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, this.GetFullName());
                // Any failure schedules another full Run after one second, and this repeats until
                // a Run succeeds. The delay observes the current token, so cancelling it through
                // Stop or a restart ends the retry loop.
                _ = Task.Run(async () =>
                {
                    await Task.Delay(1000, cancelTokenSource.Token).ConfigureAwait(false);
                    _ = Run().ConfigureAwait(false);
                });
            }
        }
    }
}
