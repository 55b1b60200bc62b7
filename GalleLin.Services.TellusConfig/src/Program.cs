/*
 * Runs the TellusConfig service as a host that works under either the Windows service manager or
 * systemd, logging through Serilog, and turns the host's outcome into the process exit code.
 */
using Microsoft.Extensions.Hosting;
using Serilog;

namespace GalleLin.Services.TellusConfig
{
    /// <summary>
    /// The "UltraTellusConfiguration" service (GalleLin.Common.Services.TellusConfiguration).
    /// </summary>
    public class Program
    {
        public static IHost BuildHost(string[] args)
        {
            return new HostBuilder()
                .UseWindowsService()
                .UseSystemd()
                .ConfigureServices(services => services.AddTellusConfigurator())
                .UseSerilog()
                .Build();
        }

        public static int Main(string[] args)
        {
            // This is set before the host is built because UseSerilog() with no logger argument
            // sends the host's logging to this static Log.Logger.
            Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
            try
            {
                BuildHost(args).Run();
                return 0;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Host terminated unexpectedly");
                // Exit code 1 lets the service manager see that the host failed.
                return 1;
            }
            finally
            {
                // This runs on both paths so buffered log events are written before the process
                // exits.
                Log.CloseAndFlush();
            }
        }
    }
}
