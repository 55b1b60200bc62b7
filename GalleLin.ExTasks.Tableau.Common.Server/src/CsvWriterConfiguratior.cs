/*
 * Builds CsvHelper settings: invariant culture, semicolon delimiter and a header row, plus one
 * date-time text format that Configure registers for both DateTime and nullable DateTime on an
 * existing writer.
 */
using System;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System.Globalization;

namespace GalleLin.ExTasks.Tableau.Common.Server;

public class CsvWriterConfiguratior : ICsvWriterConfiguratior
{
    public void Configure(CsvWriter csvWriter)
    {
        // FFF drops trailing zero fraction digits, so half a second writes as .5 rather than .500.
        var dateFormat = new TypeConverterOptions { Formats = ["yyyy-MM-dd HH:mm:ss.FFF"] };
        csvWriter.Context.TypeConverterOptionsCache.AddOptions<DateTime>(dateFormat);
        csvWriter.Context.TypeConverterOptionsCache.AddOptions<DateTime?>(dateFormat);
    }

    public CsvConfiguration GetConfiguration()
    {
        return new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            HasHeaderRecord = true,
            Delimiter = ";"
        };
    }
}
