/*
 * Builds a service provider from in-memory settings the way the hosts do, then checks which EF
 * Core provider, connection string and retry setting each registered context gets. ProviderFor
 * sets both connection string templates and registers the contexts under the name "Scheduler".
 * OptionsFor resolves one context's options from it. The tests tell PostgreSQL and SQL Server
 * apart by the Ultra:ServerType setting.
 */
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.SqlServer.Infrastructure.Internal;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure.Internal;
using Xunit;

namespace GalleLin.Tests.DataProvider
{
    /// <summary>
    /// The provider and connection string the hosts' contexts get from their settings.
    /// </summary>
    public class ServiceConfigurationTests
    {
        private static ServiceProvider ProviderFor(Dictionary<string, string> settings)
        {
            // Both templates are written on every call, replacing any caller value under these
            // keys. By the assertions below, {0} becomes the context's database and {1} the name
            // given at registration.
            settings["ConnectionStrings:PostgreConnection"] = "Host=db;Database={0};Application Name={1}";
            settings["ConnectionStrings:MsSqlConnection"] = "Server=db;Database={0};Application Name={1}";
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

            var services = new ServiceCollection();
            // The logging the hosts register.
            services.AddLogging().AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            // "Scheduler" is the name that ends up as Application Name in every connection string
            // checked here.
            services.AddTransientDbContext(configuration, "Scheduler");
            return services.BuildServiceProvider();
        }

        private static DbContextOptions<TContext> OptionsFor<TContext>(Dictionary<string, string> settings) where TContext : DbContext
        {
            // The provider is disposed when this method returns, so the tests only inspect the
            // options object and never open a context from it.
            using var provider = ProviderFor(settings);
            return provider.GetRequiredService<DbContextOptions<TContext>>();
        }

        [Fact]
        public void PostgreSql_IsChosenByServerType_WithTheDatabaseAndServiceInTheConnectionString_AndRetryOn()
        {
            var options = OptionsFor<MillenniumNetContext>(new Dictionary<string, string> { ["Ultra:ServerType"] = "PostgreSql" });

            // Single fails if more than one relational provider was registered, and IsType then
            // pins which one was chosen.
            var extension = Assert.IsType<NpgsqlOptionsExtension>(options.Extensions.OfType<RelationalOptionsExtension>().Single());
            Assert.Equal("Host=db;Database=MillenniumNet - Prototype;Application Name=Scheduler", extension.ConnectionString);
            // A non-null execution strategy factory is how retry-on-failure shows up in the
            // options.
            Assert.NotNull(extension.ExecutionStrategyFactory);
        }

        [Fact]
        public void SqlServer_IsChosenWhenServerTypeIsMissing_WithoutRetry()
        {
            // Empty settings leave Ultra:ServerType unset, which is the case under test.
            var options = OptionsFor<MillenniumMasterContext>(new Dictionary<string, string>());

            var extension = Assert.IsType<SqlServerOptionsExtension>(options.Extensions.OfType<RelationalOptionsExtension>().Single());
            Assert.Equal("Server=db;Database=MillenniumMaster;Application Name=Scheduler", extension.ConnectionString);
            Assert.Null(extension.ExecutionStrategyFactory);
        }

        [Fact]
        public void LogAndMasterContexts_AreBuiltByTheServiceProvider_OnTheirOwnConnection()
        {
            using var provider = ProviderFor(new Dictionary<string, string>());

            var log = provider.GetRequiredService<IMillenniumLog>();
            var master = provider.GetRequiredService<IMillenniumMaster>();

            // Each context keeps its own database name: the log gets the " - Prototype" suffix,
            // like the net context above, while the master has none.
            Assert.Equal("Server=db;Database=MillenniumLog - Prototype;Application Name=Scheduler", log.GetDbConnection().ConnectionString);
            Assert.Equal("Server=db;Database=MillenniumMaster;Application Name=Scheduler", master.GetDbConnection().ConnectionString);
        }
    }
}
