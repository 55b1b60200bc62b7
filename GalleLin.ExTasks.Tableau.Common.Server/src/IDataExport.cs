/*
 * Contract for an export that returns its data as a string per company and string filters,
 * alongside a template file name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalleLin.ExTasks.Tableau.Common.Server;

public interface IDataExport
{
    Task<string> GetData(IServiceProvider serviceProvider, int CompanyID, Dictionary<string, string> FilterData, string HistoricalLogDatabase, string HistoricalLogFolder);

    string TemplateFileName { get; }
}
