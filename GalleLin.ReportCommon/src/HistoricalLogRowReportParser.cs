/*
 * Streams historical log rows out of an XmlReader as a lazy extension-method iterator. Each "Log"
 * element starts a new row. Each known child element then sets one field from the text node that
 * follows it, and the previous row is yielded when the next "Log" begins. The last row is yielded
 * after the reader runs out. Because the reader is forward-only and is consumed while enumerating,
 * the sequence can be read only once. The optional local time offset is copied onto every row.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GalleLin.Common;
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon
{
    public static class HistoricalLogRowReportParser
    {
        /// <summary>
        /// Получение списка объектов представляющих данные из поточного xml по историческим данным
        /// </summary>
        public static IEnumerable<HistoricalLogRowReport> HistoricalLogRowReport(this XmlReader source, int? localTimeOffset = null)
        {
            // The row being filled; it stays null until the first "Log" element, so field elements
            // before it are ignored.
            HistoricalLogRowReport historicalLogRow = null;
            while (source.Read())
            {
                // Only element starts choose a field; text nodes are read explicitly inside each
                // case, and end elements and whitespace are skipped.
                if (source.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                // Element names are matched exactly and case-sensitively; any name without a case
                // is skipped and its text is passed over on the next loop read.
                switch (source.Name)
                {
                    case "Log":
                        // The previous row is complete once the next "Log" opens, so it is yielded
                        // here before being replaced by a fresh row.
                        if (historicalLogRow != null)
                        {
                            yield return historicalLogRow;
                        }
                        historicalLogRow = new HistoricalLogRowReport();
                        historicalLogRow.LocalTimeOffset = localTimeOffset;
                        break;
                    case "ID":
                        // Each field case advances one node to reach the element's text; when
                        // there is no current row or the reader is at its end, the field is left
                        // unset.
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // Numeric, enum and date fields go through Converter, so how malformed or
                        // empty text is handled is decided there.
                        historicalLogRow.ID = Converter.ToInt32(source.Value);
                        break;
                    case "EventCategoryID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.EventCategoryID = Converter.ToEnum<EventStateIDs>(source.Value);
                        break;
                    case "EventID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.EventID = Converter.ToInt32(source.Value);
                        break;
                    case "EventName":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // String fields are trimmed, so leading and trailing whitespace or line
                        // breaks around the text do not reach the row.
                        historicalLogRow.EventName = source.Value.Trim();
                        break;
                    case "OriginTypeID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // OriginTypeID and ObjectTypeID are parsed into ObjectType, the same enum
                        // the report filters compare against for cardholder origins and elevator
                        // objects.
                        historicalLogRow.OriginTypeID = Converter.ToEnum<ObjectType>(source.Value);
                        break;
                    case "OriginID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.OriginID = Converter.ToInt32(source.Value);
                        break;
                    case "OriginName":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.OriginName = source.Value.Trim();
                        break;
                    case "ObjectTypeID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.ObjectTypeID = Converter.ToEnum<ObjectType>(source.Value);
                        break;
                    case "ObjectID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.ObjectID = Converter.ToInt32(source.Value);
                        break;
                    case "ObjectName":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.ObjectName = source.Value.Trim();
                        break;
                    case "EncodedCardNumber":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // The encoded card number is parsed as a 64-bit value, wider than the
                        // other integer ids.
                        historicalLogRow.EncodedCardNumber = Converter.ToInt64(source.Value);
                        break;
                    case "FacilityCode":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // Facility code and both time offsets are parsed as 16-bit values.
                        historicalLogRow.FacilityCode = Converter.ToInt16(source.Value);
                        break;
                    case "ParentInfo":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.ParentInfo = source.Value.Trim();
                        break;
                    case "AdditionalInfo":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.AdditionalInfo = source.Value.Trim();
                        break;
                    case "HardwareTypeID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.HardwareTypeID = Converter.ToEnum<HardwareType>(source.Value);
                        break;
                    case "DateAdd":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // PublicConst.FakeDate is passed to the conversion together with the
                        // element text.
                        historicalLogRow.DateAdd = Converter.ToDateTime(source.Value, PublicConst.FakeDate);
                        break;
                    case "EventTimeOffset":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.EventTimeOffset = Converter.ToInt16(source.Value);
                        break;
                    case "ServerTimeOffset":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.ServerTimeOffset = Converter.ToInt16(source.Value);
                        break;
                    case "AlarmID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.AlarmID = Converter.ToInt32(source.Value);
                        break;
                    case "AlarmStateID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.AlarmStateID = Converter.ToEnum<AlarmState>(source.Value);
                        break;
                    case "Acknowlegements":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // Acknowledgement fields are parsed as bytes, so values above 255 do not
                        // fit their type.
                        historicalLogRow.Acknowlegements = Converter.ToByte(source.Value);
                        break;
                    case "AckCount":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.AckCount = Converter.ToByte(source.Value);
                        break;
                    case "CameraID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.CameraID = Converter.ToInt32(source.Value);
                        break;
                    case "MgiClipID":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        historicalLogRow.MgiClipID = Converter.ToInt32(source.Value);
                        break;
                    case "IsAlarm":
                        if (historicalLogRow == null || !source.Read())
                        {
                            break;
                        }
                        // Only an integer value of exactly 1 gives true; 0, 2 or any other
                        // converted value gives false.
                        historicalLogRow.IsAlarm = Converter.ToInt32(source.Value) == 1;
                        break;
                    case "Tenants":
                        // An empty Tenants element leaves the row's existing tenant list
                        // untouched.
                        if (historicalLogRow != null && source.Read() && !string.IsNullOrEmpty(source.Value))
                        {
                            // Clearing first means a repeated Tenants element replaces the list
                            // instead of adding to it.
                            historicalLogRow.Tenants.Clear();
                            // Example: "3,,7" splits into "3" and "7" because empty entries are
                            // removed; any entry for which TryParseInt32 returns null is dropped,
                            // and the rest are added as ints.
                            historicalLogRow.Tenants.AddRange(
                                source.Value.Split(",", System.StringSplitOptions.RemoveEmptyEntries)
                                .Select(t => Converter.TryParseInt32(t))
                                .Where(x => x is not null)
                                .Select(x => x.Value)
                                );
                        }
                        break;
                }
            }
            // The final row has no following "Log" to trigger its yield, so it is emitted here; an
            // input with no "Log" element yields nothing.
            if (historicalLogRow != null)
            {
                yield return historicalLogRow;
            }
        }
    }
}
