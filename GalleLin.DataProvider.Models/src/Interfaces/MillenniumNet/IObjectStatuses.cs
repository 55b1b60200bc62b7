using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define members for the status class
    /// </summary>
    public interface IObjectStatuses
    {
        #region Obsolete Methods

        /// <summary>
        /// Get statuses for submitted online parameters
        /// </summary>
        /// <returns>Collection of ObjectStatuses</returns>
        IList<ObjectStatusOnLine> ObjectStatuses_Online_GetList();
        /// <inheritdoc cref="ObjectStatuses_Online_GetList"/>
        /// <returns>TASK</returns>
        Task<IList<ObjectStatusOnLine>> ObjectStatuses_Online_GetListAsync(CancellationToken ct = default);
        #endregion

        /// <summary>
        /// Update object last event status and type filtered by ObjectID and ObjectTypeID combination.
        /// </summary>
        /// <param name="ObjectID">DCD/RCD/CR ID</param>
        /// <param name="EventCategoryID">categoryID of eventType</param>
        /// <param name="ObjectTypeID">Object type of ObjectID</param>
        /// <param name="EventTypeID">ID of eventType, Null - dependencies on EventCategoryID - Online, 0 - Online, n - eventTypeID </param>
        /// <param name="Time">Time of event</param>
        /// <param name="CustomStatus">Custom status : WD8-vypadek, WD8-neznam</param>
        void ObjectStatus_Update(int ObjectID, EventStateIDs EventCategoryID, ObjectType ObjectTypeID, short EventTypeID,
            DateTime? Time = null, string? CustomStatus = null);
        /// <inheritdoc cref="ObjectStatus_Update(int, EventStateIDs, ObjectType, short, DateTime?, string?)"/>
        /// <returns>TASK</returns>
        Task ObjectStatus_UpdateAsync(int ObjectID, EventStateIDs EventCategoryID, ObjectType ObjectTypeID, short EventTypeID,
            DateTime? Time = null, string? CustomStatus = null, CancellationToken ct = default);

        /// <summary>
        /// Get collection of available rows from ObjectStatus table
        /// </summary>
        /// <param name="ObjectID">Object indentification</param>
        /// <param name="EventCategoryID">Event category identification</param>
        /// <param name="ObjectTypeID">Type of object for object identification</param>
        /// <returns>Collection of object statuses</returns>
        IList<ObjectStatus> ObjectStatus_GetList(int? ObjectID = null, EventStateIDs? EventCategoryID = null, ObjectType? ObjectTypeID = null);
        /// <inheritdoc cref="ObjectStatus_GetList"/>
        /// <returns>TASK</returns>
        Task<IList<ObjectStatus>> ObjectStatus_GetListAsync(int? ObjectID = null, EventStateIDs? EventCategoryID = null,
            ObjectType? ObjectTypeID = null, CancellationToken ct = default);


        /// <summary>
        /// Update DCD,CR,ECU statusses
        /// </summary>
        /// <param name="SiteID">Site id</param>
        /// <param name="DCDCommunicationStatus">DCD Status</param>
        /// <param name="RCDCommunicationStatus">RCD Status</param>
        /// <param name="ECUCommunicationStatus">ECU Status</param>
        /// <param name="DeviceStatusCategoryID">WHOLE Status</param>
        void ObjectStatus_DcdUpdate(int? SiteID, EventStateIDs DCDCommunicationStatus, EventStateIDs RCDCommunicationStatus, EventStateIDs ECUCommunicationStatus, EventStateIDs DeviceStatusCategoryID);
        /// <inheritdoc cref="ObjectStatus_DcdUpdate(int?, EventStateIDs, EventStateIDs, EventStateIDs, EventStateIDs)"/>
        /// <returns>TASK</returns>
        Task ObjectStatus_DcdUpdateAsync(int? SiteID, EventStateIDs DCDCommunicationStatus, EventStateIDs RCDCommunicationStatus, EventStateIDs ECUCommunicationStatus,
            EventStateIDs DeviceStatusCategoryID, CancellationToken ct = default);
    }
}
