/*
 * Serves controller-manager requests by handing them to the shared CommunicatorsHolder.Instance.
 * SendCommandMessage takes communicator start, stop and restart commands out of a batch and runs
 * them directly, then queues whatever remains on the holder's CommandQueue. Company additions and
 * deletions map to the holder's InitCustomer and StopCustomer. Version queries return this
 * service's own version, plus, per company, one version per distinct communicator product. The
 * methods that read holder state lock on the holder instance first.
 */
using System.Reflection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using PublicConst = GalleLin.Common.PublicConst;

namespace GalleLin.Services.ControllerManager;


public class ControllerManager : IControllerManagerServer
{
    private ILoggerAdapter<ControllerManager> logger;

    /// <summary>
    /// The injected holder is initialized once, here at construction, and the boolean that Init
    /// returns is ignored.
    /// </summary>
    public ControllerManager(ILoggerAdapter<ControllerManager> logger, ICommunicatorsHolderImpl communicatorsHolder)
    {
        this.logger = logger;
        communicatorsHolder.Init();
    }

    /// <summary>
    /// Start and Stop finish at once without doing any work.
    /// </summary>
    public Task Start()
    {
        return Task.CompletedTask;
    }

    public Task Stop()
    {
        return Task.CompletedTask;
    }

    public Task SendCommandMessage(CommandMessage[] commands)
    {
        bool task = false;
        List<CommandMessage> listCommands = new List<CommandMessage>(commands);
        // Walks backwards so RemoveAt(i) only shifts entries that have already been visited.
        for (int i = listCommands.Count - 1; i >= 0; i--)
        {
            if (listCommands[i].CommandID == HardwareCommands.CommunicatorsRestart || listCommands[i].CommandID == HardwareCommands.CommunicatorsStop
                || listCommands[i].CommandID == HardwareCommands.CommunicatorsStart)
            {
                task = true;
                HardwareType[] listHardwareTypes = null;
                // The command must carry an IEnumerable<HardwareType> under ListHardwareTypes; the
                // cast throws if it holds another type, and ToArray throws if it holds null.
                listHardwareTypes = ((IEnumerable<HardwareType>)(listCommands[i].AdditionalParameters[CommandMessage.AdditionalParametersEnum.ListHardwareTypes])).ToArray();
                // The task returned by each helper is not awaited, so the loop moves on as soon as
                // the call returns.
                if (listCommands[i].CommandID == HardwareCommands.CommunicatorsRestart)
                    CustomerReInit(listCommands[i].CompanyID, listHardwareTypes, listCommands[i]);
                else if (listCommands[i].CommandID == HardwareCommands.CommunicatorsStop)
                    CustomerCommunicatorStop(listCommands[i].CompanyID, listHardwareTypes, listCommands[i]);
                else if (listCommands[i].CommandID == HardwareCommands.CommunicatorsStart)
                    CustomerCommunicatorStart(listCommands[i].CompanyID, listHardwareTypes, listCommands[i]);
                listCommands.RemoveAt(i);
            }
        }
        // For example, a batch [Start, X] handles Start and queues only X, while [Stop] alone
        // queues nothing. A batch with no such command is queued as the original array.
        if (task)
        {
            if (listCommands.Count == 0)
                return Task.CompletedTask;
            commands = listCommands.ToArray();
        }
        CommunicatorsHolder.Instance.CommandQueue.Enqueue(commands);
        return Task.CompletedTask;
    }

    public Task CompanyAdded(int CompanyID)
    {
        // Passes no hardware type list and no command to the holder, with the final flag set to
        // true.
        return CommunicatorsHolder.Instance.InitCustomer(CompanyID, null, null, true);
    }

    public Task CompanyDeleted(int CompanyID)
    {
        // Only exceptions thrown synchronously by StopCustomer are caught and logged. A fault
        // inside the returned task still reaches the caller.
        try
        {
            return CommunicatorsHolder.Instance.StopCustomer(CompanyID, null, null, true);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Controller Manager CompanyDeleted command failed");
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// The list starts with this service's entry, then adds each of the company's communicators
    /// unless its ProductName is already there. Two communicators reporting the same product
    /// therefore yield one entry.
    /// </summary>
    public Task<IList<ComponentVersion>> GetVersions(int CompanyID)
    {
        IList<ComponentVersion> list = new List<ComponentVersion>();
        list.Add(new ComponentVersion(ComponentCategories.ControllerManager)
        {
            Category = ComponentCategories.ControllerManager,
            ProductName = PublicConst.Services[Common.Services.RALNERIXControllerManager].DisplayName,
            ProductVersion = Assembly.GetAssembly(GetType()).GetName().Version
        });
        lock (CommunicatorsHolder.Instance)
        {
            foreach (var v in CommunicatorsHolder.Instance.Communicators.Where(x => x.CompanyID == CompanyID))
            {
                // Result blocks on each communicator in turn while the holder lock is held.
                ComponentVersion v1 = v.Interface.GetVersion().Result;
                if (!list.Any(x => x.ProductName == v1.ProductName))
                    list.Add(v1);
            }
        }
        return Task.FromResult(list);
    }

    /// <summary>
    /// Returns only this service's own entry, without any communicators.
    /// </summary>
    public Task<ComponentVersion> GetVersion()
    {
        return Task.FromResult(new ComponentVersion(ComponentCategories.ControllerManager)
        {
            ProductName = PublicConst.Services[Common.Services.RALNERIXControllerManager].DisplayName,
            ProductVersion = Assembly.GetExecutingAssembly().GetName().Version
        });
    }

    /// <summary>
    /// Initialized is checked under the lock, but the holder call runs after the lock is released,
    /// so a restart before initialization is silently dropped.
    /// </summary>
    private Task CustomerReInit(int CompanyID, HardwareType[] communicators, CommandMessage command)
    {
        lock (CommunicatorsHolder.Instance)
        {
            if (!CommunicatorsHolder.Instance.Initialized)
                return Task.CompletedTask;
        }
        return CommunicatorsHolder.Instance.CustomerReInit(CompanyID, communicators, command);
    }

    private Task CustomerCommunicatorStart(int CompanyID, HardwareType[] communicators, CommandMessage command)
    {
        lock (CommunicatorsHolder.Instance)
        {
            // Start does nothing unless the holder is Initialized.
            if (!CommunicatorsHolder.Instance.Initialized)
                return Task.CompletedTask;
        }
        return CommunicatorsHolder.Instance.InitCustomer(CompanyID, communicators, command, true);
    }

    /// <summary>
    /// Uses the same guard as start: a stop before initialization does nothing.
    /// </summary>
    private Task CustomerCommunicatorStop(int CompanyID, HardwareType[] communicators, CommandMessage command)
    {
        lock (CommunicatorsHolder.Instance)
        {
            if (!CommunicatorsHolder.Instance.Initialized)
                return Task.CompletedTask;
        }
        return CommunicatorsHolder.Instance.StopCustomer(CompanyID, communicators, command, true);
    }
}
