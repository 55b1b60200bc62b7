/*
 * Exposes stored procedures of the master database as typed list and update calls, each in a sync
 * and an async form, on an EF Core DbContext that can run on SQL Server or PostgreSQL. Each call
 * builds a command with LoadStoredProc, binds parameters with WithSqlParam, and runs inside
 * ExecutionExceptionHelper. List calls map the reader rows to model objects, log the call at debug
 * level, and always dispose the command. Connection, current transaction and command creation go
 * through three delegates, which the chosen constructor wires either to a supplied
 * IGetDbConnection or to the context's own Database. Open and OpenAsync open the context's
 * connection and, on SQL Server, set the session language.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Factories;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Utils;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumMaster;
using static GalleLin.DataProvider.Extensions.EFExtensions;
using CommandType = System.Data.CommandType;

namespace GalleLin.DataProvider
{
	public class MillenniumMasterContext : DbContext, IMillenniumMaster
	{
		/// <summary>
		/// Set by Dispose and DisposeAsync so that OnConfiguring skips its configuration check once
		/// the context is being torn down.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// These three delegates are fixed at construction and back GetDbConnection,
		/// CurrentTransaction and CreateCommand.
		/// </summary>
		private readonly Func<IDbConnection> realGetDbConnection;
		private readonly Func<IDbContextTransaction> contextTransaction;
		private readonly Func<IUltraDbCommand> createCommand;
		private readonly ILoggerAdapter<MillenniumMasterContext> logger;

		public MillenniumMasterContext
		(
			DbContextOptions<MillenniumMasterContext> options,
			IGetDbConnection getDbConnection,
			ILoggerAdapter<MillenniumMasterContext> logger
		) : base(options)
		{
			// Method groups bind to the supplied instance, so every later call is forwarded to it.
			realGetDbConnection = getDbConnection.GetDbConnection;
			// A lambda rather than a stored value, so each read of CurrentTransaction sees
			// whatever transaction is open at that moment.
			contextTransaction = () => getDbConnection.CurrentTransaction;
			createCommand = getDbConnection.CreateCommand;
			this.logger = logger;
			ConfigureNpgsql.Configure();
		}

		/// <summary>
		/// The constructor the service provider takes (AddDbContext in ServiceConfigurationExtention):
		/// no host registers an IGetDbConnection, so the context serves its own connection,
		/// transaction and commands, as MillenniumNetContext does.
		/// </summary>
		public MillenniumMasterContext(DbContextOptions<MillenniumMasterContext> options, ILoggerAdapter<MillenniumMasterContext> logger) : base(options)
		{
			// All three lambdas read Database when they are called, not when the context is
			// constructed.
			realGetDbConnection = () => Database.GetDbConnection();
			contextTransaction = () => Database.CurrentTransaction;
			// Each call wraps a fresh provider command from the context's connection; the caller
			// owns it and must dispose it.
			createCommand = () => new UltraDbCommand(Database.GetDbConnection().CreateCommand());
			this.logger = logger;
			ConfigureNpgsql.Configure();
		}

		/// <summary>
		/// Closes the context's own connection unless it is already closed; any exception while
		/// closing is swallowed, so Close never throws.
		/// </summary>
		public void Close()
		{
			try
			{
				var cnn = this.Database.GetDbConnection();
				if (cnn.State != ConnectionState.Closed) cnn.Close();
			}
			catch { }
		}

		public IDbConnection GetDbConnection()
		{
			return realGetDbConnection();
		}

		/// <summary>
		/// Works on the Database connection and does nothing when it is already Open or Connecting,
		/// so repeated calls don't reopen it.
		/// </summary>
		public void Open()
		{
			var cnn = GetDatabase().GetDbConnection();
			if (cnn.State != ConnectionState.Open
				&& cnn.State != ConnectionState.Connecting)
			{
				try
				{
					// Failures to open or to set the language are passed on to the caller.
					cnn.Open();

					// Only on a non-PostgreSQL provider, the session language is set to us_english
					// right after opening, so date parsing and server messages don't depend on the
					// login's default language; PostgreSQL has no SET LANGUAGE statement.
					if (!this.IsPostgreSql())
						GetDatabase().ExecuteSqlRaw("SET LANGUAGE us_english;");
				}
				catch { throw; }
			}
		}

		/// <summary>
		/// Async twin of Open, with the same state check and the same SQL Server language step.
		/// </summary>
		public async Task OpenAsync()
		{
			var cnn = GetDatabase().GetDbConnection();
			if (cnn.State != ConnectionState.Open
				&& cnn.State != ConnectionState.Connecting)
			{
				try
				{
					await cnn.OpenAsync();

					if (!this.IsPostgreSql())
						await GetDatabase().ExecuteSqlRawAsync("SET LANGUAGE us_english;").ConfigureAwait(false);
				}
				catch { throw; }
			}
		}

		/// <summary>
		/// The options given to the constructor must already configure a provider; otherwise this
		/// throws when EF Core first builds the context's services.
		/// </summary>
		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		{
			if (disposed) return;
			if(!optionsBuilder.IsConfigured)
				throw new Exception("MillenniumMasterContext class not configured");
		}

		/// <summary>
		/// The flag is set before the base disposal runs.
		/// </summary>
		public override ValueTask DisposeAsync()
		{
			disposed = true;
			return base.DisposeAsync();
		}

		public override void Dispose()
		{
			disposed = true;
			base.Dispose();
		}

		/// <summary>
		/// Started on EF's Database, so with the second constructor CurrentTransaction then reports
		/// this transaction.
		/// </summary>
		public IDbContextTransaction BeginTransaction()
		{
			return GetDatabase().BeginTransaction();
		}

		public Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			return GetDatabase().BeginTransactionAsync(cancellationToken);
		}

		/// <summary>
		/// Detects the provider from the type of a newly created command: only an NpgsqlCommand
		/// gives true, so every other provider counts as not PostgreSQL.
		/// </summary>
		public bool IsPostgreSql()
		{
			return CreateCommand().Command is NpgsqlCommand;
		}

		public DatabaseFacade GetDatabase()
		{
			return this.Database;
		}

		public IUltraDbCommand CreateCommand()
		{
			return createCommand();
		}

		/// <summary>
		/// For the callers that write LoadStoredProc(...) without "this.".
		/// </summary>
		private IUltraDbCommand LoadStoredProc(string storedProcName)
		{
			// Hands this context, cast to IGetDbConnection, to the extension that builds the
			// stored-procedure command.
			return EFExtensions.LoadStoredProc((IGetDbConnection)this, storedProcName);
		}

		public IDbContextTransaction CurrentTransaction => contextTransaction();

		/// <summary>
		/// Runs Communicators_GetList with the Enabled flag and maps each row to a Communicator.
		/// </summary>
		public IList<Communicator> Communicators_GetList(bool Enabled = true)
		{
			IList<Communicator> result = null;
			// Declared outside the delegate so the catch can pass it to ParseException and the
			// finally can dispose it, even when the failure happens inside ExecuteCode.
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(
				this,
				() =>
				{
					// ??= builds the command only once, so if the helper runs the delegate again,
					// the command with its bound parameters is reused rather than created anew.
					command ??= LoadStoredProc("Communicators_GetList")
							   .WithSqlParam("Enabled", DbType.Boolean, Enabled)
					;

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<Communicator>();
					});
					// With a null result, only the header line and a newline are logged.
					this.logger.LogDebug($"Communicators_GetList @Enabled={Enabled}" + Environment.NewLine + result?.ToJson());

					// A null result, for example when the callback never ran, becomes an empty
					// list, so callers never receive null.
					return result ?? new List<Communicator>();
				});
			}
			catch (Exception ex)
			{
				// The helper builds the exception that is thrown here from the original one, with
				// the command for context.
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Same flow as Communicators_GetList; ct reaches the helper, the execution and the reader.
		/// </summary>
		public async Task<IList<Communicator>> Communicators_GetListAsync(bool Enabled = true, CancellationToken ct = default(CancellationToken))
		{
			IList<Communicator> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(
					this,
					async () =>
					{
						command ??= LoadStoredProc("Communicators_GetList")
								   .WithSqlParam("Enabled", DbType.Boolean, Enabled)
						;

						await command.ExecuteStoredProcAsync(
							async (h) =>
							{
								result = await h.ReadToListAsync<Communicator>(ct: ct).ConfigureAwait(false);
							},
							ct: ct
						).ConfigureAwait(false);
						this.logger.LogDebug($"Communicators_GetList @Enabled={Enabled}" + Environment.NewLine + result?.ToJson());

						return result ?? new List<Communicator>();
					},
					ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// Disposed asynchronously, and only when the command was built before the failure
				// or return.
				if (command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Same flow as Communicators_GetList, binding the optional ID as Int32; a null ID is
		/// passed on to the procedure, which decides what it selects.
		/// </summary>
		public IList<Company> Companies_GetList(int? ID = null)
		{
			IList<Company> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(
				this,
				() =>
				{
					command ??= LoadStoredProc("Companies_GetList")
							   .WithSqlParam("ID", DbType.Int32, ID)
					;

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<Company>();
					});
					this.logger.LogDebug($"Companies_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

					return result ?? new List<Company>();
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Async form of Companies_GetList, with ct passed to every awaited step.
		/// </summary>
		public async Task<IList<Company>> Companies_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken))
		{
			IList<Company> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(
					this,
					async () =>
					{
						command ??= LoadStoredProc("Companies_GetList")
								   .WithSqlParam("ID", DbType.Int32, ID)
						;

						await command.ExecuteStoredProcAsync(
							async (h) =>
							{
								result = await h.ReadToListAsync<Company>(ct: ct).ConfigureAwait(false);
							},
							ct: ct
						).ConfigureAwait(false);
						this.logger.LogDebug($"Companies_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

						return result ?? new List<Company>();
					},
					ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				if (command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Non-query: nothing is read back, so the method returns nothing and logs only its
		/// arguments.
		/// </summary>
		public void Companies_Update(int ID, string? Name = null, string? Data = null, string? AllowedPorts = null)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(
				this,
				() =>
				{
					// Parameters are added in the order ID, Name, AllowedPorts, Data, which
					// differs from the order of the method's arguments; Name gets size 150, and
					// the two long text fields get int.MaxValue.
					command ??= LoadStoredProc("Companies_Update")
							   .WithSqlParam("ID", DbType.Int32, ID)
							   .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150)
							   .WithSqlParam("AllowedPorts", DbType.String, AllowedPorts, p => p.Size = int.MaxValue)
							   .WithSqlParam("Data", DbType.String, Data, p => p.Size = int.MaxValue)
					;

					command.ExecuteNonQuery();
					// Logs every argument in full, Data included.
					this.logger.LogDebug($"Companies_Update @ID={ID} @Name={Name} @Data={Data} @AllowedPorts={AllowedPorts}");
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Async form of Companies_Update; ct goes to both the helper and ExecuteNonQueryAsync.
		/// </summary>
		public async Task Companies_UpdateAsync(int ID, string? Name = null, string? Data = null, string? AllowedPorts = null, CancellationToken ct = default(CancellationToken))
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(
					this,
					async () =>
					{
						command ??= LoadStoredProc("Companies_Update")
								   .WithSqlParam("ID", DbType.Int32, ID)
								   .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150)
							   .WithSqlParam("AllowedPorts", DbType.String, AllowedPorts, p => p.Size = int.MaxValue)
							   .WithSqlParam("Data", DbType.String, Data, p => p.Size = int.MaxValue)
						;

						await command.ExecuteNonQueryAsync(cancellationToken: ct).ConfigureAwait(false);
						this.logger.LogDebug($"Companies_Update @ID={ID} @Name={Name} @Data={Data} @AllowedPorts={AllowedPorts}");

					},
					ct: ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				if (command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Same flow as Companies_GetList, mapping rows of TableauReports_GetList to TableauReport
		/// objects.
		/// </summary>
		public IList<TableauReport> TableauReports_GetList(int? ID = null)
		{
			IList<TableauReport> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(
				this,
				() =>
				{
					command ??= LoadStoredProc("TableauReports_GetList")
							   .WithSqlParam("ID", DbType.Int32, ID)
					;

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<TableauReport>();
					});
					this.logger.LogDebug($"TableauReports_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

					return result ?? new List<TableauReport>();
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Async form of TableauReports_GetList, with ct flowing to the helper, the execution and
		/// the reader.
		/// </summary>
		public async Task<IList<TableauReport>> TableauReports_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken))
		{
			IList<TableauReport> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(
					this,
					async () =>
					{
						command ??= LoadStoredProc("TableauReports_GetList")
								   .WithSqlParam("ID", DbType.Int32, ID)
						;

						await command.ExecuteStoredProcAsync(
							async (h) =>
							{
								result = await h.ReadToListAsync<TableauReport>(ct: ct).ConfigureAwait(false);
							},
							ct: ct
						).ConfigureAwait(false);
						this.logger.LogDebug($"TableauReports_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

						return result ?? new List<TableauReport>();
					},
					ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// Disposes the command asynchronously on every exit path, success or failure, once
				// it has been built.
				if (command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
}
