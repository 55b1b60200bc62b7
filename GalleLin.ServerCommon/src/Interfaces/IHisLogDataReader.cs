/*
 * Reads historical log data for a time range from a log database or from a folder. Callbacks
 * configure the database command and receive rows through a data reader, or file content through
 * an XmlReader.
 */
using System;
using System.Threading.Tasks;
using System.Xml;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IHisLogDataReader
    {
        Task GetData(DateTime StartTime,
            DateTime EndTime,
            Action<IUltraDbCommand> ConfigureCommand,
            Action<IUltraDbDataReader> DataFromDb,
            Action<XmlReader> DataFromFile,
            string HistoricalLogDatabase,
            string HistoricalLogFolder,
            IServiceProvider serviceProvider);
    }
}
