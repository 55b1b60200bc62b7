/*
 * Contract for forwarding command batches to controllers and reacting to companies being added or
 * deleted.
 */
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IControllerManager : IVersions
    {
        Task SendCommandMessage(CommandMessage[] commands);
        Task CompanyDeleted(int CompanyID);
        Task CompanyAdded(int CompanyID);
    }
}
