/*
 * One asynchronous call returning a sequence of DCDInput, with an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.DCD;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

public interface IInputOutputs
{
    Task<IEnumerable<DCDInput>> GetInputs(CancellationToken token = default);
}
