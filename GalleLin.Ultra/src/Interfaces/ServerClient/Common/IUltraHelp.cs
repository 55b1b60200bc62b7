/*
 * Sends a question string and returns an UltraHelp answer; the token is optional.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IUltraHelp
    {
        Task<UltraHelp> GetAnswer(string Question, CancellationToken token = default);
    }
}
