/*
 * Reports a component's version asynchronously.
 */
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IVersion
    {
        Task<ComponentVersion> GetVersion();

    }
}
