/*
 * Declares create, list, update and delete operations for MillenniumNet routing templates, in
 * blocking and Async forms. It also declares two checks: a pre-delete query that returns strings
 * and a name validation that returns a bool.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IRoutingTemplates
{
    RoutingTemplate RoutingTemplates_Add(RoutingTemplate template);
    Task<RoutingTemplate> RoutingTemplates_AddAsync(RoutingTemplate template, CancellationToken ct = default);

    /// <summary>
    /// Takes the same required ID as RoutingTemplates_Delete and returns a list of strings.
    /// </summary>
    IList<string> RoutingTemplates_CheckDelete(int ID);
    Task<IList<string>> RoutingTemplates_CheckDeleteAsync(int ID, CancellationToken ct = default);

    void RoutingTemplates_Delete(int ID);
    Task RoutingTemplates_DeleteAsync(int ID, CancellationToken ct = default);

    /// <summary>
    /// Both filters are optional.
    /// </summary>
    IList<RoutingTemplate> RoutingTemplates_GetList(int? ID = null, int? OperatorID = null);
    Task<IList<RoutingTemplate>> RoutingTemplates_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

    void RoutingTemplates_Update(RoutingTemplate template);
    Task RoutingTemplates_UpdateAsync(RoutingTemplate template, CancellationToken ct = default);

    /// <summary>
    /// Name is required and ID is optional, so the check can run with or without an existing
    /// template's ID.
    /// </summary>
    bool RoutingTemplates_ValidateName(string Name, int? ID = null);
    Task<bool> RoutingTemplates_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
}
