/*
 * Registers the three application DbContexts with the dependency-injection container, each under
 * its own interface and at a chosen lifetime. Each public method sends a fixed database name and
 * the caller's service name through one of three private or public registration helpers, which all
 * get their options from contextOptionsBuilder. That builder picks SQL Server or PostgreSQL from
 * configuration and fills a connection-string template with the database and service names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon;

namespace GalleLin.DataProvider
{
    public static class ServiceConfigurationExtention
    {
        #region private Methods

        /// <summary>
        /// AddDbContext registers TContext and its options with the given lifetime; the extra
        /// AddScoped line lets consumers ask for TService, which the container builds as a separate
        /// TContext instance, so asking for both TService and TContext in one scope gives two
        /// different contexts.
        /// </summary>
        static void AddScopedDatabaseContext<TService, TContext>(this IServiceCollection services, IConfiguration configuration, string DatabaseName, string serviceName)
            where TService : class
            where TContext : DbContext, TService
        {
            services.AddDbContext<TContext>(contextOptionsBuilder(DatabaseName, configuration, serviceName),
                ServiceLifetime.Scoped, ServiceLifetime.Scoped);
            services.AddScoped<TService, TContext>();
        }

        static void AddSingletonDatabaseContext<TService, TContext>(this IServiceCollection services, IConfiguration configuration, string DatabaseName, string serviceName)
            where TService : class
            where TContext : DbContext, TService
        {
            services.AddDbContext<TContext>(contextOptionsBuilder(DatabaseName, configuration, serviceName),
                ServiceLifetime.Singleton, ServiceLifetime.Singleton);
            services.AddSingleton<TService, TContext>();
        }

        public static void AddTransientDatabaseContext<TService, TContext>(this IServiceCollection services, IConfiguration configuration, string DatabaseName, string serviceName)
            where TService : class
            where TContext : DbContext, TService
        {
            services.AddDbContext<TContext>(contextOptionsBuilder(DatabaseName, configuration, serviceName),
                ServiceLifetime.Transient, ServiceLifetime.Transient);
            services.AddTransient<TService, TContext>();
        }

        /// <summary>
        /// The server type is read once, when this method is called; the connection-string template
        /// is read and formatted each time the returned delegate configures options. In the
        /// template, {0} receives the database name and {1} the service name, so
        /// "Database={0};Application Name={1}" with "MillenniumMaster" and "Api" gives
        /// "Database=MillenniumMaster;Application Name=Api".
        /// </summary>
        private static System.Action<DbContextOptionsBuilder> contextOptionsBuilder(string databaseName, IConfiguration configuration, string serviceName)
        {

            // Only MsSqlServer selects SQL Server; any other value that Converter.ToEnum returns
            // selects PostgreSQL.
            if (Converter.ToEnum<SqlServerType>(configuration["Ultra:ServerType"]) == SqlServerType.MsSqlServer)
            {
                return options => options.UseSqlServer(
                    string.Format(configuration.GetConnectionString("MsSqlConnection"), databaseName, serviceName)
                        );
            }
            else
            {
                // PostgreSQL contexts get Npgsql's built-in retry of transient failures, on top of
                // the single retry done by ExecuteCode and ExecuteCodeAsync.
                return options => options.UseNpgsql(string.Format(configuration.GetConnectionString("PostgreConnection"), databaseName, serviceName),
                     opt => { opt.EnableRetryOnFailure(); });
            }

        }
        #endregion

        #region public Methods

        /// <summary>
        /// This method initializes the following components with Scoped lifetime
        /// 1. MillenniumMasterContext
        /// 2. MillenniumLogContext
        /// 3. MillenniumNetContext
        /// </summary>
        public static void AddScopedDbContext(this IServiceCollection services, IConfiguration configuration, string serviceName)
        {
            // The "MillenniumNet - Prototype" name reaches the connection string when the template
            // uses {0}; ExecuteCode and ExecuteCodeAsync check the connection string for that name
            // and fail instead of retrying.
            services.AddScopedDatabaseContext<IMillenniumMaster, MillenniumMasterContext>(configuration, "MillenniumMaster", serviceName);
            services.AddScopedDatabaseContext<IMillenniumLog, MillenniumLogContext>(configuration, "MillenniumLog - Prototype", serviceName);
            services.AddScopedDatabaseContext<IMillenniumNet, MillenniumNetContext>(configuration, "MillenniumNet - Prototype", serviceName);
        }

        /// <summary>
        /// This method initializes the following components with Singleton lifetime
        /// 1. MillenniumMasterContext
        /// 2. MillenniumLogContext
        /// 3. MillenniumNetContext
        /// </summary>
        public static void AddSingletonDbContext(this IServiceCollection services, IConfiguration configuration, string serviceName)
        {
            // With both lifetimes set to Singleton, one instance of each context is shared by
            // every consumer for the life of the container.
            services.AddSingletonDatabaseContext<IMillenniumMaster, MillenniumMasterContext>(configuration, "MillenniumMaster", serviceName);
            services.AddSingletonDatabaseContext<IMillenniumLog, MillenniumLogContext>(configuration, "MillenniumLog - Prototype", serviceName);
            services.AddSingletonDatabaseContext<IMillenniumNet, MillenniumNetContext>(configuration, "MillenniumNet - Prototype", serviceName);
        }

        /// <summary>
        /// This method initializes the following components with Transient lifetime
        /// 1. MillenniumMasterContext
        /// 2. MillenniumLogContext
        /// 3. MillenniumNetContext
        /// </summary>
        public static void AddTransientDbContext(this IServiceCollection services, IConfiguration configuration, string serviceName)
        {
            services.AddTransientDatabaseContext<IMillenniumMaster, MillenniumMasterContext>(configuration, "MillenniumMaster", serviceName);
            services.AddTransientDatabaseContext<IMillenniumLog, MillenniumLogContext>(configuration, "MillenniumLog - Prototype", serviceName);
            services.AddTransientDatabaseContext<IMillenniumNet, MillenniumNetContext>(configuration, "MillenniumNet - Prototype", serviceName);
        }

        /// <summary>
        /// This method initializes the following components
        /// IMillenniumMaster with Scoped lifetime
        /// IMillenniumLog with Transient lifetime
        /// IMillenniumNet with Transient lifetime
        /// </summary>
        public static void AddScopedMasterTransientDbContext(this IServiceCollection services, IConfiguration configuration, string serviceName)
        {
            // Mixes lifetimes: the master context lives for the scope, while each request for the
            // log or Net context gets a fresh instance.
            services.AddScopedDatabaseContext<IMillenniumMaster, MillenniumMasterContext>(configuration, "MillenniumMaster", serviceName);
            services.AddTransientDatabaseContext<IMillenniumLog, MillenniumLogContext>(configuration, "MillenniumLog - Prototype", serviceName);
            services.AddTransientDatabaseContext<IMillenniumNet, MillenniumNetContext>(configuration, "MillenniumNet - Prototype", serviceName);
        }

        #endregion
    }

    /// <summary>
    /// Holds a single integer ID; helperLong below does the same with a long.
    /// </summary>
    class helperInt
    {
        public int ID { get; set; }
    }

    class helperLong
    {
        public long ID { get; set; }
    }
}
