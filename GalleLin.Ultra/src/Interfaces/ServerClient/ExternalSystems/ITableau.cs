/*
 * Asynchronous report listing, and report generation from a TableauRequest whose outcome is later
 * fetched by Guid. It also lists plugins and loads a plugin file.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.ViewModels;
using GalleLin.ExTasks.Tableau.Common;

namespace GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

public interface ITableau
{
    Task<IEnumerable<TableauReport>> GetList(CancellationToken token = default);
    Task<TableauResponse> Generate(TableauRequest request, CancellationToken token = default);
    /// <summary>
    /// GetResult returns the same response type as Generate, keyed by a Guid instead of a request
    /// object.
    /// </summary>
    Task<TableauResponse> GetResult(Guid requestID, CancellationToken token = default);
    Task<IEnumerable<TableauPlugin>> GetPluginsList(CancellationToken token = default);
    Task LoadPluginFile(string? FileName, int PluginID, bool IsGlobal, CancellationToken token = default);
}
