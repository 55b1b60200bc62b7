using CsvHelper;
using CsvHelper.Configuration;

namespace GalleLin.ExTasks.Tableau.Common.Server;

public interface ICsvWriterConfiguratior
{
    /// <summary>
    /// Settings are needed when the writer is created; Configure then runs on the created writer.
    /// </summary>
    CsvConfiguration GetConfiguration();
    void Configure(CsvWriter csvWriter);
}
