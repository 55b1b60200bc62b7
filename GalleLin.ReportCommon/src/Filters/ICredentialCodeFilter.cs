/*
 * Exposes the array of credential codes chosen in a report filter.
 */
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon.Filters
{
    public interface ICredentialCodeFilter
    {
        CredentialCode[] CredentialCodes { get; }
    }
}
