/*
 * Defines posting a SynchronizeRequest to a PBX URL, returning an integer result.
 */
using _2NPBX.Common;

namespace GalleLin.ExTasks.Intercom2N.Interfaces
{
    public interface ISendDataToPBX
    {
        Task<int> Send(string PBXUrl, SynchronizeRequest synchronizeRequest, CancellationToken token = default);
    }
}
