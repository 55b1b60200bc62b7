/*
 * Declares create, list, update and delete operations for Salto controllers in blocking and Async
 * forms. It also declares three checks: name validation, IP address validation and a pre-delete
 * query that returns strings.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoControllers
{
    /// <summary>
    /// Returns a SaltoController after adding the one passed in.
    /// </summary>
    SaltoController SaltoControllers_Add(SaltoController controller);
    Task<SaltoController> SaltoControllers_AddAsync(SaltoController controller, CancellationToken ct = default);

    void SaltoControllers_Delete(int ID);
    Task SaltoControllers_DeleteAsync(int ID, CancellationToken ct = default);

    /// <summary>
    /// Both filters are optional.
    /// </summary>
    IList<SaltoController> SaltoControllers_GetList(int? ID = null, int? OperatorID = null);
    Task<IList<SaltoController>> SaltoControllers_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

    void SaltoControllers_Update(SaltoController controller);
    Task SaltoControllers_UpdateAsync(SaltoController controller, CancellationToken ct = default);

    /// <summary>
    /// Name is required and ID is optional, matching the other _ValidateName methods.
    /// </summary>
    bool SaltoControllers_ValidateName(string Name, int? ID = null);
    Task<bool> SaltoControllers_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

    /// <summary>
    /// Takes the same required ID as SaltoControllers_Delete and returns a list of strings.
    /// </summary>
    IList<string> SaltoControllers_CheckDelete(int ID);
    Task<IList<string>> SaltoControllers_CheckDeleteAsync(int ID, CancellationToken ct = default);

    /// <summary>
    /// IPPort is a short, a signed 16-bit value that tops out at 32767. Port numbers from 32768 to
    /// 65535 therefore cannot be passed as their plain value. IPPort and ID are optional.
    /// </summary>
    bool SaltoControllers_ValidateIPAddress(string IPAddress, short? IPPort = null, int? ID = null);
    Task<bool> SaltoControllers_ValidateIPAddressAsync(string IPAddress, short? IPPort = null, int? ID = null, CancellationToken ct = default);
}
