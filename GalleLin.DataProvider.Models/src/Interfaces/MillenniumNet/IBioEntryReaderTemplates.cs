using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// The bioentry reader templates interface.
    /// </summary>
    public interface IBioEntryReaderTemplates
    {
        /// <summary>
        /// Adds a bioentry reader template.
        /// </summary>
        /// <param name="template">An instance of <see cref="Models.MillenniumNet.BioEntryReaderTemplate"/> to add.</param>
        void BioEntryReaderTemplates_Add(Models.MillenniumNet.BioEntryReaderTemplate template);

        /// <summary>
        /// Adds a bioentry reader template.
        /// </summary>
        /// <param name="template">An instance of <see cref="Models.MillenniumNet.BioEntryReaderTemplate"/> to add.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderTemplates_AddAsync(
            Models.MillenniumNet.BioEntryReaderTemplate template,
            CancellationToken ct = default);

        /// <summary>
        /// Removes a bioentry reader template.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="TemplateID">The fingerprint template identifier.</param>
        void BioEntryReaderTemplates_Delete(
            int CardID,
            int TemplateID);

        /// <summary>
        /// Removes a bioentry reader template.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="TemplateID">The fingerprint template identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        Task BioEntryReaderTemplates_DeleteAsync(
            int CardID,
            int TemplateID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the bioentry reader templates status.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <returns><see cref="IList{BioEntryReaderTemplateStatus}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReaderTemplateStatus> BioEntryReaderTemplates_GeStatus(
            int CardID);

        /// <summary>
        /// Gets the bioentry reader templates status.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{IBioEntryReaderTemplateStatus}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderTemplateStatus>> BioEntryReaderTemplates_GeStatusAsync(
            int CardID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the cardholder templates list.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <returns><see cref="IList{BioEntryReaderTemplate}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReaderTemplate> BioEntryReaderTemplates_GetList(
            int CardID);

        /// <summary>
        /// Gets the cardholder templates list.
        /// </summary>
        /// <param name="CardID">The cardholder identifier.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{BioEntryReaderTemplate}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderTemplate>> BioEntryReaderTemplates_GetListAsync(
            int CardID,
            CancellationToken ct = default);

        /// <summary>
        /// Gets the list of bioentry reader templates to be deleted.
        /// </summary>
        /// <returns><see cref="IList{BioEntryReaderTemplate}"/> container.</returns>
        IList<Models.MillenniumNet.BioEntryReaderTemplate> BioEntryReaderTemplates_GetListToDelete();

        /// <summary>
        /// Gets the list of bioentry reader templates to be deleted.
        /// </summary>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        /// <returns>An asynchronous container for <see cref="IList{BioEntryReaderTemplate}"/> container.</returns>
        Task<IList<Models.MillenniumNet.BioEntryReaderTemplate>> BioEntryReaderTemplates_GetListToDeleteAsync(
            CancellationToken ct = default);
    }
}
