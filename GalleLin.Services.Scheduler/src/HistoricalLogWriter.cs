/*
 * Streams historical log records into an XML file. The constructor creates the file, overwriting
 * any existing one, writes an xml declaration and opens a HistoricalLog root element that stays
 * open while callers add records. Each Write overload appends one Log element for a different
 * record type, writing a fixed sequence of child elements and leaving out many that are null,
 * empty or zero. Close ends the root element and flushes and closes both the XmlWriter and the
 * StreamWriter beneath it, and Dispose calls Close if it has not run yet. Calls must therefore go:
 * constructor, any number of Write calls, then Close or Dispose.
 */
using System.Xml;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common.HistoricalLog;
using System;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Extensions.Configuration;
using GalleLin.Common;

namespace GalleLin.Services.Scheduler
{
    public class HistoricalLogWriter : IDisposable
    {
        /// <summary>
        /// Set once Dispose has run, so a repeated Dispose does nothing.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Set by Close, so Dispose can skip a second Close after the caller has already closed the
        /// file.
        /// </summary>
        private bool isWriterClosed;

        /// <summary>
        /// Wraps stream. Close sets both fields to null, so no Write may follow Close.
        /// </summary>
        private XmlWriter writer;
        private StreamWriter stream;

        /// <summary>
        /// Parameterless constructor that leaves both writers null; being private, it can only be
        /// called from inside this class.
        /// </summary>
        private HistoricalLogWriter()
        {
            this.writer = null;
            this.stream = null;
            this.isWriterClosed = false;
            this.isDisposed = false;
        }

        public HistoricalLogWriter(string filename)
        {
            // The false argument truncates an existing file instead of appending to it.
            this.stream = new StreamWriter(filename, false, Encoding.UTF8);
            // Indent puts each element on its own indented line.
            this.writer = XmlWriter.Create(this.stream, new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.Default
            });
            // Writes the XML declaration as a processing instruction named xml. It has to come
            // before the root element.
            this.writer.WriteProcessingInstruction("xml", "version=\"1.0\" standalone=\"yes\"");
            // The root element is left open here and is ended only by Close, so every Write call
            // nests its Log element inside it.
            this.writer.WriteStartElement("HistoricalLog");
        }

        /// <summary>
        /// Writes one record of the model type. ID, EventCategoryID, EventID, EventName,
        /// ObjectName, HardwareTypeID, DateAdd, both time offsets and Tenants are always written.
        /// The other elements appear only when their value is present and non-zero or non-empty.
        /// Enum-typed IDs are written as their integer values.
        /// </summary>
        public void Write(GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog line)
        {
            this.writer.WriteStartElement("Log");

            this.writer.WriteElementString("ID", line.ID.ToString());
            this.writer.WriteElementString("EventCategoryID", ((int)line.EventCategoryID).ToString());
            this.writer.WriteElementString("EventID", line.EventID.ToString());
            this.writer.WriteElementString("EventName", line.EventName);
            // OriginTypeID is nullable, and both null and zero leave the element out.
            if (line.OriginTypeID != null && line.OriginTypeID.Value != 0)
            {
                this.writer.WriteElementString("OriginTypeID", ((int)line.OriginTypeID.Value).ToString());
            }

            if (line.OriginID != null)
            {
                this.writer.WriteElementString("OriginID", line.OriginID.ToString());
            }
            if (!string.IsNullOrEmpty(line.OriginName))
            {
                this.writer.WriteElementString("OriginName", line.OriginName);
            }

            if (line.ObjectTypeID != 0)
            {
                this.writer.WriteElementString("ObjectTypeID", ((int)line.ObjectTypeID).ToString());
            }

            if (line.ObjectID != 0)
            {
                this.writer.WriteElementString("ObjectID", line.ObjectID.ToString());
            }

            // ObjectName is written unconditionally, unlike OriginName above.
            this.writer.WriteElementString("ObjectName", line.ObjectName);

            if (line.EncodedCardNumber != null)
            {
                this.writer.WriteElementString("EncodedCardNumber", line.EncodedCardNumber.ToString());
            }
            if (line.FacilityCode != null)
            {
                this.writer.WriteElementString("FacilityCode", line.FacilityCode.ToString());
            }

            if (!string.IsNullOrEmpty(line.ParentInfo))
            {
                this.writer.WriteElementString("ParentInfo", line.ParentInfo);
            }

            if (!string.IsNullOrEmpty(line.AdditionalInfo))
            {
                this.writer.WriteElementString("AdditionalInfo", line.AdditionalInfo);
            }

            this.writer.WriteElementString("HardwareTypeID", ((int)line.HardwareTypeID).ToString());

            // Seconds precision with a literal T separator, and no fractional seconds or time zone
            // offset. The T is not a format specifier, so it is copied as is.
            this.writer.WriteElementString("DateAdd", line.DateAdd.ToString("yyyy-MM-ddTHH:mm:ss"));

            this.writer.WriteElementString("EventTimeOffset", line.EventTimeOffset.ToString());
            this.writer.WriteElementString("ServerTimeOffset", line.ServerTimeOffset.ToString());

            // AlarmID and the counters below are written only when positive, so zero and negative
            // values are dropped. AlarmStateID is written for any non-zero value.
            if (line.AlarmID > 0)
            {
                this.writer.WriteElementString("AlarmID", line.AlarmID.ToString());
            }
            if (line.AlarmStateID != 0)
            {
                this.writer.WriteElementString("AlarmStateID", ((int)line.AlarmStateID).ToString());
            }

            if (line.AckCount > 0)
            {
                this.writer.WriteElementString("AckCount", line.AckCount.ToString());
            }
            if (line.Acknowlegements > 0)
            {
                this.writer.WriteElementString("Acknowlegements", line.Acknowlegements.ToString());
            }

            if (line.CameraID > 0)
            {
                this.writer.WriteElementString("CameraID", line.CameraID.ToString());
            }

            if (line.MellaTorClipID > 0)
            {
                // The MellaTorClipID value goes out under the element name MgiClipID, the same
                // name the HistoricalLogRow overload uses.
                this.writer.WriteElementString("MgiClipID", line.MellaTorClipID.ToString());
            }

            if (line.IsAlarm)
            {
                this.writer.WriteElementString("IsAlarm", "1");
            }

            // Blank or whitespace-only tenant text becomes the literal 0, so the Tenants element
            // is always present.
            if (string.IsNullOrWhiteSpace(line.Tenants))
            {
                this.writer.WriteElementString("Tenants", "0");
            }
            else
            {
                this.writer.WriteElementString("Tenants", line.Tenants);
            }

            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the smaller set of fields carried by operator history records, with no ID, type
        /// ID, alarm, camera or tenant elements. EventName, ObjectName, DateAdd and both offsets
        /// are always written.
        /// </summary>
        public void Write(OperatorHistoryByDate line)
        {
            this.writer.WriteStartElement("Log");

            this.writer.WriteElementString("EventName", line.EventName);

            if (!string.IsNullOrEmpty(line.OriginName))
            {
                this.writer.WriteElementString("OriginName", line.OriginName);
            }

            this.writer.WriteElementString("ObjectName", line.ObjectName);

            if (line.EncodedCardNumber != null)
            {
                this.writer.WriteElementString("EncodedCardNumber", line.EncodedCardNumber.ToString());
            }
            if (line.FacilityCode != null)
            {
                this.writer.WriteElementString("FacilityCode", line.FacilityCode.ToString());
            }

            if (!string.IsNullOrEmpty(line.AdditionalInfo))
            {
                this.writer.WriteElementString("AdditionalInfo", line.AdditionalInfo);
            }

            this.writer.WriteElementString("DateAdd", line.DateAdd.ToString("yyyy-MM-ddTHH:mm:ss"));

            this.writer.WriteElementString("EventTimeOffset", line.EventTimeOffset.ToString());
            this.writer.WriteElementString("ServerTimeOffset", line.ServerTimeOffset.ToString());

            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a HistoricalLogRow, leaving out more than the model overload does. Only ID,
        /// EventName, DateAdd and Tenants are unconditional. ObjectName is dropped when empty, card
        /// number and facility code must be positive, and the time offsets are dropped when zero.
        /// </summary>
        public void Write(HistoricalLogRow row)
        {
            this.writer.WriteStartElement("Log");

            this.writer.WriteElementString("ID", row.ID.ToString());
            if (row.EventCategoryID != 0)
            {
                this.writer.WriteElementString("EventCategoryID", ((int)row.EventCategoryID).ToString());
            }
            if (row.EventID > 0)
            {
                this.writer.WriteElementString("EventID", row.EventID.ToString());
            }
            this.writer.WriteElementString("EventName", row.EventName);
            if (row.OriginTypeID != 0)
            {
                this.writer.WriteElementString("OriginTypeID", ((int)row.OriginTypeID).ToString());
            }

            if (row.OriginID > 0)
            {
                this.writer.WriteElementString("OriginID", row.OriginID.ToString());
            }
            if (!string.IsNullOrEmpty(row.OriginName))
            {
                this.writer.WriteElementString("OriginName", row.OriginName);
            }

            if (row.ObjectTypeID != 0)
            {
                this.writer.WriteElementString("ObjectTypeID", ((int)row.ObjectTypeID).ToString());
            }
            if (row.ObjectID > 0)
            {
                this.writer.WriteElementString("ObjectID", row.ObjectID.ToString());
            }
            if (!string.IsNullOrEmpty(row.ObjectName))
            {
                this.writer.WriteElementString("ObjectName", row.ObjectName);
            }
            if (row.EncodedCardNumber > 0)
            {
                this.writer.WriteElementString("EncodedCardNumber", row.EncodedCardNumber.ToString());
            }
            if (row.FacilityCode > 0)
            {
                this.writer.WriteElementString("FacilityCode", row.FacilityCode.ToString());
            }

            if (!string.IsNullOrEmpty(row.ParentInfo))
            {
                this.writer.WriteElementString("ParentInfo", row.ParentInfo);
            }

            if (!string.IsNullOrEmpty(row.AdditionalInfo))
            {
                this.writer.WriteElementString("AdditionalInfo", row.AdditionalInfo);
            }

            if (row.HardwareTypeID != 0)
            {
                this.writer.WriteElementString("HardwareTypeID", ((int)row.HardwareTypeID).ToString());
            }

            this.writer.WriteElementString("DateAdd", row.DateAdd.ToString("yyyy-MM-ddTHH:mm:ss"));
            if (row.EventTimeOffset != 0)
            {
                this.writer.WriteElementString("EventTimeOffset", row.EventTimeOffset.ToString());
            }
            if (row.ServerTimeOffset != 0)
            {
                this.writer.WriteElementString("ServerTimeOffset", row.ServerTimeOffset.ToString());
            }
            if (row.AlarmID > 0)
            {
                this.writer.WriteElementString("AlarmID", row.AlarmID.ToString());
            }
            if (row.AlarmStateID != 0)
            {
                this.writer.WriteElementString("AlarmStateID", ((int)row.AlarmStateID).ToString());
            }

            if (row.AckCount > 0)
            {
                this.writer.WriteElementString("AckCount", row.AckCount.ToString());
            }
            if (row.Acknowlegements > 0)
            {
                this.writer.WriteElementString("Acknowlegements", row.Acknowlegements.ToString());
            }

            if (row.CameraID > 0)
            {
                this.writer.WriteElementString("CameraID", row.CameraID.ToString());
            }

            if (row.MgiClipID > 0)
            {
                this.writer.WriteElementString("MgiClipID", row.MgiClipID.ToString());
            }

            if (row.IsAlarm)
            {
                this.writer.WriteElementString("IsAlarm", "1");
            }

            // Tenants are joined with commas. For example, the values 3 and 7 give 3,7, and an
            // empty collection gives an empty element.
            this.writer.WriteElementString("Tenants", string.Join(",", row.Tenants));

            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Always takes the disposing path. The class has no finalizer, so a writer that is never
        /// closed or disposed leaves the root element unclosed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Ends the root element, then flushes and closes the XmlWriter before the StreamWriter it
        /// writes into, so buffered XML reaches the stream before the file is closed. Call it at
        /// most once, since it clears both fields.
        /// </summary>
        public void Close()
        {
            this.writer.WriteEndElement();
            this.writer.Flush();
            // Closing an XmlWriter made over a TextWriter does not close that TextWriter unless
            // CloseOutput is set, so the stream is closed separately below.
            this.writer.Close();
            this.isWriterClosed = true;
            this.stream.Flush();
            this.stream.Close();
            this.stream.Dispose();
            this.stream = null;
            this.writer = null;
        }

        /// <summary>
        /// With disposing true, closes the file unless Close already ran. With false, it only marks
        /// the object as disposed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (!isWriterClosed)
                    {
                        this.Close();
                    }
                }
            }
            this.isDisposed = true;
        }
    }
}
