/*
 * Streams historical log rows out of an XML reader, building one HistoricalLogRowReport per "Log"
 * element from its named child elements and passing each kept row through the normalizer. Reading
 * is lazy: nothing is read until the caller enumerates, and a row is yielded only when the next
 * "Log" element starts or the input ends, so the reader must stay open for the whole enumeration.
 * Object type, object ID and hardware type are checked as soon as their field is read, and a
 * failing row is dropped at once. The date and time check waits until the row is complete.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;

namespace GalleLin.ReportServerCommon.Services;

internal static class HistoricalLogRowReader
{
    public static IEnumerable<HistoricalLogRowReport> FilterAndRead(XmlReader source, IHistoricalLogRowNormalizer normalizer, HistoryReportFilter filter)
    {
        // This is null when the filter gives no IDs, and an empty set is treated the same way
        // below, because the ObjectID check also requires Any().
        var objectIDs = filter.ObjectIDs?.ToHashSet();
        var objectTypes = filter.GetObjectTypes().ToHashSet();
        // A row is kept when its DateAdd lies in the range (from included, to not, as
        // HistoricalLog_Search keeps the database rows); when the range is not inclusive, its time
        // of day must also lie in the daily window, so 08:00 to 17:00 keeps a 09:30 event on any
        // date of the range. A window whose end is earlier than its start, such as 22:00 to 06:00,
        // matches nothing.
        bool Kept(HistoricalLogRowReport row) => row.DateAdd >= filter.DateTimeRangeFrom && row.DateAdd < filter.DateTimeRangeTo
            && (filter.DateTimeRangeIsInclusive
                || (row.LocalTime.TimeOfDay >= filter.DateTimeRangeFrom.TimeOfDay && row.LocalTime.TimeOfDay <= filter.DateTimeRangeTo.TimeOfDay));
        // This holds the row being built. It is null before the first "Log" and after a filter has
        // dropped the current row, and in both cases every field case below skips its value until
        // the next "Log" starts a fresh row.
        HistoricalLogRowReport historicalLogRow = null;
        while (source.Read())
        {
            // Only start tags matter here, so text, end tags and whitespace are passed over. Each
            // field case reads its own text by calling Read once more.
            if (source.NodeType != XmlNodeType.Element)
                continue;
            // Element names are matched exactly and case-sensitively, and any name not listed here
            // is ignored.
            switch (source.Name)
            {
                case "Log":
                    // A non-null row here has passed every filter checked so far.
                    if (historicalLogRow != null && Kept(historicalLogRow))
                        yield return normalizer.Normalize(historicalLogRow);

                    // LocalTimeOffset is taken from the filter, not from the XML, so every row
                    // carries the filter's offset.
                    historicalLogRow = new HistoricalLogRowReport
                    {
                        LocalTimeOffset = filter.TimezoneOffset
                    };
                    break;
                case "ID":
                    // Read moves to the element's text node, whose Value holds the field. Every
                    // field case below opens with this same step.
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ID = Converter.ToInt32(source.Value, 0);
                    break;
                case "EventCategoryID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.EventCategoryID = Converter.ToEnum<EventStateIDs>(source.Value);
                    break;
                case "EventID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.EventID = Converter.ToInt32(source.Value, 0);
                    break;
                case "EventName":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    // Text fields are trimmed, so padding around values in the XML does not reach
                    // the report.
                    historicalLogRow.EventName = source.Value.Trim();
                    break;
                case "OriginTypeID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.OriginTypeID = Converter.ToEnum<ObjectType>(source.Value);
                    break;
                case "OriginID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.OriginID = Converter.ToInt32(source.Value, 0);
                    break;
                case "OriginName":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.OriginName = source.Value.Trim();
                    break;
                case "ObjectTypeID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ObjectTypeID = Converter.ToEnum<ObjectType>(source.Value);
                    // An empty type set turns this check off. Otherwise a row of any other type is
                    // dropped here, and the row's remaining fields are then skipped.
                    if (objectTypes != null && objectTypes.Any() && !objectTypes.Contains(historicalLogRow.ObjectTypeID))
                        historicalLogRow = null;
                    break;
                case "ObjectID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ObjectID = Converter.ToInt32(source.Value, 0);
                    // For example, with IDs {5, 9} a row whose ObjectID is 7 is dropped, while
                    // with no IDs every row passes this check.
                    if (objectIDs != null && objectIDs.Any() && !objectIDs.Contains(historicalLogRow.ObjectID))
                        historicalLogRow = null;
                    break;
                case "ObjectName":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ObjectName = source.Value.Trim();
                    break;
                case "EncodedCardNumber":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.EncodedCardNumber = Converter.ToInt64(source.Value, 0L);
                    break;
                case "FacilityCode":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.FacilityCode = Converter.ToInt16(source.Value, 0);
                    break;
                case "ParentInfo":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ParentInfo = source.Value.Trim();
                    break;
                case "AdditionalInfo":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.AdditionalInfo = source.Value.Trim();
                    break;
                case "HardwareTypeID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.HardwareTypeID = Converter.ToEnum<HardwareType>(source.Value);
                    // HardwareType.None in the filter turns this check off, and any other value
                    // keeps only rows of exactly that hardware type.
                    if (filter.HardwareType != HardwareType.None && historicalLogRow.HardwareTypeID != filter.HardwareType)
                        historicalLogRow = null;
                    break;
                case "DateAdd":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    // Kept tests DateAdd only when the row is emitted, so it does not matter where
                    // DateAdd appears among the child elements.
                    historicalLogRow.DateAdd = Converter.ToDateTime(source.Value, PublicConst.FakeDate);
                    break;
                case "EventTimeOffset":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.EventTimeOffset = Converter.ToInt16(source.Value, 0);
                    break;
                case "ServerTimeOffset":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.ServerTimeOffset = Converter.ToInt16(source.Value, 0);
                    break;
                case "AlarmID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.AlarmID = Converter.ToInt32(source.Value, 0);
                    break;
                case "AlarmStateID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.AlarmStateID = Converter.ToEnum<AlarmState>(source.Value);
                    break;
                case "Acknowlegements":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.Acknowlegements = Converter.ToByte(source.Value, 0);
                    break;
                case "AckCount":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.AckCount = Converter.ToByte(source.Value, 0);
                    break;
                case "CameraID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.CameraID = Converter.ToInt32(source.Value, 0);
                    break;
                case "MgiClipID":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    historicalLogRow.MgiClipID = Converter.ToInt32(source.Value, 0);
                    break;
                case "IsAlarm":
                    if (historicalLogRow == null || !source.Read())
                        break;
                    // Only the integer 1 counts as an alarm, so 0, 2 or any other number gives
                    // false.
                    historicalLogRow.IsAlarm = Converter.ToInt32(source.Value, 0) == 1;
                    break;
                case "Tenants":
                    // An empty Tenants element leaves the list as it was instead of clearing it.
                    if (historicalLogRow == null || !source.Read() || string.IsNullOrEmpty(source.Value)) 
                        break;
                    
                    // Clearing first makes a repeated Tenants element replace the list rather than
                    // add to it.
                    historicalLogRow.Tenants.Clear();
                    // The text is split on commas, empty pieces are removed and pieces for which
                    // TryParseInt32 returns null are skipped. For example, "3,,7" gives [3, 7].
                    historicalLogRow.Tenants.AddRange(source.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(t => Converter.TryParseInt32(t)).Where(x => x is not null).Select(x => x.Value));
                    break;
            }
        }

        // The last row has no following "Log" to trigger its output, so it is emitted here using
        // the same rule.
        if (historicalLogRow != null && Kept(historicalLogRow))
            yield return normalizer.Normalize(historicalLogRow);
    }
}
