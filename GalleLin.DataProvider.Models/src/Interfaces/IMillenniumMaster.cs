using GalleLin.DataProvider.Interfaces.MillenniumMaster;

namespace GalleLin.DataProvider.Interfaces
{
    /// <summary>
    /// Master database: the company list, the communicators and the Tableau reports.
    /// MillenniumMasterContext implements it; it has no database switch of its own.
    /// </summary>
    public interface IMillenniumMaster : ICommonDb, ICommunicators, ICompanies, ITableauReport
    {
    }
}
