/*
 * Manages controllers: add, list, update, delete with a check beforehand, and validation of the
 * name and of the IP address with an optional port. Each blocking member is paired with a Task
 * form whose last parameter is an optional CancellationToken.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
  public interface IAssaAbloyControllers
  {
    /// <summary>
    /// Returns an AssaAbloyController, while AssaAbloyControllers_Update returns nothing.
    /// </summary>
    AssaAbloyController AssaAbloyControllers_Add(AssaAbloyController controller);
    IList<string> AssaAbloyControllers_CheckDelete(int ID);
    void AssaAbloyControllers_Delete(int ID);
    /// <summary>
    /// Has two optional, independent filters, ID and OperatorID, both defaulting to null.
    /// </summary>
    IList<AssaAbloyController> AssaAbloyControllers_GetList(int? ID = null, int? OperatorID = null);
    void AssaAbloyControllers_Update(AssaAbloyController controller);
    bool AssaAbloyControllers_ValidateName(string Name, int? ID = null);
    /// <summary>
    /// IPPort is a short?, so when set it holds values from -32768 to 32767. IPPort and ID are both
    /// optional, so giving ID without a port needs the named form ID: value.
    /// </summary>
    bool AssaAbloyControllers_ValidateIpAddress(string IPPAddress, short? IPPort = null, int? ID = null);

    Task<AssaAbloyController> AssaAbloyControllers_AddAsync(AssaAbloyController controller, System.Threading.CancellationToken ct = default);
    Task<IList<string>> AssaAbloyControllers_CheckDeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task AssaAbloyControllers_DeleteAsync(int ID, System.Threading.CancellationToken ct = default);
    Task<IList<AssaAbloyController>> AssaAbloyControllers_GetListAsync(int? ID = null, int? OperatorID = null, System.Threading.CancellationToken ct = default);
    Task AssaAbloyControllers_UpdateAsync(AssaAbloyController controller, System.Threading.CancellationToken ct = default);
    Task<bool> AssaAbloyControllers_ValidateNameAsync(string Name, int? ID = null, System.Threading.CancellationToken ct = default);
    /// <summary>
    /// Same parameters as the blocking form plus ct last. A token passed without port or ID must be
    /// named, as in ct: token.
    /// </summary>
    Task<bool> AssaAbloyControllers_ValidateIpAddressAsync(string IPPAddress, short? IPPort = null, int? ID = null, System.Threading.CancellationToken ct = default);
  }
}
