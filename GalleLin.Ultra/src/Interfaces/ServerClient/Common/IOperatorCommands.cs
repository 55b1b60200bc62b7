/*
 * Lists operator commands, with an optional SessionID, and sends them one at a time or in batches;
 * GetResult returns an OperatorCommandResult for a CommandMessage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IOperatorCommands
    {
        Task<List<OperatorCommand>> GetList(string SessionID = null, CancellationToken token = default);
        /// <summary>
        /// The parameters dictionary defaults to null, so it can be left out.
        /// </summary>
        Task SendOperatorCommand(CommandMessage message, IDictionary<string, string> parameters = null, CancellationToken token = default);
        /// <summary>
        /// Differs from SendOperatorCommandMultiply below: this takes one CommandMessageMultiply,
        /// while that takes a sequence of CommandMessage.
        /// </summary>
        Task SendMultiplyOperatorCommand(CommandMessageMultiply message, CancellationToken token = default);
        Task SendOperatorCommandMultiply(IEnumerable<CommandMessage> messages, CancellationToken token = default);
        Task<OperatorCommandResult> GetResult(CommandMessage message, CancellationToken token = default);

    }
}
