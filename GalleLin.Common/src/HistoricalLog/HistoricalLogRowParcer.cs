/*
 * Turns an XML stream of log records into HistoricalLogRow objects lazily, as the caller
 * enumerates. Each Log element opens a new row and hands the previous one to the caller, and every
 * recognised field element after it fills that row from its text content. Unknown elements are
 * passed over. The reader belongs to the caller and advances only during enumeration, so it can be
 * walked once. A flag carries over to the next loop pass when reading an empty field has already
 * landed on the following element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GalleLin.Common.HistoricalLog;


namespace GalleLin.Common.HistoricalLog
{
    public static class HistoricalLogRowParcer
    {
        /// <summary>
        /// Reads until the reader reports no more nodes. The row still open then is yielded after
        /// the loop, so a stream with N Log elements yields N rows, and one with none yields
        /// nothing. localTimeOffset is copied onto every row.
        /// </summary>
        public static IEnumerable<HistoricalLogRow> HistoricalLogRow(this XmlReader source, int? localTimeOffset = null)
        {
            // Stays null until the first Log element, so field elements before it are ignored:
            // each case tests curRow before calling Read and so consumes no node.
            HistoricalLogRow curRow = null;
            // Set when an empty field's read has already moved onto the next element, which must
            // then be handled without another Read.
            bool reread = false;
            while (reread || source.Read())
            {
                // True only for a self-closing field element such as <ID/> inside a row. Its case
                // still calls Read, which then lands on whatever node follows, possibly the next
                // field element. Non-empty elements and Log leave this false.
                bool fieldRead = source.NodeType == XmlNodeType.Element && source.IsEmptyElement
                    && curRow != null && source.Name != "Log";
                if (source.NodeType == XmlNodeType.Element)
                    switch (source.Name)
                    {
                        case "Log":
                            // A row counts as complete only when the next Log begins, so fields
                            // after a Log's end tag but before the next Log still go to the open
                            // row.
                            if (curRow != null)
                                yield return curRow;
                            curRow = new HistoricalLogRow();
                            curRow.LocalTimeOffset = localTimeOffset;
                            break;
                        case "ID":
                            // Read steps from the start tag to its text node, whose Value is the
                            // field content; for <ID>42</ID> the Value is "42".
                            if (curRow != null && source.Read())
                                curRow.ID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "EventCategoryID":
                            if (curRow != null && source.Read())
                                curRow.EventCategoryID = Converter.ToEnum<EventStateIDs>(source.Value);
                            break;
                        case "EventID":
                            if (curRow != null && source.Read())
                                curRow.EventID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "EventName":
                            if (curRow != null && source.Read())
                                curRow.EventName = source.Value.Trim();
                            break;
                        case "OriginTypeID":
                            if (curRow != null && source.Read())
                                curRow.OriginTypeID = Converter.ToEnum<ObjectType>(source.Value);
                            break;
                        case "OriginID":
                            if (curRow != null && source.Read())
                                curRow.OriginID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "OriginName":
                            if (curRow != null && source.Read())
                                curRow.OriginName = source.Value.Trim();
                            break;
                        case "ObjectTypeID":
                            if (curRow != null && source.Read())
                                curRow.ObjectTypeID = Converter.ToEnum<ObjectType>(source.Value);
                            break;
                        case "ObjectID":
                            if (curRow != null && source.Read())
                                curRow.ObjectID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "ObjectName":
                            if (curRow != null && source.Read())
                                curRow.ObjectName = source.Value.Trim();
                            break;
                        case "EncodedCardNumber":
                            if (curRow != null && source.Read())
                                curRow.EncodedCardNumber = Converter.ToInt64(source.Value, 0);
                            break;
                        case "FacilityCode":
                            if (curRow != null && source.Read())
                                curRow.FacilityCode = Converter.ToInt16(source.Value, 0);
                            break;
                        case "ParentInfo":
                            if (curRow != null && source.Read())
                                curRow.ParentInfo = source.Value.Trim();
                            break;
                        case "AdditionalInfo":
                            if (curRow != null && source.Read())
                                curRow.AdditionalInfo = source.Value.Trim();
                            break;
                        case "HardwareTypeID":
                            if (curRow != null && source.Read())
                                curRow.HardwareTypeID = Converter.ToEnum<HardwareType>(source.Value);
                            break;
                        case "DateAdd":
                            if (curRow != null && source.Read())
                                curRow.DateAdd = Converter.ToDateTime(source.Value, PublicConst.FakeDate);
                            break;
                        case "EventTimeOffset":
                            if (curRow != null && source.Read())
                                curRow.EventTimeOffset = Converter.ToInt16(source.Value, 0);
                            break;
                        case "ServerTimeOffset":
                            if (curRow != null && source.Read())
                                curRow.ServerTimeOffset = Converter.ToInt16(source.Value, 0);
                            break;
                        case "AlarmID":
                            if (curRow != null && source.Read())
                                curRow.AlarmID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "AlarmStateID":
                            if (curRow != null && source.Read())
                                curRow.AlarmStateID = Converter.ToEnum<AlarmState>(source.Value);
                            break;
                        case "Acknowlegements":
                            if (curRow != null && source.Read())
                                curRow.Acknowlegements = Converter.ToByte(source.Value, 0);
                            break;
                        case "AckCount":
                            if (curRow != null && source.Read())
                                curRow.AckCount = Converter.ToByte(source.Value, 0);
                            break;
                        case "CameraID":
                            if (curRow != null && source.Read())
                                curRow.CameraID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "MgiClipID":
                            if (curRow != null && source.Read())
                                curRow.MgiClipID = Converter.ToInt32(source.Value, 0);
                            break;
                        case "IsAlarm":
                            if (curRow != null && source.Read())
                                curRow.IsAlarm = Converter.ToInt32(source.Value, 0) == 1;
                            break;
                        case "Tenants":
                            if (curRow != null && source.Read())
                                if (!String.IsNullOrEmpty(source.Value))
                                {
                                    // Clearing first makes a later Tenants element in the same row
                                    // replace the earlier list instead of adding to it; an empty
                                    // value leaves the list as it was.
                                    curRow.Tenants.Clear();
                                    // For "3,,5" the split drops the empty middle entry and gives
                                    // [3, 5]. Entries for which TryParseInt32 returns null are
                                    // left out without stopping the rest.
                                    curRow.Tenants.AddRange(
                                        source.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                            .Select(t => Converter.TryParseInt32(t))
                                            .Where(x => x != null)
                                            .Select(x => x.Value)
                                        );
						        }
							break;
                        default:
                            // No Read was done for an unknown element, so the reader is still on
                            // it; leaving the flag set for an empty one would make the loop handle
                            // that same element again without end.
                            fieldRead = false;
                            break;
                    }
                // Skips the next Read only when the empty field's Read stopped on another element.
                // For <ID/><EventID>7</EventID> the reader is already on EventID, and a further
                // Read would pass over it. If whitespace or an end tag follows instead, the normal
                // Read resumes.
                reread = fieldRead && source.NodeType == XmlNodeType.Element;
            }
            // Releases the last row, which no following Log element is left to yield.
            if (curRow != null)
                yield return curRow;
        }
    }
    
}
