/*
 * Declares acknowledgement template upkeep with the same shape as access levels, each blocking and
 * awaitable. It covers add returning the template, a pre-delete check returning strings, delete by
 * ID, list, update, and name validation with an optional ID.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IAcknowledgementTemplates
    {
        AcknowledgementTemplate AcknowledgementTemplates_Add(AcknowledgementTemplate acknowledgementTemplate);

        Task<AcknowledgementTemplate> AcknowledgementTemplates_AddAsync(AcknowledgementTemplate acknowledgementTemplate, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The check is a separate call from Delete, which takes only the ID and returns nothing.
        /// </summary>
        IList<string> AcknowledgementTemplates_CheckDelete(int ID);

        Task<IList<string>> AcknowledgementTemplates_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

        void AcknowledgementTemplates_Delete(int ID);

        Task AcknowledgementTemplates_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

        IList<AcknowledgementTemplate> AcknowledgementTemplates_GetList(int? ID = null);

        Task<IList<AcknowledgementTemplate>> AcknowledgementTemplates_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Update takes the whole template and returns nothing, while Add returns a template.
        /// </summary>
        void AcknowledgementTemplates_Update(AcknowledgementTemplate acknowledgementTemplate);

        Task AcknowledgementTemplates_UpdateAsync(AcknowledgementTemplate acknowledgementTemplate, CancellationToken ct = default(CancellationToken));

        bool AcknowledgementTemplates_ValidateName(string Name, int? ID = null);

        Task<bool> AcknowledgementTemplates_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

    }
}
