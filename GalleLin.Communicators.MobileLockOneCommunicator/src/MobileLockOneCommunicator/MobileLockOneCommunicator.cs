/*
 * Starts the communicator and then feeds it commands in arrival order. StartAsync loads optional
 * JSON settings from the assembly folder and builds the service provider. It then points the SQL
 * access at the given database, loads the device map and the API client manager, and publishes the
 * object through the static Instance. SendCommandMessageAsync queues each command, and a single
 * thread-pool worker drains the queue, routing each command by object type and command ID to
 * config, gateway, lock, time-period or card and group handlers. Several handlers are started
 * without being awaited, so the worker can move on while they still run.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommunicator.API;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using static GalleLin.Communicators.MobileLockOneCommunicator.Common.Utils;
using GalleLin.Communicators.MobileLockOneCommunicator.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MobileLockOneCommunicator
{
  public class MobileLockOneCommunicator : ICommunicator, GalleLin.ServerCommon.Interfaces.IVersion
  {
    private delegate void AsyncMethod();
    /// <summary>
    /// Pending commands in arrival order, with the queue object also serving as the lock for every
    /// access; the command being processed stays at the head until the worker returns for the next
    /// one.
    /// </summary>
    private Queue<CommandMessage> _CommandQueue = new Queue<CommandMessage>();
    private LockCommandProcessor _LockCommandProcessor;
    /// <summary>
    /// Cleared when start fails and on stop; SendCommandMessageAsync refuses work while it is null,
    /// and the event sender reads CustomerID and DeviceMap through it.
    /// </summary>
    public static MobileLockOneCommunicator Instance { get; private set; }
    public MobileLockOneEventSender EventSender { get; private set; }
    public DeviceMap DeviceMap { get; private set; }
    public int CustomerID { get; private set; }
    public MLOMillenniumNet SqlAccess { get; private set; }
    public CardholderService CardholderService { get; private set; }
    public APIClientManager ClientManager { get; private set; }
    public async Task StartAsync(int customerID, string databaseName, IServiceCollection serviceCollection, IModulesHolder communicatorHolder, CancellationToken cancellation = default(CancellationToken))
    {
      try
      {
        // The file is optional and reloads on change, so a missing file does not throw here and
        // the settings getters fall back to their defaults.
        MobileLockOneSettings.Default.Configuration = (IConfiguration)new ConfigurationBuilder().SetBasePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).AddJsonFile("MobileLockOneSettings.json", true, true).Build();
        serviceCollection.AddCommunicator();
        // Built after AddCommunicator has run on the collection, and MLOMillenniumNet is resolved
        // from this provider a few steps later.
        MobileLockOneSettings.Default.ServiceProvider = serviceCollection.BuildServiceProvider();
        MobileLockOneSettings.Default.DatabaseName = databaseName;
        CompanyLog.Instance.SetCompanyID(customerID);
        CommonLog.Instance.WriteInfo("MobileLockOne Communicator is starting...");

        // Published before the device map and client manager load, so event-sender calls made
        // during those awaits can already read it.
        Instance = this;
        CustomerID = customerID;
        EventSender = new MobileLockOneEventSender(communicatorHolder);
        SqlAccess = MobileLockOneSettings.Default.ServiceProvider.GetService<MLOMillenniumNet>();
        SqlAccess.ChangeDatabase(databaseName);
        this.CardholderService = new CardholderService();
        DeviceMap = new DeviceMap(SqlAccess);
        await DeviceMap.Init();
        ClientManager = new APIClientManager(SqlAccess);
        await ClientManager.Init();
        // Created only after ClientManager.Init has finished, so the processor gets a manager that
        // has completed its first init.
        _LockCommandProcessor = new LockCommandProcessor(ClientManager);
        CommonLog.Instance.WriteAlways($"MobileLockOne Communicator V{Assembly.GetExecutingAssembly().GetName().Version} started");
      }
      catch (Exception ex)
      {
        // The exception is logged, not rethrown, so the caller's task completes normally while
        // Instance stays null and later commands are turned away.
        CommonLog.Instance.WriteError("MobileLockOneCommunicator.Start(): unhandled exception", ex);
        Instance = (MobileLockOneCommunicator) null;
      }
    }

    public async Task StopAsync(CancellationToken cancellation = default(CancellationToken))
    {
      try
      {
        CommonLog.Instance.WriteInfo("MobileLockOne Communicator is stoping...");
        // Stopping only clears Instance; a worker already draining the queue keeps running on this
        // object until the queue is empty.
        Instance = (MobileLockOneCommunicator) null;
        CommonLog.Instance.WriteInfo("MobileLockOne Communicator stoped");
        await Task.Delay(1);
      }
      catch (Exception ex)
      {
        CommonLog.Instance.WriteError("MobileLockOneCommunicator.Stop(): unhandled exception", ex);
      }
    }
    #region ICommunicator (IVersion)

    public Task<GalleLin.Common.ComponentVersion> GetVersion()
    {
      return Task.FromResult(new GalleLin.Common.ComponentVersion(ComponentCategories.Communicators)
      {
        ProductName = Assembly.GetAssembly(GetType()).GetCustomAttribute<AssemblyTitleAttribute>().Title,
        ProductVersion = Assembly.GetAssembly(GetType()).GetName().Version
      });
    }
    /// <summary>
    /// Returns at once; the commands are handled later, one after another, on the worker thread.
    /// </summary>
    public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default(CancellationToken))
    {
      if (Instance == null)
      {
        CommonLog.Instance.WriteError("MobileLockOneCommunicator is not initialized", (Exception)null);
        return Task.CompletedTask;
      }
      foreach (CommandMessage cmd in commands)
      {
        try
        {
          CompanyLog.Instance.Log.Information(string.Format("Process command {0}", (object)cmd));
          lock (this._CommandQueue)
          {
            this._CommandQueue.Enqueue(cmd);
            // A worker starts only when the queue goes from empty to one item. For example, A
            // arrives and starts the worker; B arrives while A runs, the count is 2 and no second
            // worker starts; the worker then drops A, runs B, drops B, finds the queue empty and
            // exits.
            if (this._CommandQueue.Count == 1)
              ThreadPool.QueueUserWorkItem(new WaitCallback(this._ProcessCommands));
          }
        }
        catch (Exception ex)
        {
          CommonLog.Instance.WriteError(string.Format("MobileLockOne.SendCommandMessage() unhandled exception. Command: {0}", (object)((object)cmd).ToString()), ex);
        }
      }
      return Task.CompletedTask;
    }
    /// <summary>
    /// Peeks at the head under the lock, runs it outside the lock so callers can keep enqueueing,
    /// and only on the next pass removes it; leaving the item in place keeps Count above zero so no
    /// second worker is scheduled meanwhile.
    /// </summary>
    protected void _ProcessCommands(object state)
    {
      try
      {
        CommandMessage commandMessage = (CommandMessage) null;
        bool flag = false;
        while (true)
        {
          lock (this._CommandQueue)
          {
            // Set after the first command, so each later pass removes the command that was just
            // processed before looking at the next.
            if (flag)
              this._CommandQueue.Dequeue();
            if (this._CommandQueue.Count != 0)
              commandMessage = this._CommandQueue.First<CommandMessage>();
            else
              break;
          }
          try
          {
            // A failing command is logged and the loop goes on with the next one.
            this._ProcessCommand(commandMessage);
          }
          catch (Exception ex)
          {
            CommonLog.Instance.WriteError(string.Format("MobileLockOne._ProcessCommands() unhandled exception. Command {0}", (object) ((object) commandMessage).ToString()), ex);
          }
          flag = true;
        }
      }
      catch (Exception ex)
      {
        CommonLog.Instance.WriteError("MobileLockOne._ProcessCommands() unhandled exception.", ex);
      }
    }
    private void _ProcessCommand(CommandMessage cmd)
    {
      // Config, gateway and lock objects are handled here; every other object type goes to
      // _ProcessNonMobileLockOneCommand.
      switch (cmd.ObjectType)
      {
        case ObjectType.MobileLockOneConfig:
          switch (cmd.CommandID)
          {
            case HardwareCommands.Update:
              CompanyLog.Instance.Log.Information("Configuration update command received");
              this.CardholderService.ResetPrefix();
              // Waited on, so a Synchronize queued after it runs with the new settings and token;
              // its exceptions reach the worker's log.
              this.ClientManager.Init().Wait();
              break;
            case HardwareCommands.Synchronize:
              CompanyLog.Instance.Log.Information("Synchronize command received");
              // Not awaited; _Synchronize logs its own exceptions, and the worker moves to the
              // next command while synchronization runs.
              this._Synchronize().ConfigureAwait(false);
              break;
          }
          break;
        case ObjectType.MobileLockOneGateway:
          switch (cmd.CommandID)
          {
            case HardwareCommands.Update:
              // The gateway refresh is started without waiting, unlike the lock refresh.
              this.DeviceMap.UpdateGatewayFromDb(cmd.ObjectID).ConfigureAwait(false);
              break;
            case HardwareCommands.Removed:
              this.DeviceMap.RemoveGateway(cmd.ObjectID);
              break;
          }
          break;
        case ObjectType.MobileLockOneLock:
          this._ProcessLockCommand(cmd);
          break;
        default:
          // The returned task is not awaited, so the worker does not wait for the per-lock
          // downloads started there.
          this._ProcessNonMobileLockOneCommand(cmd).ConfigureAwait(false);
          break;
      }
    }
    private void _ProcessLockCommand(CommandMessage cmd)
    {
      switch (cmd.CommandID)
      {
        case HardwareCommands.Update:
          // Waited on so that Rename runs after the lock data has been reloaded from the database.
          this.DeviceMap.UpdateLockFromDb(cmd.ObjectID).Wait();
          this._LockCommandProcessor.Rename(cmd.ObjectID).ConfigureAwait(false);
          break;
        case HardwareCommands.Removed:
          this.DeviceMap.RemoveLock(cmd.ObjectID);
          break;
        case HardwareCommands.Download:
          CompanyLog.Instance.Log.Information(string.Format("FullDownload command received (lockId: {0})", (object) cmd.ObjectID));
          // The full download for this lock is started with true and the command itself, and is
          // not awaited.
          this._LockCommandProcessor.FullDownload(cmd.ObjectID, cmd, true).ConfigureAwait(false);
          break;
        case HardwareCommands.Door_Unlock:
          CompanyLog.Instance.Log.Information(string.Format("Unlock lock command received (lockId: {0})", (object)cmd.ObjectID));
          this._LockCommandProcessor.Unlock(cmd.ObjectID, cmd.SenderID).ConfigureAwait(false);
          break;
      }
    }
    private async Task _ProcessNonMobileLockOneCommand(CommandMessage cmd)
    {
      switch (cmd.ObjectType)
      {
        case ObjectType.TimePeriod:
          await this._ProcessTimePeriodCommand(cmd);
          break;
        case ObjectType.CustomerCard:
        case ObjectType.BasicGroup:
          // For a card, the registrator call finishes before any lock download starts; a group
          // skips straight to the download step.
          if (cmd.ObjectType == ObjectType.CustomerCard)
          {
            switch (cmd.CommandID)
            {
              case HardwareCommands.Removed:
                await new FENRIVEXCardRegistrator().RemoveUser(cmd);
                break;
              case HardwareCommands.UpdateCard:
                await new FENRIVEXCardRegistrator().RegisterUser(cmd);
                break;
            }
          }
          // Any card or group command whose numeric ID is at most 4 sends a full download to each
          // online lock, awaited one lock at a time; offline locks are skipped.
          if ((int) cmd.CommandID <= 4)
          {
            foreach (GalleLin.Communicators.MobileLockOneCommunicator.Models.Lock @lock in this.DeviceMap.Locks)
            {
              if (@lock.OnLine)
                await this._LockCommandProcessor.FullDownload(@lock.ID, cmd, false);
            }
            break;
          }
          break;
        default:
          // Other object types are ignored, and only those marked as MobileLockOne hardware get
          // logged as unsupported.
          if (cmd.HardwareType == HardwareType.MobileLockOne)
          {
            CommonLog.Instance.WriteError($"MobileLockOne.ProcessCommand(): Unsupported command {cmd}", (Exception) null);
            break;
          }
          break;
      }
    }
    private async Task _ProcessTimePeriodCommand(CommandMessage cmd)
    {
      switch (cmd.CommandID)
      {
        // Update and Removed make the same call with false; only Download passes true.
        case HardwareCommands.Update:
          await TimePeriod.ProcessDownload(cmd, this._LockCommandProcessor, false);
          break;
        case HardwareCommands.Removed:
          await TimePeriod.ProcessDownload(cmd, this._LockCommandProcessor, false);
          break;
        case HardwareCommands.Download:
          await TimePeriod.ProcessDownload(cmd, this._LockCommandProcessor, true);
          break;
        // Added is accepted without any action and is not logged as unsupported.
        case HardwareCommands.Added:
          break;
        default:
          CommonLog.Instance.WriteError(string.Format("MobileLockOne.ProcessTimePeriodCommand(): Unsupported command {0}", (object)cmd), (Exception) null);
          break;
      }
    }
    private async Task _Synchronize()
    {
      try
      {
        // Without a token no synchronizer is created and only a warning is written; the token is
        // expected to be set by ClientManager.Init.
        if (this.ClientManager == null || string.IsNullOrEmpty(this.ClientManager.Token))
        {
          CommonLog.Instance.WriteWarning("Synchronization failed. Token is empty.\r\nPlease make sure that all configuration fields are correct and MobileLockOne is online.");
        }
        else
        {
          MobileLockOneSynchronizer sync = new MobileLockOneSynchronizer(this.ClientManager);
          await sync.Sync();
        }
      }
      catch (Exception ex)
      {
        CommonLog.Instance.WriteError("MobileLockOne.Synchronize() unhandled exception.", ex);
      }
    }
    #endregion
  }
}
