/*
 * Manages time periods on the server's WebServices/TimePeriods endpoint: create, update, delete,
 * fetch one or all, and ask the server whether a period may be deleted. Calls on the collection
 * use the path with a trailing slash, while calls about one period append its ID. Most methods
 * return the HTTP client's task unawaited, so their catch blocks only see exceptions thrown before
 * the task exists. CheckForDelete is async and awaits, so its handlers cover the whole request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration;

public class TimePeriods : ITimePeriods
{
    private readonly ILoggerAdapter<TimePeriods> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public TimePeriods(ILoggerAdapter<TimePeriods> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// On a synchronous cancellation the caller receives int.MaxValue (2147483647) rather than a
    /// value returned by the server.
    /// </summary>
    public Task<int> Add(TimePeriod timePeriod, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + timePeriod.ToJson() + ")");
            return client.Post<int>(
                globalData.Operator.ServerUrl,
                "WebServices/TimePeriods/",
                timePeriod,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<int>(int.MaxValue);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + timePeriod.ToJson() + ")");
            throw;
        }
    }

    /// <summary>
    /// Returns the server's text with escaped line breaks turned into real ones: \r is replaced
    /// first, then \n. For example, a reply that holds the characters backslash, r, backslash, n
    /// between two sentences comes back with a real CR LF between them. If the deserialized string
    /// is null, Replace throws a NullReferenceException, which the general catch logs and rethrows.
    /// </summary>
    public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName("CheckForDelete")}({ID})");
            return (await client.Get<string>(
                globalData.Operator.ServerUrl,
                $"WebServices/TimePeriods/{ID}/CheckForDelete",
                cancellationToken: token).ConfigureAwait(false))
                    .Replace("\\r", "\r")
                    .Replace("\\n", "\n");
        }
        catch (OperationCanceledException)
        {
            // Because the request is awaited, this covers cancellation during the response as
            // well, and the caller gets an empty message.
            return string.Empty;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, $"{this.GetFullName("CheckForDelete")}({ID})");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");
            // No body is sent and the ID goes into the path; deleting ID 12 requests
            // WebServices/TimePeriods/12.
            return client.Delete(
                globalData.Operator.ServerUrl,
                $"WebServices/TimePeriods/{ID}",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, $"{this.GetFullName()}({ID})");
            throw;
        }
    }

    public Task<IEnumerable<TimePeriod>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<IEnumerable<TimePeriod>>(
                globalData.Operator.ServerUrl,
                "WebServices/TimePeriods/",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // An empty array rather than null, so the caller can enumerate the result on this path
            // without a null check.
            return Task.FromResult<IEnumerable<TimePeriod>>(Array.Empty<TimePeriod>());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            throw;
        }
    }

    public Task<TimePeriod> Get(int ID, CancellationToken token = default)
    {
        try
        {
            // Only the method name is logged, here and in the error entry, so the requested ID
            // does not appear in either log line.
            logger.LogInformation(this.GetFullName());
            return client.Get<TimePeriod>(
                globalData.Operator.ServerUrl,
                $"WebServices/TimePeriods/{ID}",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // A synchronous cancellation returns a new default-constructed TimePeriod rather than
            // null.
            return Task.FromResult<TimePeriod>(new TimePeriod());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            throw;
        }
    }

    public Task Update(TimePeriod timePeriod, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + timePeriod.ToJson() + ")");
            // PUT goes to the collection path with no ID in it, so the period being updated is
            // identified only by the serialized body.
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/TimePeriods/",
                timePeriod,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + timePeriod.ToJson() + ")");
            throw;
        }
    }
}
