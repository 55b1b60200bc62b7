/*
 * Reads and writes customer-level settings and single customer options on the server through the
 * injected HTTP client. Settings travel as one CustomerSettings object on
 * WebServices/CustomerSettings: GET reads them, with an optional SessionID parameter, and PUT
 * stores them. Options are fetched one at a time by numeric code under
 * WebServices/CustomerOptions/{n} and saved with PUT as BaseHardwareClass objects. Every method
 * logs its arguments, reads the server address from GlobalData on each call and returns the
 * client's task unawaited. As a result, its catch blocks only handle exceptions thrown before that
 * task exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using System.Collections.Generic;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class CustomerSettings : ICustomerSettings
{
    private readonly ILoggerAdapter<CustomerSettings> logger;
    private readonly IHttpClient client;
    private readonly GlobalData globalData;
    
    public CustomerSettings(ILoggerAdapter<CustomerSettings> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }
    
    public Task<ClientCommon.WebServiceModels.CustomerSettings> Get(string SessionID = null, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + SessionID + ")");
            // Only a non-empty SessionID is passed on; a null or empty string both leave
            // parameters null, so no SessionID entry is built.
            IDictionary<string, string> parameters = null;
            
            if(!string.IsNullOrEmpty(SessionID))
            {
                parameters = new Dictionary<string, string>
                {
                    {"SessionID", SessionID}
                };
            }

            return client.Get<ClientCommon.WebServiceModels.CustomerSettings>(
                globalData.Operator.ServerUrl,
                "WebServices/CustomerSettings",
                parameters,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // A synchronous cancellation returns a newly constructed CustomerSettings rather than
            // null, so the caller still gets an object on this path.
            return Task.FromResult<ClientCommon.WebServiceModels.CustomerSettings>(new ClientCommon.WebServiceModels.CustomerSettings());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + SessionID + ")");
            throw;
        }
    }

    public Task<BaseHardwareClass> CustomerOption_Get(CustomerOption customerOption, CancellationToken token = default)
    {
        try
        {
            // Interpolating the enum logs its name, or its number when the value is not a defined
            // member, while the path uses the underlying integer. For example, a member with value
            // 5 requests WebServices/CustomerOptions/5.
            logger.LogInformation($"{this.GetFullName()}({customerOption})");
            return client.Get<BaseHardwareClass>(
                globalData.Operator.ServerUrl,
                $"WebServices/CustomerOptions/{(int)customerOption}",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<BaseHardwareClass>(new BaseHardwareClass());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, $"{this.GetFullName()}({customerOption})");
            throw;
        }
    }

    /// <summary>
    /// No option code is placed in the path, so whatever identifies the option being saved has to
    /// travel in the serialized body.
    /// </summary>
    public Task CustomerOption_Save(BaseHardwareClass option, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + option.ToJson() + ")");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/CustomerOptions",
                option,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // The returned task completes normally, so the caller cannot tell this path apart from
            // a successful save.
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + option.ToJson() + ")");
            throw;
        }
    }

    public Task Save(ClientCommon.WebServiceModels.CustomerSettings settings, CancellationToken token = default)
    {
        try
        {
            // The whole settings object is serialized into the information log on each save, and
            // again into the error log if the call throws.
            logger.LogInformation(this.GetFullName() + "(" + settings.ToJson() + ")");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/CustomerSettings",
                settings,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + settings.ToJson() + ")");
            throw;
        }
    }
}
