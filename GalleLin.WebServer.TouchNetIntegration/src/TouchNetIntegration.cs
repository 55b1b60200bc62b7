/*
 * Implements the cardholder-preparation interface with a step that does nothing, so the imported
 * cardholder record passes through exactly as given.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.DataProvider.Interfaces;
using GalleLin.TouchNetCommon.Models;
using GalleLin.TouchNetCommon.Models.Interfaces;

namespace GalleLin.WebServer.TouchNetIntegration.ZalreDex;

public class TouchNetIntegration : ITouchNetPrepareCardholder
{
    public Task PrepareCardholderForTouchNetImport(int CompanyID, int OperatorID, IServiceProvider serviceProvider, IMillenniumNet millenniumNet, FullDetailsResponse touchNetCardholder, Cardholder cardholder)
    {
        // An already-completed task lets awaiting callers continue synchronously.
        return Task.CompletedTask;
    }
}
