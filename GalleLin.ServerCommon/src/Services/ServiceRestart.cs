/*
 * Stops, starts or restarts named system services. It maps each service enum value to a service
 * name and runs net.exe or cmd.exe on Windows, or systemctl elsewhere, logging each command's
 * output. All listed services except the scheduler run in parallel, and the scheduler's command
 * runs only after all of them have finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common.Interfaces;

namespace GalleLin.ServerCommon.Services;

public class ServiceRestart : IServiceRestart
{
    private readonly ILoggerAdapter<ServiceRestart> logger;

    /// <summary>
    /// The logger receives each command line together with its standard output and error output.
    /// </summary>
    public ServiceRestart(ILoggerAdapter<ServiceRestart> logger)
    {
        this.logger = logger;
    }

    public Task StartServices(IEnumerable<Common.Services> Services)
    {
        return MakeServiceAction(IServiceRestart.ActionType.Start, Services);
    }
    public Task StopServices(IEnumerable<Common.Services> Services)
    {
        return MakeServiceAction(IServiceRestart.ActionType.Stop, Services);
    }
    public Task RestartServices(IEnumerable<Common.Services> Services)
    {
        return MakeServiceAction(IServiceRestart.ActionType.Restart, Services);
    }   

    /// <summary>
    /// Enum values without a case are skipped. The scheduler is never added to the parallel batch;
    /// only a flag is set, so it is handled once at the end even if listed twice.
    /// </summary>
    private async Task MakeServiceAction(IServiceRestart.ActionType action, IEnumerable<Common.Services> Services)
    {
        var tasks = new List<Task>();
        bool schedulerServiceAction = false;
        foreach (var service in Services)
        {
            string serviceName;
            switch (service)
            {
                case Common.Services.RalnerixScheduler:
                    serviceName = "ultrascheduler";
                    schedulerServiceAction = true;
                    continue; //scheduler restarts last 
                case Common.Services.RALNERIXControllerManager:
                    serviceName = "ultracontrollermanager";
                    break;
                case Common.Services.RALNERIXRoutingManager:
                    serviceName = "ultraroutingmanager";
                    break;
                case Common.Services.W3SVC:
                    // The same W3SVC value maps to w3svc on Windows and to ultraweb on every other
                    // platform.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        serviceName = "w3svc"; //restart world wide web service
                    }
                    else
                       serviceName = "ultraweb";
                    break;
                case Common.Services.RALNERIXExTaskManager:
                    serviceName = "ultraextaskmanager";
                    break;
                default:
                    continue;
            }
             tasks.Add(ExecuteCommand(action, serviceName, service));
        }
        if (tasks.Count > 0)
        {
            // If any command task faults, WhenAll rethrows and the deferred scheduler command is
            // not run.
            await Task.WhenAll(tasks);
        }
        if (schedulerServiceAction)
        {
            await ExecuteCommand(action, "ultrascheduler", Common.Services.RalnerixScheduler);
        }
    }
    /// <summary>
    /// An action other than Stop, Start or Restart returns a completed task without running
    /// anything.
    /// </summary>
    public Task ExecuteCommand(IServiceRestart.ActionType action, string serviceName, Common.Services service)
    {
        string cmd = "";
        switch (action)
        {
            case IServiceRestart.ActionType.Stop: cmd = "stop"; break;
            case IServiceRestart.ActionType.Start: cmd = "start"; break;
            case IServiceRestart.ActionType.Restart: cmd = "restart"; break;
            default:
                return Task.CompletedTask;
        }

        // A non-empty name must contain only letters, digits and the characters - _ . @. For
        // example, "ultra web" is rejected with an error log and nothing is run, while an empty
        // name passes this check.
        if (!string.IsNullOrEmpty(serviceName) && !serviceName.All(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_' || ch == '.' || ch == '@'))
        {
            logger.LogError("Service name contains characters that are not allowed.");
            return Task.CompletedTask;
        }

        ProcessStartInfo startInfo = new ProcessStartInfo()
        {
            CreateNoWindow = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            if (action == IServiceRestart.ActionType.Restart) 
            {
                // Restarting the scheduler on Windows ends the current process with exit code 1
                // instead of running any command.
                if (service == Common.Services.RalnerixScheduler) //scheduler restarts himself a special way
                {
                    Environment.Exit(1);
                    return Task.CompletedTask;
                }
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "cmd.exe");
                // With cmd's & operator, net start runs after net stop whatever the result of the
                // stop.
                startInfo.Arguments = $"/c net stop \"{serviceName}\" &  net start \"{serviceName}\"";
            }
            else
            {
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "net.exe");
                startInfo.Arguments = $"{cmd} {serviceName}";
            }
        }
        else
        {
            startInfo.FileName = "/bin/systemctl";
            // On other platforms the command is, for example, "/bin/systemctl restart
            // ultrascheduler".
            startInfo.Arguments = cmd + " " + serviceName;
        }
        // The process runs on a thread-pool thread, and the returned task completes only after the
        // process exits and its output is logged.
        return  Task.Run(() =>
        {
            string Error, strOutput;
            using (Process proc = new Process())
            {
                proc.StartInfo = startInfo;
                proc.Start();
                strOutput = proc.StandardOutput.ReadToEnd();
                Error = proc.StandardError.ReadToEnd();
                proc.WaitForExit();
            }
            // The result is judged only by whether error output is empty, since the exit code is
            // never read. Standard output is logged as a warning in both cases, and any error
            // output is also logged as an error.
            if (string.IsNullOrEmpty(Error))
            {
                logger.LogWarning($"Service {serviceName} command: {startInfo.FileName} {startInfo.Arguments} completed. {Environment.NewLine}Std Output:{strOutput}");
            }
            else
            {
                logger.LogWarning($"Service {serviceName} command: {startInfo.FileName} {startInfo.Arguments} completed. {Environment.NewLine}Std Output:{strOutput}");
                logger.LogError($"Service {serviceName} command: {startInfo.FileName} {startInfo.Arguments} completed. {Environment.NewLine}Error Output:{Error}");
            }
        });
    }


}
