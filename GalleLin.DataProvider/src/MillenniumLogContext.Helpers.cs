#nullable disable
using System.Data;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// The private helpers that the stored-procedure methods of this context call, written from
    /// those calls.
    /// </summary>
    public partial class MillenniumLogContext
    {
        /// <summary>
        /// Builds the Events_Add command for the event with the parameters AddEvent sends.
        /// </summary>
        private IUltraDbCommand LoadEvent(Event addEvent)
        {
            return this
                .LoadStoredProc("Events_Add")
                .WithSqlParam("EventCategoryID", DbType.Int16, (short)addEvent.EventCategoryID)
                .WithSqlParam("EventID", DbType.Int16, addEvent.EventID)
                .WithSqlParam("CustomText", DbType.String, addEvent.EventName, p => p.Size = 1024)
                .WithSqlParam("OriginTypeID", DbType.Int16, addEvent.OriginTypeID is null ? null : (short)addEvent.OriginTypeID)
                .WithSqlParam("OriginID", DbType.Int32, addEvent.OriginID)
                .WithSqlParam("OriginName", DbType.String, addEvent.OriginName, p => p.Size = 150)
                .WithSqlParam("ObjectTypeID", DbType.Int16, (short)addEvent.ObjectTypeID)
                .WithSqlParam("ObjectID", DbType.Int32, addEvent.InstanceID)
                .WithSqlParam("ObjectName", DbType.String, addEvent.InstanceName, p => p.Size = 150)
                .WithSqlParam("EncodedCardNumber", DbType.Int64, addEvent.EncodedCardNumber)
                .WithSqlParam("FacilityCode", DbType.Int16, addEvent.FacilityCode)
                .WithSqlParam("ParentInfo", DbType.String, addEvent.ParentInfo, p => p.Size = 150)
                .WithSqlParam("AdditionalInfo", DbType.String, addEvent.AdditionalInfo, p => p.Size = 500)
                .WithSqlParam("HardwareTypeID", DbType.Int16, (byte)addEvent.HardwareTypeID)
                .WithSqlParam("DateAdd", DbType.DateTime, addEvent.EventDate)
                .WithSqlParam("TimeOffset", DbType.Int16, addEvent.EventTimeOffset)
                .WithSqlParam("Tenants", DbType.String, addEvent.Tenants, p => p.Size = 2048);
        }

        /// <summary>
        /// Adds the event category through EventCategories_Add, in the given transaction when one
        /// is given; the command is handed back to the caller, which disposes it.
        /// </summary>
        private void LoadEventCategory(EventCategory eventCategory, IDbTransaction transaction, out IUltraDbCommand command)
        {
            command = this.LoadStoredProc("EventCategories_Add")
                .WithSqlParam("Name", DbType.String, eventCategory.Name, p => p.Size = 150)
                .WithSqlParam("ID", DbType.Int16, (short)eventCategory.ID);
            if (transaction != null)
                command.Transaction = transaction;

            command.ExecuteNonQuery();
            logger.LogDebug($"EventCategories_Add {eventCategory.ToJson()}");
        }
    }
}
