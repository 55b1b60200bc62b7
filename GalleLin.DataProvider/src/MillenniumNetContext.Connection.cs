using System.Data;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Construction and the ICustomerDatabase / ICommonDb / IGetDbConnection members, in the pattern
    /// of MillenniumLogContext and MillenniumMasterContext. This context is itself the source of its
    /// connection: commands are made on the context's own connection and join its transaction.
    /// </summary>
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Kept between calls so ChangeDatabase can reuse the password that ChangeConnection last
        /// recorded.
        /// </summary>
        private string password = string.Empty;

        /// <summary>
        /// Both Dispose overloads set this before base disposal, so OnConfiguring can skip its
        /// check on a disposed context.
        /// </summary>
        private bool disposed = false;

        public MillenniumNetContext(DbContextOptions<MillenniumNetContext> options, ILoggerAdapter<MillenniumNetContext> logger) : base(options)
        {
            this.logger = logger;
            // Runs on every construction of the context, before any connection is opened.
            ConfigureNpgsql.Configure();
        }

        public void ChangeDatabase(string databaseName)
        {
            // ChangeDb gets both a getter and a setter for the kept password, so it can reuse the
            // last one and also store a new one.
            this.ChangeDb(databaseName, () => password, p => password = p);
        }

        public void ChangeConnection(string ConnectionString)
        {
            // Only a setter is passed, so this call records a password for later ChangeDatabase
            // calls but never reads the kept one.
            this.ChangeDb(ConnectionString, p => password = p);
        }

        /// <summary>
        /// Closing is best effort: any failure is swallowed.
        /// </summary>
        public void Close()
        {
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
            return Database.GetDbConnection();
        }

        public void Open()
        {
            var conn = this.GetDatabase().GetDbConnection();
            // A connection that is already Connecting is left alone, so an open in progress is not
            // started a second time.
            if (conn.State != ConnectionState.Open &&
                conn.State != ConnectionState.Connecting)
            {
                try
                {
                    conn.Open();
                    // SET LANGUAGE is SQL Server syntax, so it is sent only when the provider is
                    // not Npgsql. It fixes the session language, which governs date parsing and
                    // message text, on every fresh open.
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

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (this.disposed) return;
            // Options must be supplied through the constructor; a context built without them
            // throws here.
            if (!optionsBuilder.IsConfigured)
                throw new Exception($"{nameof(MillenniumNetContext)} class not configured");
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
            // The provider is decided by the concrete command type the connection creates, so this
            // check opens nothing and runs no SQL.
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

        /// <summary>
        /// For the callers that write LoadStoredProc(...) without "this.".
        /// </summary>
        private IUltraDbCommand LoadStoredProc(string storedProcName)
        {
            return EFExtensions.LoadStoredProc((IGetDbConnection)this, storedProcName);
        }

        /// <summary>
        /// A command on the context's own connection, as MillenniumLogContext.GetCommand makes.
        /// </summary>
        public IUltraDbCommand CreateCommand()
        {
            return new UltraDbCommand(GetDatabase().GetDbConnection().CreateCommand());
        }

        public IDbContextTransaction? CurrentTransaction => GetDatabase().CurrentTransaction;
    }
}
