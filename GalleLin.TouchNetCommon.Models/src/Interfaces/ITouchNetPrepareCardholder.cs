using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.TouchNetCommon.Models.Interfaces;

/// <summary>
/// Per-institution step run on a cardholder before a TouchNet import.
/// </summary>
public interface ITouchNetPrepareCardholder
{
    Task PrepareCardholderForTouchNetImport(int CompanyID, int OperatorID, IServiceProvider serviceProvider, IMillenniumNet millenniumNet, FullDetailsResponse touchNetCardholder, Cardholder cardholder);
}
