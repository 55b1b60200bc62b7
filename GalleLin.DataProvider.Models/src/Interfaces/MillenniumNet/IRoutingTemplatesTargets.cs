/*
 * Declares add, delete, list and update operations for routing template targets, each in blocking
 * and Async form. The list can be narrowed by TemplateID, which links targets to a routing
 * template.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface IRoutingTemplatesTargets
{
    /// <summary>
    /// Returns a RoutingTemplatesTarget after adding the one passed in.
    /// </summary>
    RoutingTemplatesTarget RoutingTemplatesTargets_Add(RoutingTemplatesTarget target);
    Task<RoutingTemplatesTarget> RoutingTemplatesTargets_AddAsync(RoutingTemplatesTarget target, CancellationToken ct = default);
    /// <summary>
    /// Deletes by a required int ID.
    /// </summary>
    void RoutingTemplatesTargets_Delete(int ID);
    Task RoutingTemplatesTargets_DeleteAsync(int ID, CancellationToken ct = default);
    /// <summary>
    /// Without a TemplateID argument, null is passed.
    /// </summary>
    IList<RoutingTemplatesTarget> RoutingTemplatesTargets_GetList(int? TemplateID = null);
    Task<IList<RoutingTemplatesTarget>> RoutingTemplatesTargets_GetListAsync(int? TemplateID = null, CancellationToken ct = default);
    void RoutingTemplatesTargets_Update(RoutingTemplatesTarget target);
    Task RoutingTemplatesTargets_UpdateAsync(RoutingTemplatesTarget target, CancellationToken ct = default);
}
