/*
 * Wraps the MillenniumNet data provider for the Assa Abloy communicator. Each data method opens a
 * fresh dependency-injection scope from the stored service provider, resolves IMillenniumNet from
 * it, points that instance at the selected database and forwards its arguments. The only state
 * shared between calls is the database name: ChangeDatabase sets it, and each later call reads it
 * when it starts. Every scope is disposed when its method finishes, so no resolved provider
 * instance outlives a single call. A few methods first build a model object (card map, device map,
 * command result) from separate arguments and then forward that object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Until ChangeDatabase runs, databaseName is null, and every data method passes that null on
    /// to IMillenniumNet.ChangeDatabase.
    /// </summary>
    public class AssaAbloyDb
    {
        /// <summary>
        /// Used only to create per-call scopes, so IMillenniumNet is always resolved from a scope
        /// and never from this root provider directly.
        /// </summary>
        private readonly IServiceProvider provider;
        /// <summary>
        /// Read by each data method at the moment it runs, so a change affects only calls that
        /// start afterwards.
        /// </summary>
        private string databaseName;

        public AssaAbloyDb(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Only stores the name; nothing is opened or checked here, and the name takes effect the
        /// next time a data method runs.
        /// </summary>
        public void ChangeDatabase(string databaseName)
        {
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Nothing is released here because no scope or provider instance is kept between calls;
        /// each method disposes its own scope.
        /// </summary>
        public void Close()
        {
        }

        public IList<CardFormat> CardFormats_GetList(int? ID = null)
        {
            // The using declaration disposes the scope, and whatever it resolved, at the end of
            // the method, after the forwarded call has produced its result.
            using var scope = provider.CreateScope();
            // GetService returns null when IMillenniumNet is not registered, so that registration
            // is a precondition for this and every other data method.
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            // Selecting the database on every call makes each newly resolved instance use the name
            // currently held in databaseName.
            db.ChangeDatabase(databaseName);
            return db.CardFormats_GetList(ID);
        }

        public void ObjectStatus_Update(int ObjectID, EventStateIDs EventCategoryID, ObjectType ObjectTypeID,
            short EventTypeID,
            DateTime? Time = null, string detail = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // Time and detail default to null and reach the provider unchanged; this wrapper
            // supplies no timestamp or detail text of its own.
            db.ObjectStatus_Update(
                ObjectID,
                EventCategoryID,
                ObjectTypeID,
                EventTypeID,
                Time,
                detail);
        }

        /// <summary>
        /// Despite the Async suffix this runs synchronously and returns the list directly. The
        /// parameter is a GalleLin.Common.CustomerOption while the result holds the MillenniumNet
        /// model type of the same name, hence the full qualification; null is passed on unchanged.
        /// </summary>
        public IList<GalleLin.DataProvider.Models.MillenniumNet.CustomerOption> CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption? option = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.CustomerOptions_GetList(option);
        }

        /// <summary>
        /// Unlike CustomerOptions_GetListAsync, this one really awaits the provider, and the
        /// cancellation token is handed straight through.
        /// </summary>
        public async Task<IList<ObjectStatus>> ObjectStatus_GetListAsync(int? ObjectID = null,
            EventStateIDs? EventCategoryID = null,
            ObjectType? ObjectTypeID = null, CancellationToken ct = default)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // Awaiting here, rather than returning the task, keeps the scope alive until the query
            // completes; returning the task directly would let the using declaration dispose the
            // scope while the provider call might still be running.
            return await db.ObjectStatus_GetListAsync(ObjectID, EventCategoryID, ObjectTypeID, ct);
        }

        /// <summary>
        /// This lookup and the controller-specific ones below take the controller ID as their only
        /// filter and return the provider's list as is.
        /// </summary>
        internal IList<AssaAbloyAccessLevel> AssaAbloyAccessLevel_GetList(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyAccessLevel_GetList(controllerID);
        }

        internal IList<AssaAbloyAccessLevelCard> AssaAbloyAccessLevel_GetCards(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyAccessLevel_GetCards(controllerID);
        }

        internal IList<AssaAbloyCard> AssaAbloyCard_GetToDownloadList(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyCard_GetToDownloadList(controllerID);
        }

        internal IList<AssaAbloyCardMap> AssaAbloyCardMap_GetList(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyCardMap_GetList(controllerID);
        }

        internal void AssaAbloyCardMap_Update(int controllerID, int id, Guid address)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);

            // Packs the three arguments into the single model the provider's update takes; for
            // example, controllerID 3, id 42 and address G give ControllerID 3, ID 42, Address G.
            var map = new AssaAbloyCardMap() { ControllerID = controllerID, ID = id, Address = address };
            db.AssaAbloyCardMap_Update(map);
        }

        /// <summary>
        /// When address is omitted it is forwarded as null; which rows the provider then removes is
        /// decided by IMillenniumNet, not here.
        /// </summary>
        internal void AssaAbloyCardMap_Delete(int controllerID, Guid? address = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.AssaAbloyCardMap_Delete(controllerID, address);
        }

        internal int AssaAbloyCardMap_GetCardholderID(int controllerID, Guid address)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // The provider's int is returned unchanged; this wrapper substitutes no value of its
            // own when nothing matches.
            return db.AssaAbloyCardMap_GetCardholderID(controllerID, address);
        }

        internal IList<Operator> Operators_GetList(int? id = null, int? operatorID = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.Operators_GetList(id, operatorID);
        }

        internal IList<AssaAbloyDoor> AssaAbloyDoors_GetList(int? id = null, int? operatorID = null,
            int? controllerID = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyDoors_GetList(id, operatorID, controllerID);
        }

        internal IList<AssaAbloyReader> AssaAbloyReaders_GetList(int? id = null, int? operatorID = null,
            int? controllerID = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyReaders_GetList(id, operatorID, controllerID);
        }

        internal void OperatorCommandResult_Add(int operatorID, HardwareCommands commandID, int objectID,
            ObjectType objectType, string strError)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // The arguments map onto the same-named record fields, except strError, which becomes
            // Result; the text passed in is exactly what the provider receives as the command's
            // outcome.
            var ocr = new OperatorCommandResult
            {
                CommandID = commandID,
                ObjectID = objectID,
                ObjectTypeID = objectType,
                OperatorID = operatorID,
                Result = strError
            };
            db.OperatorCommandResult_Add(ocr);
        }

        internal IList<AssaAbloyDeviceMap> AssaAbloyDeviceMap_GetList(int controllerID, int? type = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyDeviceMap_GetList(controllerID, type);
        }

        internal void AssaAbloyDeviceMap_Update(int controllerID, int id, ObjectType type, Guid address)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.ChangeDatabase(databaseName);
            // Type is an int, so the ObjectType value is stored as its underlying number, matching
            // the int? type filter that AssaAbloyDeviceMap_GetList takes.
            var map = new AssaAbloyDeviceMap { ControllerID = controllerID, ID = id, Type = (int)type, Address = address };
            db.AssaAbloyDeviceMap_Update(map);
        }

        internal void AssaAbloyDeviceMap_Delete(int controllerID, int? id = null, ObjectType? type = null,
            Guid? address = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // Casting the nullable enum to int? keeps null as null, so an omitted type leaves Type
            // null while a given type becomes its number; omitted id and address likewise stay
            // null, and the partly filled map goes to the provider as is.
            var map = new AssaAbloyDeviceMap
                { ControllerID = controllerID, ID = id, Type = (int?)type, Address = address };
            db.AssaAbloyDeviceMap_Delete(map);
        }

        /// <summary>
        /// Two overloads share this name: a call with an int argument binds to this one, while a
        /// call with no argument or an int? binds to the overload below; both forward to the
        /// provider in the same way.
        /// </summary>
        internal IList<AssaAbloyController> AssaAbloyControllers_GetList(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyControllers_GetList(controllerID);
        }

        internal AssaAbloyReader AssaAbloyReaders_Add(AssaAbloyReader reader)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // Returns whatever object the provider returns for the added reader, which need not be
            // the instance passed in; the door method below works the same way.
            return db.AssaAbloyReaders_Add(reader);
        }

        internal AssaAbloyDoor AssaAbloyDoors_Add(AssaAbloyDoor door)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyDoors_Add(door);
        }

        internal void AssaAbloyReaders_Delete(int id)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.AssaAbloyReaders_Delete(id);
        }

        internal void AssaAbloyDoors_Delete(int id)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.AssaAbloyDoors_Delete(id);
        }

        internal void AssaAbloyReaders_Update(int id, Guid? address = null, bool? Confirmed = null,
            bool? Enabled = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // Each optional setting defaults to null and is forwarded as null, so how an unset
            // address, confirmation or enabled flag is treated is left to the provider.
            db.AssaAbloyReaders_Update(id, address, Confirmed, Enabled);
        }

        internal IList<AssaAbloyController> AssaAbloyControllers_GetList(int? controllerID = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyControllers_GetList(controllerID);
        }

        internal IList<AssaAbloyControllerMap> AssaAbloyControllerMap_GetList(bool full)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // The full flag is passed straight through; this wrapper does no filtering of its own
            // on the returned maps.
            return db.AssaAbloyControllerMap_GetList(full);
        }

        internal void AssaAbloyControllerMap_Delete(int id)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.AssaAbloyControllerMap_Delete(id);
        }

        internal void AssaAbloyControllerMap_Update(int id)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            db.AssaAbloyControllerMap_Update(id);
        }

        /// <summary>
        /// The return type is written out in full, as with CustomerOption above, to select the
        /// MillenniumNet model type.
        /// </summary>
        internal IList<GalleLin.DataProvider.Models.MillenniumNet.Holiday> Holidays_GetList(int? id = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.Holidays_GetList(id);
        }

        internal IList<HolidayInHolidayList> HolidayListContains_GetList(int? id = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.HolidayListContains_GetList(id);
        }

        internal IList<AssaAbloyMagCardField> AssaAbloyMagCardFields_GetList(int? id = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyMagCardFields_GetList(id);
        }

        internal IList<AssaAbloyTimePeriod> AssaAbloyTimePeriod_GetToDownload(int controllerID)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.AssaAbloyTimePeriod_GetToDownload(controllerID);
        }

        /// <summary>
        /// An omitted timePeriodItemID is passed as null, like the other optional IDs in this
        /// class.
        /// </summary>
        internal IList<TimePeriodItemHoliday> TimePeriodItemHolidayLists_GetList(int? timePeriodItemID = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            return db.TimePeriodItemHolidayLists_GetList(timePeriodItemID);
        }

        internal IList<AssaAbloySchedule> AssaAbloySchedules_GetList(int? id = null)
        {
            using var scope = provider.CreateScope();
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            db.ChangeDatabase(databaseName);
            // As in every method here, the list is returned exactly as the provider built it,
            // without copying, sorting or filtering.
            return db.AssaAbloySchedules_GetList(id);
        }
    }
}
