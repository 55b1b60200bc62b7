/*
 * Scheduled job that empties the company database's cards view log inside one transaction. For
 * each row that carries a hardware command, it publishes a cardholder-changed audit event. It then
 * deletes every row, whether or not an event was sent. If any row had a command, one cardholder
 * Synchronize command goes out through the controller manager after the loop. Commit is reached
 * only when every step succeeds; exceptions are logged, and cancellation returns quietly.
 */
using FluentScheduler;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace GalleLin.Services.Scheduler.Schedules
{
    internal class SearchChangesSchedule : BaseSchedule
    {
        public SearchChangesSchedule(GalleLin.Common.Interfaces.ILoggerAdapter logger, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.factory = factory;
            TaskType = Common.ScheduleTaskType.SearchChanges;
        }


        public override async System.Threading.Tasks.Task ExecuteAsync(System.Threading.CancellationToken token = default)
        {
            try
            {
                // Set by the first row with a command, so at most one Synchronize command is sent
                // per run, however many rows changed.
                bool needSendCommand = false;
                logger.LogInformation($"SearchChangesSchedule Started. Company: {CompanyID}");
                using (var scope = factory.CreateScope())
                {
                    DataProvider.Interfaces.IMillenniumNet dataBase = scope.ServiceProvider.GetService<DataProvider.Interfaces.IMillenniumNet>();

                    var sessionData = scope.ServiceProvider.GetService<ServerCommon.Interfaces.IControllerManager>();
                    ServerCommon.Interfaces.IHardwareEventMessage messageQueue = scope.ServiceProvider.GetService
                        <ServerCommon.Interfaces.IHardwareEventMessage>();

                    // Switches the provider to this schedule's company database before the
                    // transaction opens, so all reads and deletes use that database.
                    dataBase.ChangeDatabase(DatabaseName);
                    using var transaction = await dataBase.BeginTransactionAsync(token).ConfigureAwait(false);

                    var lst = await dataBase.CardsViewLog_GetListAsync(token).ConfigureAwait(false);
                    foreach (var item in lst)
                    {
                        // Rows with HardwareCommands.None are only deleted, with no event sent.
                        if (item.CommandID != Common.HardwareCommands.None)
                        {
                            needSendCommand = true;
                            string name;
                            // With all three parts null or empty, NameWithParent would return just
                            // ",", so a single space is used instead.
                            if (string.IsNullOrEmpty(item.FirstName) && string.IsNullOrEmpty(item.LastName) && string.IsNullOrEmpty(item.MiddleName))
                            {
                                name = " ";
                            }
                            else
                            {
                                name = NameWithParent(item.FirstName, item.LastName, item.MiddleName);
                            }

                            // ObjectID and OriginID are fixed at 0. Tenants comes from parsing the
                            // row's TenantsString into integers.
                            var message = new Common.HardwareEventMessage
                            {
                                CompanyID = CompanyID,
                                ObjectTypeID = Common.ObjectType.Cardholder,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new Common.EventStateValue.AuditState(Common.EventStateValue.AuditState.ValueIDs.CardholderChanged),
                                FormatArgs = new string[] { name },
                                ObjectName = name,
                                OriginTypeID = Common.ObjectType.Operator,
                                OriginID = 0,
                                Tenants = new System.Collections.Generic.List<int>(Common.Converter.StringToArrayOfInt(item.TenantsString))
                            };
                            // Events go out as each row is processed, not at commit. If the run
                            // later throws, the deletions stay uncommitted, and those rows are
                            // read again next run.
                            await messageQueue.Send(message).ConfigureAwait(false);
                        }

                        // Runs for every row, with or without a command, so each processed row
                        // leaves the log.
                        await dataBase.CardsViewLog_DeleteAsync(item.ID, token).ConfigureAwait(false);
                    }

                    if (needSendCommand)
                    {
                        var cm = new Common.CommandMessage
                        {
                            CommandID = Common.HardwareCommands.Synchronize,
                            CompanyID = CompanyID,
                            HardwareType = Common.HardwareType.Cardholder,
                            ObjectID = 0,
                            ObjectType = GalleLin.Common.ObjectType.Cardholder,
                            SenderID = 0
                        };
                        await sessionData.SendCommandMessage(new[] { cm }).ConfigureAwait(false);
                    }

                    // Reached only after all deletes and any Synchronize command have completed
                    // without an exception.
                    transaction.Commit();
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"SearchChangesSchedule. Company: {CompanyID}");
            }

            finally
            {
                logger.LogInformation($"SearchChangesSchedule Finished. Company: {CompanyID}");
            }
        }

        /// <summary>
        /// Builds "Last, First", or "Last, Middle. First" when a middle name is present. Null parts
        /// become empty, and the result is trimmed. Example: First "A", Last "B", Middle "C" gives
        /// "B, C. A". Without a middle name it gives "B, A". With only a last name it gives "B,".
        /// </summary>
        private static string NameWithParent(string FirstName, string LastName, string MiddleName)
        {
            // A whitespace-only middle name counts as absent here, although the caller's
            // empty-name check does not treat whitespace as empty.
            if (string.IsNullOrWhiteSpace(MiddleName))
                return $"{LastName ?? ""}, {FirstName ?? ""}".Trim();

            return $"{LastName ?? ""}, {MiddleName ?? ""}. {FirstName ?? ""}".Trim();
        }

    }
}
