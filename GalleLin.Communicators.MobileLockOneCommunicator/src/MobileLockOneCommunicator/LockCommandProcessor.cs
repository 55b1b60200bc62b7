/*
 * Sends commands to locks through the cloud API client and reports the outcomes as events and log
 * entries. Unlock sends an OpeningRequested event, calls the API, and then sends either
 * OpeningRequestSent or Failed_Unlock. FullDownload passes each download through a serial queue.
 * The queued _FullDownload looks the lock up in the device map and skips missing or offline locks.
 * On a full download it sets the lock's time first, then downloads EKeys, cards and passcodes.
 * AdjustTime and Rename check the token, call the API, and log any failure instead of throwing it.
 */
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommon.API;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Query;
using GalleLin.Communicators.MobileLockOneCommunicator.API;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using static GalleLin.Communicators.MobileLockOneCommunicator.Common.Utils;
using Threading;

namespace GalleLin.Communicators.MobileLockOneCommunicator;

internal class LockCommandProcessor
{
    /// <summary>
    /// Supplies the API client and the token used by Unlock, and the token passed by AdjustTime and
    /// Rename.
    /// </summary>
    private APIClientManager _APIClientManager;
    /// <summary>
    /// Every FullDownload call enqueues its work here, so downloads for all locks go through this
    /// one queue in turn.
    /// </summary>
    private SerialQueue _TasksQueue = new SerialQueue();

    public LockCommandProcessor(APIClientManager apiClientManager)
    {
        _APIClientManager = apiClientManager;
    }

    /// <summary>
    /// Sends to lock a manual opening command, and if successful, sends to MillenniumNet an event
    /// </summary>
    /// <param name="lockId"></param>
    /// <param name="senderID"></param>
    /// <returns></returns>
    internal async Task Unlock(int lockId, int senderID)
    {
        try
        {
            // Get our operator name
            string? operatorName = senderID <= 0 ? null : $"Operator {DB.GetOperatorName(senderID)}";

            // This is sent before the API call, so it goes out even when the unlock later fails or
            // returns null.
            await MobileLockOneCommunicator.Instance.EventSender.SendLockControlStatus(
                EventStateValue.MobileLockOneLock.ControlStatus.ValueIDs.OpeningRequested,
                lockId,
                operatorName);

            ErrorModel? result = await _APIClientManager.Client.Locks.Unlock(_APIClientManager.Token, lockId);

            // A null result ends the method silently, so OpeningRequested is the only event sent
            // for this attempt.
            if (result == null)
                return;

            // A nonzero errcode means the cloud refused the request. The error message, not the
            // operator name, goes out with the Failed_Unlock event.
            if (result.errcode != 0)
            {
                CommonLog.Instance.WriteError($"Unlock lock failed: {result.errcode} - {result.errmsg}");

                await MobileLockOneCommunicator.Instance.EventSender.SendLockControlStatus(
                    EventStateValue.MobileLockOneLock.ControlStatus.ValueIDs.Failed_Unlock,
                    lockId,
                    result.errmsg);

                return;
            }

            // Reached only when errcode is 0, after the cloud has accepted the request.
            await MobileLockOneCommunicator.Instance.EventSender.SendLockControlStatus(
                EventStateValue.MobileLockOneLock.ControlStatus.ValueIDs.OpeningRequestSent,
                lockId,
                operatorName);
        }
        catch (Exception e)
        {
            // Exceptions from the API call or from sending events are logged here and not
            // rethrown, so callers never see a failure.
            CommonLog.Instance.WriteError("MobileLockOne.Unlock() unhandled exception.", e);
        }
    }

    /// <summary>
    /// Performs a Full or a partial (Deltas) table download
    /// </summary>
    /// <param name="lockId"></param>
    /// <param name="cmd"></param>
    /// <param name="isFull"></param>
    /// <returns></returns>
    internal async Task FullDownload(int lockId, CommandMessage cmd, bool isFull)
    {
        // Only the enqueued call is serialized. The method below is also internal, and calling it
        // directly skips the queue.
        await _TasksQueue.Enqueue(async () => await _FullDownload(lockId, cmd, isFull));
    }

    internal async Task _FullDownload(int lockId, CommandMessage cmd, bool isFull)
    {
        string prefix = $"{nameof(FullDownload)}(): Lock ({lockId})";

        // Get lock from the device map
        Models.Lock? l = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);

        // No lock in the device map, or an offline lock, ends the download before any API call is
        // made.
        if (l == null)
        {
            CompanyLog.Instance.Log.Error(prefix + " has not been found in the Device Map");
            return;
        }

        if (!l.OnLine)
        {
            CompanyLog.Instance.Log.Information(prefix + " is offline. FullDownload has been skipped!");
            return;
        }

        using (new StopwatchUsing(prefix + " - FullDownload completed"))
        {
            // Before of download, fix lock time if it is full download
            if (isFull)
            {
                // The time is set before any keys are downloaded. AdjustTime catches its own
                // errors, so a failed time change does not stop the download.
                await AdjustTime(lockId);
            }

            // Download Ekeys, Cards and Passcodes
            HashSet<FeatureValue> features = l.FeatureValue;

            // EKeys are downloaded for every lock, while cards and passcodes are downloaded only
            // when the lock's feature set contains them. Exceptions from these calls are not
            // caught in this method.
            await EKey.ProcessDownload(cmd, lockId, isFull);

            if (features.Contains(FeatureValue.Card))
            {
                await Card.ProcessDownload(cmd, lockId, isFull);
            }

            if (features.Contains(FeatureValue.Passcode))
            {
                await Passcode.ProcessDownload(cmd, lockId, isFull);
            }
        }
    }

    /// <summary>
    /// Commands the lock to adjust its time
    /// </summary>
    /// <param name="lockId"></param>
    /// <returns></returns>
    internal async Task AdjustTime(int lockId)
    {
        string prefix = $"{nameof(AdjustTime)}(): Lock ({lockId})";

        using (new StopwatchUsing($"Adjust lock ({lockId}) time"))
        {
            try
            {
                // The token is checked through the communicator's ClientManager, but the token
                // sent with the request is read from _APIClientManager.
                await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();

                LockDate? result = await MobileLockOneCommunicator.Instance.ClientManager.Client.Locks.UpdateDate(
                                         _APIClientManager.Token,
                                         lockId,
                                         DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

                // A null result and a nonzero errcode are both turned into exceptions, so the
                // single catch below logs every failure and nothing reaches the caller.
                if (result == null)
                    throw new Exception($"Empty API result");

                if (result.errcode != 0)
                    throw new Exception($"{result.errcode} - {result.errmsg}");

                CompanyLog.Instance.Log.Information(prefix + " time was adjusted successfully");
            }
            catch (Exception e)
            {
                CompanyLog.Instance.Log.Error($"{prefix} Error while adjusting lock time: {e}");
            }
        }
    }

    /// <summary>
    /// Changes the lock name
    /// </summary>
    /// <param name="lockId"></param>
    /// <returns></returns>
    internal async Task Rename(int lockId)
    {
        string prefix = $"{nameof(Rename)}(): Lock ({lockId})";

        // Get lock from the device map
        Models.Lock? l = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);

        // The name sent is the one held in the device map, so the map must already hold the new
        // name when Rename is called.
        if (l == null)
        {
            CompanyLog.Instance.Log.Error(prefix + " has not been found in the Device Map");
            return;
        }

        using (new StopwatchUsing($"{prefix} Change lock ({lockId}) name"))
        {
            try
            {
                await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();

                ErrorModel? result = await MobileLockOneCommunicator.Instance.ClientManager.Client.Locks.Rename(_APIClientManager.Token, lockId, l.Name);

                if (result == null)
                    throw new Exception($"{"Empty API result"}");

                if (result.errcode != 0)
                    throw new Exception($"{result.errcode} - {result.errmsg}");

                CompanyLog.Instance.Log.Information(prefix + " name was changed to '" + l.Name + "' successfully");
            }
            catch (Exception e)
            {
                CompanyLog.Instance.Log.Error($"{prefix} Error while changing lock name: {e}");
            }
        }
    }
}
