/*
 * Asks the operator's server for an integer tied to one alarm via
 * WebServices/MgiAlarmClip/{AlarmID}. It logs the call, logs and rethrows failures, and returns 0
 * when cancelled.
 */
using System;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class MgiAlarmClips : IMgiAlarmClips
{
    private readonly ILoggerAdapter<MgiAlarmClips> logger;
    private readonly GalleLin.Common.Interfaces.IHttpClient client;
    private readonly GlobalData globalData;

    public MgiAlarmClips(ILoggerAdapter<MgiAlarmClips> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    /// <summary>
    /// The await has no ConfigureAwait(false), so the rest of the method resumes on the caller's
    /// captured context. A cancelled call returns 0, which callers cannot tell apart from a server
    /// answer of 0.
    /// </summary>
    public async Task<int> Get(int AlarmID, System.Threading.CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(Helpers.GetFullName(this, nameof(Get)));
            return await client.Get<int>(globalData.Operator.ServerUrl, $"WebServices/MgiAlarmClip/{AlarmID}", null, token);
        }
        catch (OperationCanceledException) { return 0; }
        catch (Exception ex)
        {
            logger.LogError(ex, Helpers.GetFullName(this, nameof(Get)));
            throw;
        }
    }
}
