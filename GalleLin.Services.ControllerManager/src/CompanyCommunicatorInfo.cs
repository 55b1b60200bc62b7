/*
 * Holds one loaded communicator for a company: its hardware type, database name, the communicator
 * interface and a weak reference kept as LoadContext.
 */
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.ControllerManager;

public class CompanyCommunicatorInfo
{
    public int CompanyID { get; set; }
    public HardwareType HardwareType { get; set; }
    public WeakReference LoadContext { get; set; }
    public ICommunicator Interface { get; set; }
    public string DataBaseName { get; set; }
}
