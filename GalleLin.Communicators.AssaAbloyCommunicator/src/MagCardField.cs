/*
 * Sends magnetic-card field settings to card readers. GetList reads field definitions from the
 * database, GetItem picks one by ID, and Modify turns it into a SETCONFIGPARAM device-specific
 * command with four config parameters for a single reader. Update runs this for every reader to
 * download that uses a given field ID and reports per-reader progress and failures through the DSR
 * event channel. Readers whose type is not one of the magnetic types are skipped.
 */
using GalleLin.AssaAbloyWrapper.AccessControl;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using static GalleLin.Common.EventStateValue.AssaAbloyController;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    internal class MagCardField
    {
        public class Item
        {
            public int ID;
            public string Name;
            public bool Enabled;
            public byte OffsetPosition;
            public byte Length;
            public bool Separator;
            public byte Filelds;
        }

        public static void Modify(Dsr dsr, Reader.Item reader, IEnumerable<Item> mapMagCardField)
        {
            if (!IsMagCard(reader))
                return;

            var field = GetItem(reader.MagCardField, mapMagCardField);
            // A disabled field is handled like an unknown ID, for which GetItem returns a default
            // Item. Either way the reader receives zeros with separator "0" instead of the field's
            // values.
            if (!field.Enabled)
                field = new Item { ID = -1 };

            var cmd = new DeviceSpecificCommandType();
            cmd.commandName = "SETCONFIGPARAM";

            var payload = new CommandPayload();
            // All four parameters go in one payload, each with its type tag. Byte values are sent
            // as decimal text, so for example Length 16 becomes "16".
            payload.Items.Add(new ConfigItem { Command = 141, Param = new ParamValue() { Type = "BOOL", Value = field.Separator ? "1" : "0" } });
            payload.Items.Add(new ConfigItem { Command = 142, Param = new ParamValue() { Type = "U8", Value = field.Filelds.ToString() } });
            payload.Items.Add(new ConfigItem { Command = 143, Param = new ParamValue() { Type = "U8", Value = field.OffsetPosition.ToString() } });
            payload.Items.Add(new ConfigItem { Command = 144, Param = new ParamValue() { Type = "U8", Value = field.Length.ToString() } });

            cmd.commandPayload = payload.SerializeToXmlElement();

            // Exceptions from the command are not caught here; Update catches them per reader.
            dsr.clientAccessControl.deviceSpecificCommand(reader.Address, cmd);
        }

        public static void Update(CommandMessage cmd, Dsr dsr, int id)
        {
            try
            {
                // Only readers whose configured field ID equals id are sent the command; other
                // readers are not touched.
                var readers = Reader.GetToDownloadList(dsr)
                                    .Where(v => v.MagCardField == id);

                
                // With no matching reader, a NoElementToDownload event is sent and the field list
                // is never read.
                if (readers.Count() == 0)
                {
                    dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoElementToDownload);
                    return;
                }


                // The field list is read once and passed to every Modify call.
                var magCardFields = GetList();
                var magCardField = GetItem(id, magCardFields);

                foreach (var reader in readers)
                {
                    // Each reader has its own try. A failing reader is reported with NoElement and
                    // its error text, while the others are still updated.
                    try
                    {
                        Modify(dsr, reader, magCardFields);
                        dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadElement, "", reader.Name);
                    }
                    catch (Exception ex)
                    {
                        dsr.DebugLogger.WriteError("MagCardField.Update(): Controller {0}:{1}, Reader {2}:{3}", ex, dsr.Name, dsr.ID, reader.Name, reader.ID);
                        dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoElement, ex.Message, reader.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when listing readers or reading the fields fails, and a single
                // NoDownloadedElement event then reports the whole update.
                dsr.DebugLogger.WriteError("MagCardField.Update():", ex);
                dsr.Event.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.NoDownloadedElement, ex.Message);
            }
        }

        public static Item GetItem(int id, IEnumerable<Item> mapMagCardField)
        {
            var magCardField = mapMagCardField.FirstOrDefault(v => v.ID == id);
            // A missing ID yields an Item with ID -1 and every other field at its default,
            // including Enabled false, so callers never get null.
            return magCardField == null ? new Item { ID = -1 }
                                        : magCardField;
        }

        public static bool IsMagCard(Reader.Item reader)
        {
            return reader.Type == ReaderType.MAG_STRIPE_ONLINE || reader.Type == ReaderType.MAG_STRIPE_OFFLINE ||
                   reader.Type == ReaderType.CLM || reader.Type == ReaderType.LM;
        }

        public static IEnumerable<Item> GetList()
        {
            // The projection is deferred, so each enumeration of the result builds new Item
            // objects from the rows.
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyMagCardFields_GetList().Select(val =>
             new Item
             {
                 ID = val.ID,
                 Name = val.Name,
                 Enabled = val.IsEnabled,
                 OffsetPosition = val.OffsetPosition,
                 Length = val.Length,
                 Separator = val.IncludeSeparator,
                 Filelds = val.Fields
             });
        }
    }
}
