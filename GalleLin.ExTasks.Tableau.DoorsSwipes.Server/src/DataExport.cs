/*
 * Exports access-control events for a time window to a temporary CSV file and returns its path, or
 * an empty string when the start or end filter is missing. GetData builds a command callback that
 * picks a SQL Server or PostgreSQL query by connection type, then hands it to the historical-log
 * reader with two row callbacks: one for database rows and one for XML content. Both callbacks map
 * their source to Model through one of the Get overloads and append one CSV record per row. The
 * header is written before any rows, so it is always the first line.
 */
using CsvHelper;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.DataContracts;
using GalleLin.Common.HistoricalLog;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ExTasks.Tableau.Common.Server;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Tableau.DoorsSwipes.Server
{
    public class DataExport : IDataExport
    {
        public string TemplateFileName => "DoorsSwipes.twbx";

        public async Task<string> GetData(IServiceProvider serviceProvider, int CompanyID, Dictionary<string, string> FilterData, string HistoricalLogDatabase, string HistoricalLogFolder)
        {
            // Both bounds are required; without either key no file is created and the caller gets
            // an empty string.
            if (!FilterData.ContainsKey("StartTime") || !FilterData.ContainsKey("EndTime"))
                return string.Empty;

            // Today's date and the current time are passed to the conversion along with each
            // filter value.
            var StartTime = FilterData["StartTime"].ToDateTime(DateTime.Today);
            var EndTime = FilterData["EndTime"].ToDateTime(DateTime.Now);
            // The T-SQL text is assigned first and replaced only when the connection is Npgsql.
            // Both dialects keep the same column aliases, so the mapping in Get works for either
            // one. For object type 17 the name gets the facility code and card number appended:
            // name X, code 12 and card 3456 give "X (12-3456)". With no code it gives "X (3456)",
            // and with no card it stays "X". EventTime is DateAdd minus ServerTimeOffset plus
            // TimeOffset, in minutes: 10:00 with offsets 60 and 120 gives 11:00.
            Action<IUltraDbCommand> OnCreateCommand = (cmd) =>
            {
                cmd.CommandText =
@"select
ec.Name as EventCategory,
ISNULL(e.CustomText, et.EventText) AS EventName, 
'' as CustomText,
isnull(ot2.Name, '') as OriginTypeName,
isnull(e.OriginID, 0) as OriginID,
ISNULL(e.OriginName, '') AS OriginName, 
ot.Name as ObjectType,
e.ObjectID,
case when e.ObjectTypeID = 17 then e.ObjectName  + isnull(' ('+ isnull(cast(e.[FacilityCode] as varchar(50)) + '-', '') + cast(e.[EncodedCardNumber] as varchar(50)) + ')','') 
		else e.ObjectName end as ObjectName,
isnull(e.EncodedCardNumber, 0) as EncodedCardNumber,
isnull(e.FacilityCode, 0) as FacilityCode,
dateadd(mi, e.TimeOffset, dateadd(mi, -1* e.ServerTimeOffset, e.DateAdd)) as EventTime

from Events e inner join
EventCategories ec on ec.ID = e.EventCategoryID inner join
EventTypes et on et.EventCategoryID = e.EventCategoryID and et.EventID = e.EventID inner join
ObjectTypes ot on ot.ID = e.ObjectTypeID inner join
ObjectTypes ot2 on ot2.ID = e.OriginTypeID inner join
HardwareTypes h on h.ID = e.HardwareTypeID
where e.EventCategoryID = 5
and e.DateAdd between @StartDate and @EndDate";
                // On PostgreSQL (Ultra:ServerType PostgreSql) the same query in its dialect.
                if (cmd.Connection is Npgsql.NpgsqlConnection)
                    cmd.CommandText =
@"select
ec.name as ""EventCategory"",
coalesce(e.customtext, et.eventtext) as ""EventName"",
'' as ""CustomText"",
coalesce(ot2.name, '') as ""OriginTypeName"",
coalesce(e.originid, 0) as ""OriginID"",
coalesce(e.originname, '') as ""OriginName"",
ot.name as ""ObjectType"",
e.objectid as ""ObjectID"",
case when e.objecttypeid = 17 then e.objectname || coalesce(' (' || coalesce(cast(e.facilitycode as varchar(50)) || '-', '') || cast(e.encodedcardnumber as varchar(50)) || ')', '')
		else e.objectname end as ""ObjectName"",
coalesce(e.encodedcardnumber, 0) as ""EncodedCardNumber"",
coalesce(e.facilitycode, 0) as ""FacilityCode"",
e.dateadd - make_interval(mins => e.servertimeoffset) + make_interval(mins => e.timeoffset) as ""EventTime""

from events e inner join
eventcategories ec on ec.id = e.eventcategoryid inner join
eventtypes et on et.eventcategoryid = e.eventcategoryid and et.eventid = e.eventid inner join
objecttypes ot on ot.id = e.objecttypeid inner join
objecttypes ot2 on ot2.id = e.origintypeid inner join
hardwaretypes h on h.id = e.hardwaretypeid
where e.eventcategoryid = 5
and e.dateadd between @StartDate and @EndDate";
                // Parameters are added after the dialect is chosen, so both query texts bind
                // @StartDate and @EndDate. BETWEEN includes both bounds.
                cmd
                .WithSqlParam("StartDate", DbType.DateTime, StartTime)
                .WithSqlParam("EndDate", DbType.DateTime,  EndTime);
            };

            // This method does not delete the temp file; it only returns the path.
            var filename = Path.GetTempFileName();

            using var scope = serviceProvider.CreateScope();

            var hisLogDataReader = scope.ServiceProvider.GetRequiredService<IHisLogDataReader>();
            var csvConfig = scope.ServiceProvider.GetRequiredService<ICsvWriterConfiguratior>();

            // The using declarations dispose the writers when the method exits, which flushes the
            // CSV before the caller opens the file.
            using var writer = new StreamWriter(filename);
            using var csv = new CsvWriter(writer, csvConfig.GetConfiguration());

            csvConfig.Configure(csv);

            // NextRecord ends the header row, so the first record starts on its own line.
            csv.WriteHeader<Model>();

            csv.NextRecord();

            // Every record is followed by NextRecord, so each event is written as one line.
            await hisLogDataReader.GetData(StartTime, EndTime, OnCreateCommand, (rd) =>
            {
                csv.WriteRecord(Get(rd));
                csv.NextRecord();
            },
            (xml) => 
            {
                var reader = xml.HistoricalLogRow();
                // XML rows are filtered in memory: they must fall after StartTime and up to and
                // including EndTime, and be in the access-control category.
                foreach (var rd in reader.Where(u => u.DateAdd > StartTime && u.DateAdd <= EndTime && u.EventCategoryID == EventStateIDs.AccessControl))
                {
                    csv.WriteRecord(Get(rd));
                    csv.NextRecord();
                }
            }, 
            HistoricalLogDatabase, HistoricalLogFolder, scope.ServiceProvider)
            .ConfigureAwait(false);

            return filename;
        }

        /// <summary>
        /// Reads the columns by their query aliases. CustomText is not read, so it keeps its empty
        /// default.
        /// </summary>
        private Model Get(IUltraDbDataReader reader)
        {
            return new Model()
            {
                EventCategory = reader.GetString("EventCategory"),
                EventName = reader.GetString("EventName"),
                OriginTypeName = reader.GetString("OriginTypeName"),
                OriginID = reader.GetInt32("OriginID"),
                OriginName = reader.GetString("OriginName"),
                ObjectType = reader.GetString("ObjectType"),
                ObjectID = reader.GetInt32("ObjectID"),
                ObjectName = reader.GetString("ObjectName"),
                EncodedCardNumber = reader.GetInt64("EncodedCardNumber"),
                FacilityCode = reader.GetInt16("FacilityCode"),
                EventTime = reader.GetDateTime("EventTime")
            };
        }

        /// <summary>
        /// Category and origin-type names come from the description attributes of the row's enum
        /// values, not from the lookup tables the SQL joins.
        /// </summary>
        private Model Get(HistoricalLogRow row)
        {
            return new Model()
            {
                EventCategory = row.EventCategoryID.GetDescriptionAttribute(),
                EventName = row.EventName,
                OriginTypeName = row.OriginTypeID.GetDescriptionAttribute(),
                OriginID = row.OriginID,
                OriginName = row.OriginName,
                ObjectType = row.ObjectType,
                ObjectID = row.ObjectID,
                ObjectName = row.ObjectName,
                EncodedCardNumber = row.EncodedCardNumber,
                FacilityCode = row.FacilityCode,
                EventTime = row.EventDate.DateTime
            };
        }
    }

    /// <summary>
    /// One CSV record. Its string properties default to empty, so unset values are written as empty
    /// fields.
    /// </summary>
    public class Model
    {
        public string EventCategory { get; set; } = string.Empty;

        public string EventName { get; set; } = string.Empty;

        public string CustomText { get; set; } = string.Empty;

        public string OriginTypeName { get; set; } = string.Empty;
        public int OriginID { get; set; }
        public string OriginName { get; set; } = string.Empty;

        public string ObjectType { get; set; } = string.Empty;
        public int ObjectID { get; set; }
        public string ObjectName { get; set; } = string.Empty;

        public long EncodedCardNumber { get; set; }

        public short FacilityCode { get; set; }

        public DateTime EventTime { get; set; }
    }
}
