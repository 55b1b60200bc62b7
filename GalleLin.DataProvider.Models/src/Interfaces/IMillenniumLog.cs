using GalleLin.DataProvider.Interfaces.MillenniumLog;

namespace GalleLin.DataProvider.Interfaces
{
    /// <summary>
    /// Log database of one company: every per-table log interface together with the database
    /// switch of ICustomerDatabase. MillenniumLogContext implements it.
    /// </summary>
    public interface IMillenniumLog : ICustomerDatabase, IAlarmHistory, IAlarms, ICardholderAccessHistory, IEventCategories, IEventTypes,
        IEvents, IHistoricalLogs, ILogFiles, IRebuldIndexes, IObjectTypes, IRoutings, ITenants, IDashboard, IReports, ILogDatabases, IActiveCards
    {
        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Models.MillenniumLog.OperatorHistoryByDate>> GetOperatorHistory(DateTime StartDate, DateTime EndDate, string[] operators, string[] tenants);
    }
}
