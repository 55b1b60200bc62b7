/*
 * Builds hardware event messages for the MobileLockOne configuration object and for single locks,
 * then hands them to the module holder given at construction. CustomerID and the lock lookup come
 * from MobileLockOneCommunicator.Instance, so these methods rely on the communicator having
 * started. Send logs and swallows any exception from the holder, so callers never see delivery
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
  public class MobileLockOneEventSender
  {
    /// <summary>
    /// Used as the event name when the device map returns no lock for the given ID.
    /// </summary>
    public const string Unkonwn = "<Unkonwn>";
    private IModulesHolder _CommunicatorHolder;
    public MobileLockOneEventSender(IModulesHolder communicatorHolder)
    {
      this._CommunicatorHolder = communicatorHolder;
    }

    public void Send(HardwareEventMessage eventMessage)
    {
      try
      {
        this._CommunicatorHolder.SendEvent(eventMessage);
      }
      catch (Exception ex)
      {
        CommonLog.Instance.WriteError($"SendEvent unhandled expeption {eventMessage}", ex);
      }
    }

    /// <summary>
    /// Config events use object ID 0, take their name from the description attribute of the config
    /// object type, and go to tenant 0.
    /// </summary>
    public void SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs valueID, string additionalInfo = null)
    {
      var eventMessage = new HardwareEventMessage()
      {
        HardwareTypeID = HardwareType.MobileLockOne,
        CompanyID = MobileLockOneCommunicator.Instance.CustomerID,
        ObjectID = 0,
        ObjectTypeID = ObjectType.MobileLockOneConfig,
        ObjectName = AttributeHelper.GetDescriptionAttribute(ObjectType.MobileLockOneConfig),
        StateValueID = new MobileLockOneConfig.CommunicationStatus(valueID),
        AdditionalInfo = additionalInfo,
        Tenants = new List<int>() { 0 }
      };
      Send(eventMessage);
    }

    /// <summary>
    /// Same shape as the communication-status event, but with a fixed name and optional format
    /// arguments.
    /// </summary>
    public void SendSynchronizationStatus(MobileLockOneConfig.SynchronizationStatus.ValueIDs valueID, string[] formatArgs = null, string additionalInfo = null)
    {
      var eventMessage = new HardwareEventMessage()
      {
        HardwareTypeID = HardwareType.MobileLockOne,
        CompanyID = MobileLockOneCommunicator.Instance.CustomerID,
        ObjectID = 0,
        ObjectTypeID = ObjectType.MobileLockOneConfig,
        ObjectName = "MobileLockOne",
        StateValueID = new MobileLockOneConfig.SynchronizationStatus(valueID),
        FormatArgs = formatArgs,
        AdditionalInfo = additionalInfo,
        Tenants = new List<int>() { 0 }
      };
      Send(eventMessage);
    }

    public async Task SendLockControlStatus(MobileLockOneLock.ControlStatus.ValueIDs valueID, int lockId, string additionalInfo = null)
    {
      // A lock that is not found still produces an event, named with the placeholder and sent to
      // tenant 0.
      var pLock = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);

      var eventMessage = new HardwareEventMessage()
      {
        HardwareTypeID = HardwareType.MobileLockOne,
        CompanyID = MobileLockOneCommunicator.Instance.CustomerID,
        ObjectID = lockId,
        ObjectTypeID = ObjectType.MobileLockOneLock,
        ObjectName = pLock?.Name ?? Unkonwn,
        StateValueID = new MobileLockOneLock.ControlStatus(valueID),
        AdditionalInfo = additionalInfo,
        Tenants = new List<int>() { pLock?.TenantID ?? 0 }
      };
      Send(eventMessage);
    }

    public async Task SendLockDownloadStatus(CommandMessage cmd, int lockId, MobileLockOneLock.DownloadStatus.ValueIDs status, string additionalInfo = null, string arg = null)
    {
      var pLock = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);


      var eventMessage = new HardwareEventMessage()
      {
        HardwareTypeID = HardwareType.MobileLockOne,
        CompanyID = MobileLockOneCommunicator.Instance.CustomerID,
        ObjectID = lockId,
        ObjectTypeID = ObjectType.MobileLockOneLock,
        ObjectName = pLock?.Name ?? Unkonwn,
        ParentInfo = $"{(int)ObjectType.MobileLockOneLock}:{lockId}",
        StateValueID = new MobileLockOneLock.DownloadStatus(status),
        Tenants = new List<int>() { pLock?.TenantID ?? 0 }
      };

      // Operator info is added only for a positive sender ID. For example, sender 5 with
      // additionalInfo "timeout" gives "Operator " plus that operator's name, a space, then
      // "timeout".
      if (cmd != null && cmd.SenderID > 0)
        eventMessage.AdditionalInfo = "Operator " + Common.Utils.DB.GetOperatorName(cmd.SenderID);

      if (!string.IsNullOrEmpty(additionalInfo))
      {
        if (eventMessage.AdditionalInfo != "") eventMessage.AdditionalInfo += " ";
        eventMessage.AdditionalInfo += additionalInfo;
      }

      // A single argument becomes a one-element FormatArgs array; null or empty leaves FormatArgs
      // unset.
      if (!string.IsNullOrEmpty(arg))
        eventMessage.FormatArgs = new[] { arg };
      Send(eventMessage);
    }
  }
}
