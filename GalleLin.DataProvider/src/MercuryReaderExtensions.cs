using System.Data;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// The update a MercuryReader performs against a context (MillenniumNetContext.MercuryReaders_Update
    /// calls it inside its ExecuteCode): MercuryReaders_Update with the reader's ID and the columns
    /// MercuryReaders_Add sends.
    /// </summary>
    internal static class MercuryReaderExtensions
    {
        public static void MercuryReaders_Update(this MercuryReader reader, MillenniumNetContext context)
        {
            // The using declaration disposes the command when the method returns, whether
            // ExecuteNonQuery finished or threw.
            using var command = LoadUpdate(reader, context);
            command.ExecuteNonQuery();
        }

        public static async Task MercuryReaders_UpdateAsync(this MercuryReader reader, MillenniumNetContext context, CancellationToken ct)
        {
            // await using disposes the command asynchronously, including when the query is
            // cancelled through ct.
            await using var command = LoadUpdate(reader, context);
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        }

        private static IUltraDbCommand LoadUpdate(MercuryReader reader, MillenniumNetContext context)
        {
            // Parameters are bound by name and DbType. MRModelID and OfflineReaderMode are cast to
            // short to fit Int16, and KeyPadType and KeypadSettings are cast to int to fit Int32.
            // Unlike MercuryDoors_Update, no string parameter gets a size here.
            return EFExtensions.LoadStoredProc((IGetDbConnection)context, "MercuryReaders_Update")
                .WithSqlParam("ID", DbType.Int32, reader.ID)
                .WithSqlParam("Name", DbType.String, reader.Name)
                .WithSqlParam("Description", DbType.String, reader.Description)
                .WithSqlParam("ControllerID", DbType.Int32, reader.ControllerID)
                .WithSqlParam("OnLine", DbType.Boolean, reader.OnLine)
                .WithSqlParam("MRModelID", DbType.Int16, (short)reader.MRModelID)
                .WithSqlParam("Channel", DbType.Byte, reader.Channel)
                .WithSqlParam("Sio", DbType.Byte, reader.Sio)
                .WithSqlParam("Number", DbType.Byte, reader.Number)
                .WithSqlParam("ReaderTechnologyID", DbType.Int32, reader.ReaderTechnologyID)
                .WithSqlParam("KeyPadType", DbType.Int32, (int)reader.KeyPadType)
                .WithSqlParam("KeypadSettings", DbType.Int32, (int)reader.KeypadSettings)
                .WithSqlParam("PinTimePeriodID", DbType.Int32, reader.PinTimePeriodID)
                .WithSqlParam("OfflineReaderMode", DbType.Int16, (short)reader.OfflineReaderMode)
                .WithSqlParam("Comment", DbType.String, reader.Comment)
                .WithSqlParam("TenantID", DbType.Int32, reader.TenantID);
        }
    }
}
