/*
 * Defines the CSV layout for DahuaCameraCarDownload records as five columns in a fixed order with
 * header names. The three text columns pass through TrimmedTextConverter, so their values are
 * capped in length when written.
 */
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using System;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.Dahua.Services;

namespace GalleLin.ExTasks.Dahua.Models
{
    class DahuaCameraCarDownloadMap : ClassMap<DahuaCameraCarDownload>
    {
        public DahuaCameraCarDownloadMap()
        {
            // Index fixes the column position and Name sets the header. The two dates use
            // CsvHelper's default conversion, with no length cap.
            Map(m => m.ActivationDate, true)
                .Index(0)
                .Name("Start Time");
            Map(m => m.ExpirationDate, true)
                .Index(1)
                .Name("End Time");
            Map(m => m.CardNumber, true)
                .Index(2)
                .Name("Card No.")
                .TypeConverter(new TrimmedTextConverter(31));
            Map(m => m.OwnerName, true)
                .Index(3)
                .Name("Owner Name")
                .TypeConverter(new TrimmedTextConverter(90));
            Map(m => m.LicensePlate, true)
                .Index(4)
                .Name("Plate No.")
                .TypeConverter(new TrimmedTextConverter(24));
        }
    }
}
