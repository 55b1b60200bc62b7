/*
 * Entity Framework context for the log database that also gives stored-procedure callers in the
 * other partial files its connection, transaction and raw commands. Where these come from is fixed
 * at construction. One constructor forwards them to an injected IGetDbConnection, and the other
 * takes them from the context's own Database facade. Opening a connection on a non-PostgreSQL
 * provider also sets the session language, and the provider is detected by checking whether a new
 * command wraps an NpgsqlCommand.
 */
using System.Data;
using System.Data.Common;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, IMillenniumLog
    {
        /// <summary>
        /// Set by whichever constructor ran, so the rest of the class never checks whether these
        /// come from an IGetDbConnection or from Database.
        /// </summary>
        private readonly Func<IDbConnection> realGetDbConnection;
        private readonly Func<IDbContextTransaction?> contextTransaction;
        private readonly Func<IUltraDbCommand> createCommand;
        private readonly ILoggerAdapter<MillenniumLogContext> logger;
        /// <summary>
        /// Holds the password that ChangeDb reads and stores across database or connection
        /// switches; it starts empty.
        /// </summary>
        private string password = string.Empty;

        public MillenniumLogContext(DbContextOptions<MillenniumLogContext> options, IGetDbConnection getDbConnection, ILoggerAdapter<MillenniumLogContext> logger) : base(options)
        {
            realGetDbConnection = getDbConnection.GetDbConnection;
            // Wrapped in a lambda so CurrentTransaction is read from getDbConnection on every
            // access instead of being captured once here.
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
        public MillenniumLogContext(DbContextOptions<MillenniumLogContext> options, ILoggerAdapter<MillenniumLogContext> logger) : base(options)
        {
            realGetDbConnection = () => Database.GetDbConnection();
            contextTransaction = () => Database.CurrentTransaction;
            // Each call wraps a new provider command from the context's connection in
            // UltraDbCommand.
            createCommand = () => new UltraDbCommand(Database.GetDbConnection().CreateCommand());
            this.logger = logger;
            ConfigureNpgsql.Configure();
        }
        public void ChangeDatabase(string databaseName)
        {
            // ChangeDatabase gives ChangeDb both a getter and a setter for the stored password,
            // while ChangeConnection gives only a setter.
            this.ChangeDb(databaseName, () => password, p => password = p);
        }

        public void ChangeConnection(string ConnectionString)
        {
            this.ChangeDb(ConnectionString, p => password = p);
        }

        public void Close()
        {
            // Any error while closing is swallowed, so Close does not throw even if the connection
            // is broken or the context is disposed.
            try
            {
                var conn = this.Database.GetDbConnection();
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            catch
            {
                // ignored
            }
        }

        public IDbConnection GetDbConnection()
        {
            return realGetDbConnection();
        }

        public void Open()
        {
            // Acts on the EF connection from Database even when the first constructor routed
            // GetDbConnection elsewhere. A connection that is already Open or Connecting is left
            // alone.
            var conn = this.GetDatabase().GetDbConnection();
            if (conn.State != ConnectionState.Open &&
                conn.State != ConnectionState.Connecting)
            {
                try
                {
                    conn.Open();
                    // Each fresh open on a non-PostgreSQL connection runs the T-SQL SET LANGUAGE
                    // us_english, which fixes the session's date format and message language.
                    if (!this.IsPostgreSql())
                    {
                        this.Database.ExecuteSqlRaw("SET LANGUAGE us_english;");
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        public async Task OpenAsync()
        {
            var conn = this.GetDatabase().GetDbConnection();
            if (conn.State != ConnectionState.Open && conn.State != ConnectionState.Connecting)
            {
                try
                {
                    await conn.OpenAsync();
                    if (!this.IsPostgreSql())
                    {
                        await this.Database.ExecuteSqlRawAsync("SET LANGUAGE us_english;").ConfigureAwait(false);
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        private bool disposed = false;

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Once Dispose or DisposeAsync has set the flag, the check is skipped; otherwise a
            // context built without provider options fails here.
            if (this.disposed) return;
            if (!optionsBuilder.IsConfigured)
                throw new Exception($"{nameof(MillenniumLogContext)} class not configured");
        }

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
        public IDbContextTransaction BeginTransaction()
        {
            return GetDatabase().BeginTransaction();
        }

        public Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default)
        {
            return GetDatabase().BeginTransactionAsync(cancellationToken);
        }

        public bool IsPostgreSql()
        {
            // Each call creates a new command through the factory and inspects the provider
            // command it wraps.
            return this.CreateCommand().Command is Npgsql.NpgsqlCommand;
        }

        public DatabaseFacade GetDatabase()
        {
            return Database;
        }

        public string GetDatabaseName()
        {
            IUltraDbCommand? command = null;
            try
            {
                // Uses current_database() on PostgreSQL and db_name() otherwise, then casts the
                // scalar to string.
                using (command = this.CreateCommand())
                {
                    if (this.IsPostgreSql())
                    {
                        command.CommandText = "SELECT current_database();";
                    }
                    else
                    {
                        command.CommandText = "select db_name()";
                    }

                    return (string)command.ExecuteScalar()!;
                }
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command!, ex, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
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
            return EFExtensions.LoadStoredProc((IGetDbConnection)this, storedProcName);
        }

        public IDbContextTransaction? CurrentTransaction => contextTransaction();
    }
}
