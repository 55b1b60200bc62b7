/*
 * Keeps one messaging client per qualifying company in a static list and manages their lifetime.
 * Start reads every company from the master database and checks each one's license and stored
 * customer options. It creates a client through the factory for each company that passes, then
 * begins connecting all of them. TickedChanged and StopFenrivexClient re-read one company's
 * settings and hand the result to RestartClient, which closes, removes, recreates or reconnects
 * that company's client. Stop closes and clears the whole list, and Restart runs Stop then Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Base;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.Scheduler.Interfaces;

namespace GalleLin.Services.Scheduler;
public class FENRIVEXClientHolder : IFenrivexNotification, IService, IStartStop
{
    /// <summary>
    /// Static, so the list is shared by every instance of this class; each lookup by CompanyID
    /// takes the first matching entry.
    /// </summary>
    private static List<IUMCClient> clients = new();
    private readonly ILoggerAdapter<FENRIVEXClientHolder> logger;
    /// <summary>
    /// Each operation opens its own scope so the database services it resolves are disposed when
    /// that block ends.
    /// </summary>
    private readonly IServiceScopeFactory factory;

    public FENRIVEXClientHolder(IServiceScopeFactory factory, ILoggerAdapter<FENRIVEXClientHolder> logger)
    {
        this.logger = logger;
        this.factory = factory;

    }

    public async Task Start()
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this, "Start")}(); called");
        try
        {
            IList<Company> companies = new List<Company>();

            using (var scope = factory.CreateScope())
            {
                var license = scope.ServiceProvider.GetService<ILicense>();
                var millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
                // The master connection is opened before the company list is read from it.
                await millenniumMaster.OpenAsync().ConfigureAwait(false);
                companies = await millenniumMaster.Companies_GetListAsync().ConfigureAwait(false);

                var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                var clientFactory = scope.ServiceProvider.GetService<IUMCClientFactory>();

                //licensed companies
                foreach (Company company in companies)
                {
                    #region Get Token

                    // One IMillenniumNet instance serves every company in the loop. It is switched
                    // to the company's database and then opened before any customer option is
                    // read.
                    millenniumNet.ChangeDatabase(company.DatabaseName);
                    await millenniumNet.OpenAsync().ConfigureAwait(false);

                    // get license
                    License lic = license.GetLicense(company.ID);
                    // A company qualifies only if its license is not a demo and has the
                    // ClientServer feature set to true, so a demo license is skipped even when a
                    // token is stored.
                    if (!lic.IsDemoVersion
                            && lic.OptionalFeatures.Any(x => x.Key == OptionalFeatures.ClientServer && x.Value == true))
                    {
                        // get token from db
                        string Token = (await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXAuthorizationToken).ConfigureAwait(false)).FirstOrDefault()?.Value ?? string.Empty;
                        // only if Licensed FENRIVEX
                        if (Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXIntegration).ConfigureAwait(false)).FirstOrDefault()?.Value)
                            && !string.IsNullOrEmpty(Token))
                        {
                            // The client is only created here. Connecting happens after the scope
                            // is disposed, so the client must not depend on services from this
                            // scope.
                            clients.Add(clientFactory.CreateInstance(company.ID, company.DatabaseName, company.Name, Token));
                        }
                    }
                    #endregion Get Token
                }

            }

            if (clients.Count > 0)
            {
                List<Task> tasks = new();
                foreach (IUMCClient client in clients)
                {
                    // All Connect calls are started before any is awaited, so the connections run
                    // at the same time.
                    tasks.Add(client.Connect());
                }
                Task.WhenAll(tasks.ToArray());
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, and any clients added before the failure stay in
            // the list.
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "Start")}();");
        }
    }

    public async Task Stop()
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this, "Stop")}(); called");
        try
        {
            // Clients are closed one at a time. If one Close throws, the loop stops and the Clear
            // below is skipped, so every entry stays in the list.
            foreach (IUMCClient client in clients)
            {
                await client.Close().ConfigureAwait(false);
            }
            clients.Clear();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "Stop")}();");
        }
    }

    public Task<bool> IsConnected(int CompanyID)
    {
        // A company with no client, either never qualified or already stopped, reports false and
        // logs a warning.
        IUMCClient? client = clients.FirstOrDefault(x => x.CompanyID == CompanyID);
        if (client is null)
        {
            logger.LogWarning($"{Common.Helpers.GetMethodFullName(this, "IsConnected")}() Can't find company with ID: {CompanyID}");
            return Task.FromResult(false);
        }
        return Task.FromResult(client.IsConnected());
    }

    public async Task TickedChanged(int CompanyID)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this, "TickedChanged")}({CompanyID}); called");
        //get restarted company
        IUMCClient? company = clients.FirstOrDefault(x => x.CompanyID == CompanyID);

        try
        {
            //restart if token was changed or check is licensed
            string Token = string.Empty;
            Company? cmp;
            using (var scope = factory.CreateScope())
            {
                var millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await millenniumMaster.OpenAsync().ConfigureAwait(false);
                IList<Company> companies = await millenniumMaster.Companies_GetListAsync(CompanyID).ConfigureAwait(false);

                cmp = companies.FirstOrDefault();
                if (cmp is null)
                {
                    logger.LogError($"{Common.Helpers.GetMethodFullName(this, "TickedChanged")}() Company with ID={CompanyID} not found;");
                    return;
                }
                var license = scope.ServiceProvider.GetService<ILicense>();
                License lics = license.GetLicense(CompanyID);

                var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                millenniumNet.ChangeDatabase(cmp.DatabaseName);
                Token = (await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXAuthorizationToken).ConfigureAwait(false)).FirstOrDefault()?.Value;
                // The token is cleared when integration is off or the ClientServer feature is
                // missing, and an empty token makes RestartClient only remove the client. Unlike
                // Start, IsDemoVersion is not consulted here.
                if (!Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXIntegration).ConfigureAwait(false)).FirstOrDefault()?.Value) ||
               lics.OptionalFeatures.Any(x => x.Key == OptionalFeatures.ClientServer && x.Value == true) != true)
                {
                    Token = string.Empty;
                }
            }

            // The restart is discarded rather than awaited, so this method returns before the
            // client is closed or reconnected; failures in RestartClient are logged there.
            _ = RestartClient(company, cmp, Token);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "TickedChanged")}();");
        }
    }

    /// <summary>
    /// Four cases: existing client with an empty token is closed, removed and not recreated;
    /// existing client with a token is closed, removed, recreated and reconnected; no client with a
    /// token is created and reconnected; no client with an empty token does nothing.
    /// </summary>
    private async Task RestartClient(IUMCClient company, Company cmp, string Token)
    {
        try
        {
            if (company != null)
            {
                await company.Close().ConfigureAwait(false);
                clients.Remove(company);
                // This early return keeps a stopped or unlicensed company out of the list.
                if (string.IsNullOrEmpty(Token)) { return; }
            }
            if (!string.IsNullOrEmpty(Token))
            {
                using (var scope = factory.CreateScope())
                {
                    var clientFactory = scope.ServiceProvider.GetService<IUMCClientFactory>();
                    // A new instance is always built, even when only the token changed, and it is
                    // stored under the company's current ID, database name and name.
                    company = clientFactory.CreateInstance(cmp.ID, cmp.DatabaseName, cmp.Name, Token);
                    clients.Add(company);
                }
            }
            else
            {
                return;
            }
            // Reconnect is given the token again, separately from the one passed to
            // CreateInstance.
            await company.Reconnect(Token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "RestartClient")}() Restart module Task;");
        }
    }

    public void TimerAction()
    {

    }

    public async Task CardSynchronize(int CompanyID)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this, "CardSynchronize")}({CompanyID}); called");

        // Companies without a running client return quietly, before any database work is done.
        IUMCClient? company = clients.FirstOrDefault(x => x.CompanyID == CompanyID);
        if (company is null) { return; }

        try
        {
            using (var scope = factory.CreateScope())
            {
                var millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await millenniumMaster.OpenAsync().ConfigureAwait(false);
                Company? cmp = (await millenniumMaster.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).FirstOrDefault();
                if (cmp is null)
                {
                    logger.LogError($"{Common.Helpers.GetMethodFullName(this, "CardSynchronize")}() Company with ID={CompanyID} not found;");
                    return;
                }
                var license = scope.ServiceProvider.GetService<ILicense>();
                License lics = license.GetLicense(CompanyID);

                var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                millenniumNet.ChangeDatabase(cmp.DatabaseName);
                string Token = (await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXAuthorizationToken).ConfigureAwait(false)).FirstOrDefault()?.Value;
                // Both IsEnabled and r are read from the FENRIVEXPropertiesSynchronize option, and
                // synchronisation needs them true.
                bool IsEnabled = Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXPropertiesSynchronize).ConfigureAwait(false)).FirstOrDefault()?.Value);
                bool r = Converter.ToBoolean((await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.FENRIVEXPropertiesSynchronize).ConfigureAwait(false)).FirstOrDefault()?.Value);
                // Losing the ClientServer feature blanks the token, which blocks the sync below.
                if (lics.OptionalFeatures.Any(x => x.Key == OptionalFeatures.ClientServer && x.Value == true) != true)
                {
                    Token = string.Empty;
                }
                if (string.IsNullOrEmpty(Token) || !IsEnabled || !r) 
                { 
                    return; 
                }
            }
            // Called after the scope is disposed, using only the client already held in the list.
            company.CardSynchronize();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "CardSynchronize")}();");
        }
    }

    public async Task StopFenrivexClient(int CompanyID)
    {
        logger.LogInformation($"{Common.Helpers.GetMethodFullName(this, "StopFenrivexClient")}({CompanyID}); called");
        // The client lookup is done before the company is checked. If the company has no client,
        // RestartClient receives null and, with an empty token, does nothing.
        IUMCClient? company = clients.FirstOrDefault(x => x.CompanyID == CompanyID);
        try
        {
            Company? cmp = null;
            using (var scope = factory.CreateScope())
            {
                var millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
                await millenniumMaster.OpenAsync().ConfigureAwait(false);

                cmp = (await millenniumMaster.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).FirstOrDefault();
                if (cmp is null)
                {
                    logger.LogError($"{Common.Helpers.GetMethodFullName(this, "StopFenrivexClient")}() Company with ID={CompanyID} not found;");
                    return;
                }

            };
            // The empty token makes RestartClient close and remove the client without creating a
            // new one, and it runs without being awaited.
            _ = RestartClient(company, cmp, string.Empty);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this, "StopFenrivexClient")}();");
        }
    }

    public Task Restart()
    {
        // Stop must finish before Start, because Start appends to the shared list and only Stop
        // empties it.
        return Task.Run(async () =>
        {
            await Stop();
            await Start();
        });
    }
}
