/*
 * Runs the log database's stored procedures for log database records, log files, object types,
 * index rebuilding, an operator history report and routing entries, as one part of the partial
 * MillenniumLogContext. Every public method follows the same pattern. A command variable is
 * declared outside a lambda and built inside it with LoadStoredProc and WithSqlParam. The lambda
 * runs through ExecuteCode or ExecuteCodeAsync and logs at debug level. On failure the exception
 * is rethrown through ExecutionExceptionHelper.ParseException, and the command is disposed in
 * finally. Most operations come as a synchronous and asynchronous pair that call the same
 * procedure with the same parameters, and the report methods first turn their operator and tenant
 * lists into XML strings with PrepareParameters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using System.Threading.Tasks;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Xml;
using System.Text;
using System.Threading;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext
    {
        #region LogDatabases

        /// <summary>
        /// Reads LogDatabase rows from LogDatabases_GetList, passing StartDate and EndDate even
        /// when they are null. Unlike the LogFiles variants, it uses the WithSqlParam overload
        /// without an explicit DbType and gives ExecuteStoredProc no CommandBehavior.
        /// </summary>
        public async Task<IList<LogDatabase>> LogDatabases_GetListAsync(DateTime? StartDate = null, DateTime? EndDate = null, CancellationToken ct = default)
        {
            IList<LogDatabase> result = null;
            // Declared outside the lambda so the catch block can hand it to ParseException and the
            // finally block can dispose it; it stays null if the failure happens before
            // LoadStoredProc returns.
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                       {
                           // The command is built only on the first run of the lambda; if
                           // ExecuteCodeAsync runs the lambda again, the command and parameters
                           // built the first time are reused rather than rebuilt.
                           if (command == null)
                           {
                               command = this.LoadStoredProc("LogDatabases_GetList")

                                   .WithSqlParam("StartDate", StartDate)
                                   .WithSqlParam("EndDate", EndDate)
                                ;
                           }
                           command.ExecuteStoredProc((h) =>
                           {
                               // result is assigned inside the callback, so it only holds rows
                               // once ExecuteStoredProc has passed the reader to this callback and
                               // ReadToList has consumed it.
                               result = h.ReadToList<LogDatabase>();
                           }
                                        );
                           logger.LogDebug($"LogDatabases_GetList @StartDate={StartDate}, @EndDate={EndDate} {Environment.NewLine}{result?.ToJson()}");
                           // Callers never receive null: if result was not set, an empty list is
                           // returned instead.
                           return result ?? new List<LogDatabase>();
                       }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException receives the command, which may still be null here, together with
                // the logger, and its return value is what gets thrown, so the caller sees the
                // exception as ParseException shapes it.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on both success and failure; the null-conditional call covers the case
                // where the failure happened before the command was built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Inserts a log database record from its connection string and DateFrom/DateTo range. It
        /// returns the int that LogDatabases_Add yields as a scalar, or 0 when no usable value
        /// comes back.
        /// </summary>
        public int LogDatabases_Add(LogDatabase logDatabase)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // The connection string goes as a non-Unicode string parameter whose Size
                        // is set to 500 by the configure callback, so its length is fixed here
                        // rather than left to the provider.
                        command = this.LoadStoredProc("LogDatabases_Add")
                            .WithSqlParam("ConnectionString", System.Data.DbType.AnsiString, logDatabase.ConnectionString, p => p.Size = 500)
                            .WithSqlParam("DateFrom", System.Data.DbType.DateTime, logDatabase.DateFrom)
                            .WithSqlParam("DateTo", System.Data.DbType.DateTime, logDatabase.DateTo)
                            ;
                    }
                    // ExecuteScalar reads only the first column of the first row, so the new value
                    // must come back in that position.
                    var r = command.ExecuteScalar();
                    logger.LogDebug($"LogDatabases_Add{Environment.NewLine}{r}");
                    // A null scalar (no row) and DBNull (a SQL NULL in the first column) both map
                    // to 0. Any other value must be a boxed Int32: the unboxing cast throws
                    // InvalidCastException for a boxed long or decimal, and that exception then
                    // goes through ParseException.
                    if (r != null && r != DBNull.Value)
                        return (int)r;
                    return 0;
                }
             );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous LogDatabases_Add with the same parameters and the same 0 fallback; the
        /// token reaches both ExecuteCodeAsync and ExecuteScalarAsync.
        /// </summary>
        public async Task<int> LogDatabases_AddAsync(LogDatabase logDatabase, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("LogDatabases_Add")
                            .WithSqlParam("ConnectionString", System.Data.DbType.AnsiString, logDatabase.ConnectionString, p => p.Size = 500)
                            .WithSqlParam("DateFrom", System.Data.DbType.DateTime, logDatabase.DateFrom)
                            .WithSqlParam("DateTo", System.Data.DbType.DateTime, logDatabase.DateTo)
                            ;
                           }
                           // Passing ct here lets the caller cancel the scalar call itself while
                           // it is waiting on the database.
                           var r = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                           logger.LogDebug($"LogDatabases_Add{Environment.NewLine}{r}");
                           if (r != null && r != DBNull.Value)
                               return (int)r;
                           return 0;
                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Awaits DisposeAsync rather than calling Dispose, so the command is released
                // without blocking; the null check covers failures before the command was built.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion

        #region LogFiles

        /// <summary>
        /// Reads LogFile rows for an optional date window; here the dates are sent with an explicit
        /// DateTime DbType, so a null date is still typed as DateTime.
        /// </summary>
        public IList<LogFile> LogFiles_GetList(DateTime? StartDate = null, DateTime? EndDate = null)
        {
            IList<LogFile> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("LogFiles_GetList")

                                   .WithSqlParam("StartDate", System.Data.DbType.DateTime, StartDate)
                                   .WithSqlParam("EndDate", System.Data.DbType.DateTime, EndDate)
                                ;
                           }
                           // SingleResult tells the reader that only the first result set is
                           // expected, so ReadToList maps just that set into LogFile objects.
                           command.ExecuteStoredProc((h) =>
                           {
                               result = h.ReadToList<LogFile>();
                           },
                           System.Data.CommandBehavior.SingleResult
                                        );
                           logger.LogDebug($"LogFiles_GetList @StartDate={StartDate}, @EndDate={EndDate} {Environment.NewLine}{result?.ToJson()}");
                           return result ?? new List<LogFile>();
                       }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous LogFiles_GetList. The dates go through WithSqlParam without a DbType, the
        /// reader is consumed synchronously inside the async lambda, and the token is given to
        /// ExecuteCodeAsync.
        /// </summary>
        public async Task<IList<LogFile>> LogFiles_GetListAsync(DateTime? StartDate = null, DateTime? EndDate = null, CancellationToken ct = default)
        {
            IList<LogFile> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("LogFiles_GetList")

                                   .WithSqlParam("StartDate", StartDate)
                                   .WithSqlParam("EndDate", EndDate)
                                ;
                           }
                           command.ExecuteStoredProc((h) =>
                           {
                               result = h.ReadToList<LogFile>();
                           },
                           System.Data.CommandBehavior.SingleResult
                                        );
                           logger.LogDebug($"LogFiles_GetList @StartDate={StartDate}, @EndDate={EndDate} {Environment.NewLine}{result?.ToJson()}");
                           return result ?? new List<LogFile>();
                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Deletes one log file record by ID through LogFiles_Delete. The row count from
        /// ExecuteNonQuery is discarded, so an ID that matches no row returns normally as far as
        /// this method is concerned.
        /// </summary>
        public void LogFiles_Delete(Int32 ID)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("LogFiles_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            ;
                    }
                    command.ExecuteNonQuery();
                    logger.LogDebug($"LogFiles_Delete @ID={ID}");
                }
             );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous LogFiles_Delete with the same Int32 parameter; the token is passed to both
        /// ExecuteCodeAsync and ExecuteNonQueryAsync.
        /// </summary>
        public async Task LogFiles_DeleteAsync(Int32 ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("LogFiles_Delete")
                            .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                            ;
                           }
                           await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                           logger.LogDebug($"LogFiles_Delete @ID={ID}");
                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion

        #region ObjectTypes
        /// <summary>
        /// Returns the Models.MillenniumLog ObjectType rows, with an optional ID filter. The
        /// parameter uses the GalleLin.Common ObjectType while the rows map to the Models class of
        /// the same name, which is why both are written with full names.
        /// </summary>
        public IList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType> ObjectTypes_GetList(GalleLin.Common.ObjectType? ID = null)
        {
            IList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                                {
                                    if (command == null)
                                    {
                                        // The cast to int? is a lifted conversion: a null ID stays
                                        // null in the Int32 parameter, while a value whose integer
                                        // form is 3 is sent as 3.
                                        command = this.LoadStoredProc("ObjectTypes_GetList")

                                            .WithSqlParam("ID", System.Data.DbType.Int32, (int?)ID)
                                         ;
                                    }
                                    command.ExecuteStoredProc((h) =>
                                    {
                                        result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType>();
                                    },
                                    System.Data.CommandBehavior.SingleResult
                                                 );
                                    logger.LogDebug($"ObjectTypes_GetList @ID={ID} {Environment.NewLine}{result?.ToJson()}");
                                    return result ?? new List<GalleLin.DataProvider.Models.MillenniumLog.ObjectType>();
                                }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous ObjectTypes_GetList with the same lifted ID conversion and the same
        /// SingleResult read; the token goes to ExecuteCodeAsync.
        /// </summary>
        public async Task<IList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType>> ObjectTypes_GetListAsync(GalleLin.Common.ObjectType? ID = null, CancellationToken ct = default)
        {
            IList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                                  {
                                      if (command == null)
                                      {
                                          command = this.LoadStoredProc("ObjectTypes_GetList")

                                              .WithSqlParam("ID", System.Data.DbType.Int32, (int?)ID)
                                           ;
                                      }
                                      command.ExecuteStoredProc((h) =>
                                      {
                                          result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType>();
                                      },
                                      System.Data.CommandBehavior.SingleResult
                                                   );
                                      logger.LogDebug($"ObjectTypes_GetList @ID={ID} {Environment.NewLine}{result?.ToJson()}");
                                      return result ?? new List<GalleLin.DataProvider.Models.MillenniumLog.ObjectType>();
                                  }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }


        #endregion

        #region RebuldIndexes
        /// <summary>
        /// Runs RebuldIndexes, which takes no parameters. It sets CommandTimeout to 3600 in place
        /// of the provider default, so a long rebuild is not cut off at the usual limit for routine
        /// queries.
        /// </summary>
        public void RebuldIndexes()
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                                {
                                    if (command == null)
                                    {
                                        command = this.LoadStoredProc("RebuldIndexes");
                                    }
                                    // Set outside the null check, so the long timeout is applied
                                    // on every run of the lambda, including when a command built
                                    // earlier is reused.
                                    command.CommandTimeout = 3600;
                                    command.ExecuteNonQuery();
                                    logger.LogDebug($"RebuldIndexes");
                                }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous RebuldIndexes with the same 3600 timeout; ct reaches ExecuteNonQueryAsync,
        /// so the caller can cancel the rebuild while it runs.
        /// </summary>
        public async Task RebuldIndexesAsync(CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                                       {
                                           if (command == null)
                                           {
                                               command = this.LoadStoredProc("RebuldIndexes");
                                           }
                                           command.CommandTimeout = 3600;
                                           await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                                           logger.LogDebug($"RebuldIndexes");
                                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        #endregion

        #region Reports

        /// <summary>
        /// Builds operator and tenant XML with PrepareParameters, then runs
        /// rpt_OperatorHistoryByDate for the FromDate/ToDate range and returns
        /// OperatorHistoryByDate rows, or an empty list when none were read.
        /// </summary>
        public IList<OperatorHistoryByDate> rpt_OperatorHistoryByDate(DateTime StartDate, DateTime EndDate, IEnumerable<Tuple<int,string>> Operators, IEnumerable<int> Tenants)
        {
            // Runs before the try block. A failure here, such as foreach hitting a null Operators
            // or Tenants sequence, reaches the caller directly, skipping ParseException and the
            // logger, and no command exists yet.
            PrepareParameters(Operators, Tenants, out StringBuilder operatorsXml, out StringBuilder tenantsXml);
            IList<OperatorHistoryByDate> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                                {
                                    if (command == null)
                                    {
                                        // Each StringBuilder is turned into a string once and sent
                                        // as an Xml parameter, so the procedure receives the whole
                                        // operator and tenant lists in a single call.
                                        command = this.LoadStoredProc("rpt_OperatorHistoryByDate")
                                            .WithSqlParam("FromDate", System.Data.DbType.DateTime, StartDate)
                                        .WithSqlParam("ToDate", System.Data.DbType.DateTime, EndDate)
                                        .WithSqlParam("Operators", System.Data.DbType.Xml, operatorsXml.ToString())
                                        .WithSqlParam("Tenants", System.Data.DbType.Xml, tenantsXml.ToString())

                                         ;
                                        // The 3600 timeout is set only when the command is built;
                                        // a reused command keeps it because it is the same object.
                                        command.CommandTimeout = 3600;
                                    }
                                    command.ExecuteStoredProc((h) =>
                                    {
                                        result = h.ReadToList<OperatorHistoryByDate>();
                                    },
                                    System.Data.CommandBehavior.SingleResult
                                                 );
                                    logger.LogDebug($"ObjectTypes_GetList @FromDate={StartDate}, @ToDate={EndDate}, @Operators={operatorsXml}, @Tenants={tenantsXml}");
                                    return result ?? new List<OperatorHistoryByDate>();
                                }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous rpt_OperatorHistoryByDate. It builds the same XML parameters and timeout
        /// and reads the rows synchronously inside the async lambda. It disposes the command with
        /// Dispose rather than DisposeAsync.
        /// </summary>
        public async Task<IList<OperatorHistoryByDate>> rpt_OperatorHistoryByDateAsync(DateTime StartDate, DateTime EndDate, IEnumerable<Tuple<int, string>> Operators, IEnumerable<int> Tenants, CancellationToken ct = default)
        {
            IList<OperatorHistoryByDate> result = null;
            IUltraDbCommand command = null;
            // As in the synchronous form, XML preparation happens outside the try block, so its
            // exceptions are not passed through ParseException.
            PrepareParameters(Operators, Tenants, out StringBuilder operatorsXml, out StringBuilder tenantsXml);
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                                  {
                                      if (command == null)
                                      {
                                          command = this.LoadStoredProc("rpt_OperatorHistoryByDate")
                                                          .WithSqlParam("FromDate", System.Data.DbType.DateTime, StartDate)
                                        .WithSqlParam("ToDate", System.Data.DbType.DateTime, EndDate)
                                        .WithSqlParam("Operators", System.Data.DbType.Xml, operatorsXml.ToString())
                                        .WithSqlParam("Tenants", System.Data.DbType.Xml, tenantsXml.ToString())
                                           ;
                                          command.CommandTimeout = 3600;
                                      }
                                      command.ExecuteStoredProc((h) =>
                                      {
                                          result = h.ReadToList<OperatorHistoryByDate>();
                                      },
                                      System.Data.CommandBehavior.SingleResult
                                                   );
                                      logger.LogDebug($"ObjectTypes_GetList @FromDate={StartDate}, @ToDate={EndDate}, @Operators={operatorsXml}, @Tenants={tenantsXml}");
                                      return result ?? new List<OperatorHistoryByDate>();
                                  }
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Serialises Operators to a Root element with one row element per tuple, holding
        /// OperatorID and OperatorName attributes, and Tenants to a Root element with one row per
        /// ID attribute. Operators [(5, "Desk A")] and Tenants [1, 2] give &lt;Root&gt;&lt;row
        /// OperatorID="5" OperatorName="Desk A" /&gt;&lt;/Root&gt; and &lt;Root&gt;&lt;row ID="1"
        /// /&gt;&lt;row ID="2" /&gt;&lt;/Root&gt;. Empty sequences give &lt;Root /&gt;.
        /// </summary>
        private void PrepareParameters(IEnumerable<Tuple<int, string>> Operators, IEnumerable<int> Tenants, out StringBuilder operatorsXml, out StringBuilder tenantsXml)
        {
            operatorsXml = new StringBuilder();
            // OmitXmlDeclaration keeps the <?xml ...?> header out, so the string passed as an Xml
            // parameter starts directly with <Root>.
            XmlWriter operatorsXmlWriter = XmlWriter.Create(operatorsXml, new XmlWriterSettings { OmitXmlDeclaration = true });
            operatorsXmlWriter.WriteStartElement("Root");
            foreach (var item in Operators)
            {
                operatorsXmlWriter.WriteStartElement("row");
                operatorsXmlWriter.WriteAttributeString("OperatorID", item.Item1.ToString());
                // XmlWriter escapes attribute values, so an operator name containing & or a double
                // quote is written as &amp; or &quot; and parses back to the original text on the
                // database side.
                operatorsXmlWriter.WriteAttributeString("OperatorName", item.Item2);
                operatorsXmlWriter.WriteEndElement();
            };
            operatorsXmlWriter.WriteEndElement();
            // Close ends the open elements and flushes buffered output into operatorsXml; reading
            // the builder before this point could give an incomplete string.
            operatorsXmlWriter.Close();
            tenantsXml = new StringBuilder();
            // The same writer variable is reused for the tenant list, now writing into tenantsXml;
            // the operator writer was already closed above.
            operatorsXmlWriter = XmlWriter.Create(tenantsXml, new XmlWriterSettings { OmitXmlDeclaration = true });
            operatorsXmlWriter.WriteStartElement("Root");
            foreach (int ID in Tenants)
            {
                operatorsXmlWriter.WriteStartElement("row");
                operatorsXmlWriter.WriteAttributeString("ID", ID.ToString());
                operatorsXmlWriter.WriteEndElement();
            };
            operatorsXmlWriter.WriteEndElement();
            // Flushes the tenant XML into tenantsXml, so both out parameters hold complete
            // documents when the method returns.
            operatorsXmlWriter.Close();
        } 
        #endregion

        #region Routing
        /// <summary>
        /// Passes a caller-built XML string unchanged to Routing_AddXml as an Xml parameter. The
        /// content is neither built nor checked here, so its shape is whatever the caller supplies.
        /// </summary>
        public void Routing_AddXml(string xml)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Routing_AddXml")
                            .WithSqlParam("xml", System.Data.DbType.Xml, xml)
                            ;
                    }
                    command.ExecuteNonQuery();
                    // The whole XML payload is written to the debug log, so log entries grow with
                    // the size of the routing data.
                    logger.LogDebug("Routing_AddXml @xml=" + xml);
                }
             );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous Routing_AddXml; the token is passed to both ExecuteCodeAsync and
        /// ExecuteNonQueryAsync, and the full XML is logged the same way.
        /// </summary>
        public async Task Routing_AddXmlAsync(string xml, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("Routing_AddXml")
                            .WithSqlParam("xml", System.Data.DbType.Xml, xml)
                            ;
                           }
                           await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                           logger.LogDebug("Routing_AddXml @xml=" + xml);
                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Reads all rows from Routing_GetList, which takes no parameters, into Routing objects
        /// using the first result set only; it has no asynchronous counterpart here.
        /// </summary>
        public IList<Routing> Routing_GetList()
        {
            IList<Routing> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("Routing_GetList");
                           }
                           command.ExecuteStoredProc((h) =>
                           {
                               result = h.ReadToList<Routing>();
                           },
                           System.Data.CommandBehavior.SingleResult
                                        );
                           logger.LogDebug("Routing_GetList" + Environment.NewLine + result?.ToJson());
                           return result ?? new List<Routing>();
                       }
                );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Deletes the routing entry identified by the AlarmID and OperatorID pair, both sent as
        /// Int32. As with LogFiles_Delete, the affected row count is not checked.
        /// </summary>
        public void Routing_Delete(int AlarmID, int OperatorID)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Routing_Delete")
                            .WithSqlParam("AlarmID", System.Data.DbType.Int32, AlarmID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                            ;
                    }
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Routing_Delete @AlarmID={AlarmID}, @OperatorID={OperatorID}");
                }
             );
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous Routing_Delete with the same two parameters; the token is passed to both
        /// ExecuteCodeAsync and ExecuteNonQueryAsync.
        /// </summary>
        public async Task Routing_DeleteAsync(int AlarmID, int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                       {
                           if (command == null)
                           {
                               command = this.LoadStoredProc("Routing_Delete")
                            .WithSqlParam("AlarmID", System.Data.DbType.Int32, AlarmID)
                            .WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID)
                            ;
                           }
                           await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                           logger.LogDebug($"Routing_Delete @AlarmID={AlarmID}, @OperatorID={OperatorID}");
                       }, ct
                ).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion
    }
}
