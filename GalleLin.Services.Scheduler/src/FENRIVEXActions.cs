/*
 * Handles requests from the FENRIVEX mobile cloud against a per-company MillenniumNet database.
 * Each entry point resolves IMillenniumNet from a DI scope and switches it to the given database
 * before any query. It then either posts a reply to the cloud's REST address through the
 * "FenrivexHttpClient" named client, or emits HardwareEventMessage audit events and CommandMessage
 * hardware commands through IEventSender and IControllerManager. Visitor creation and deletion run
 * only for licensed companies and report their outcome as a VisitorCreateStatus code. Door access
 * checks map stored access level objects to ObjectType, and MobileLockOne lock records become lock
 * audit events.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using FENRIVEX.APIMobile;
using FENRIVEX.APIModels;
using MobileLockOneCommon.API.Models.LockRecords;
using Card = GalleLin.DataProvider.Models.MillenniumNet.Card;
using VisitorCreateRequest = FENRIVEX.APIModels.VisitorCreateRequest;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Apart from the root service provider and the logger, no state survives between calls. Every
    /// public or internal entry point creates its own scope, or receives one, for the database
    /// context, HTTP client, event sender and controller manager. Concurrent requests therefore
    /// share only these two fields.
    /// </summary>
    public class FENRIVEXActions
    {
        /// <summary>
        /// These values are sent to the cloud as integers through (int)status in the
        /// api/VisitorCreateStatus URL. Renumbering a member changes what the cloud receives for
        /// that outcome.
        /// </summary>
        public enum VisitorCreateStatus
        {
            Pending = 0, //default
            Approved = 1, //visitor person record has been created 
            Canceled = 2, // visitor is deleted. card is deleted. 
            NoDoorFound = 3,
            CreateVisitorNotConfigured = 4, //no CreateVisitorCardNumberObjectID has been set
            CardNotFound = 5, //card either does not exist
            CardNotActive = 6, //or not active
            LicenseLimitation = 7
        }

        /// <summary>
        /// Marks visitors created here with the request ID; for example, request 57 gives "FENRIVEX
        /// Visitor 57". DeleteVisitor rebuilds the same string and refuses any cardholder whose
        /// EmployeeID differs. Changing the template would therefore stop deletion of visitors made
        /// under the old text.
        /// </summary>
        private const string EmployeeIDTemplate = "FENRIVEX Visitor {0}";

        private readonly IServiceProvider serviceProvider;
        private readonly ILoggerAdapter<FENRIVEXActions> logger;

        /// <summary>
        /// A notification whose lockId and lockMac both equal this pair is handled as a test in
        /// SendMobileLockOneEvent. It produces an event for a virtual lock and never opens the
        /// database.
        /// </summary>
        private const int TestLockId = 222;
        private const string TestLockMac = "22:22:22:22:22:22";

        /// <summary>
        /// Runs its checks in a fixed order, and each failure posts its own status and returns
        /// before anything is written. First, the requested doors must be reachable through the
        /// owner card's access levels. Next, a visitor card number must be generated. Last, the
        /// owner card must exist and be active now. After that, one transaction saves the visitor
        /// cardholder, its tenant links, a card and one access level per tenant. An audit event, an
        /// EditCardholders command and an Approved status follow the commit.
        /// </summary>
        private async Task CreateVisitor(IServiceProvider serviceProvider, int companyID, string databaseName, VisitorCreateRequest visitorCreateRequest)
        {
            // The context comes from the caller's scope and must point at the company database
            // before the first query. Every read and write below goes to that database.
            var millenniumContext = serviceProvider.GetRequiredService<IMillenniumNet>();
            millenniumContext.ChangeDatabase(databaseName);

            #region determine visitor device access

            // Gathers every object reachable through any of the owner card's access levels. Each
            // one is tagged with the tenant of the access level that grants it, so the same device
            // can appear several times with different tenants.
            List<HardwareDevice> allowedDevices = new List<HardwareDevice>();
            var accessLevels = await millenniumContext.CardAccessLevels_GetListAsync(CardID: visitorCreateRequest.CardID)
                .ConfigureAwait(false);
            foreach (var accessLevel in accessLevels)
            {
                allowedDevices.AddRange((await millenniumContext.AccessLevelObjects_GetListAsync(AccessLevelID: accessLevel.AccessLevelID)
                    .ConfigureAwait(false))
                    .Select(x => new HardwareDevice { ID = x.ObjectID, TypeID = AccessLevelObject2ObjectType(x), TenantID = accessLevel.TenantID }));
            }
            // Keeps only the devices the request names, matched on both ID and type. Distinct uses
            // HardwareDevice.Equals, which ignores TenantID, so only the first occurrence's tenant
            // survives. For example, door 5 granted under tenants 1 and 2 remains once, with
            // tenant 1. The query is deferred and is re-enumerated at every use below, always over
            // the same allowedDevices list.
            var visitorDeviceAccess = allowedDevices.Where(x => visitorCreateRequest.Doors.Any(y => y.ID == x.ID && y.TypeID == (int)x.TypeID)).Distinct();
            #endregion determine visitor device access

            // An empty Doors list in the request, or doors outside the owner card's access, both
            // end here with NoDoorFound, before any card number is generated.
            if (visitorDeviceAccess.Count() == 0)
            {
                logger.LogInformation("CreateVisitor({companyID}, {@visitorCreateRequest}) no allowed devices found", companyID, visitorCreateRequest);
                await SendResultToFENRIVEX(serviceProvider, visitorCreateRequest.CompanyToken, visitorCreateRequest.RequestID, VisitorCreateStatus.NoDoorFound).ConfigureAwait(false);
                return;
            }

            var cardNumber = await millenniumContext.FenrivexVisitor_GenerateCardNumberAsync().ConfigureAwait(false);
            // A generated number of zero is how the data layer signals that no visitor card number
            // is available.
            if (cardNumber == 0)
            {
                logger.LogInformation("CreateVisitor({companyID}, {@visitorCreateRequest}) no card number generated", companyID, visitorCreateRequest);
                await SendResultToFENRIVEX(serviceProvider, visitorCreateRequest.CompanyToken, visitorCreateRequest.RequestID, VisitorCreateStatus.CreateVisitorNotConfigured).ConfigureAwait(false);
                return;
            }

            //get the owner card
            var cards = await millenniumContext.Cards_GetListAsync(ID: visitorCreateRequest.CardID).ConfigureAwait(false);
            // Only the first card returned for the requested ID is used. Its facility code, card
            // format and validity window shape the visitor's card.
            Card ownerCard = cards.FirstOrDefault();
            if (ownerCard == null)
            {
                logger.LogInformation("CreateVisitor({companyID}, {@visitorCreateRequest}) no card found", companyID, visitorCreateRequest);
                await SendResultToFENRIVEX(serviceProvider, visitorCreateRequest.CompanyToken, visitorCreateRequest.RequestID, VisitorCreateStatus.CardNotFound).ConfigureAwait(false);
                return;
            }

            // Compares against local time. For example, an owner card whose expiration has already
            // passed, or whose activation lies in the future, yields CardNotActive.
            if (!ownerCard.Active || ownerCard.ActivationDate > DateTime.Now || ownerCard.ExpirationDate < DateTime.Now)
            {
                logger.LogInformation("CreateVisitor({companyID}, {@visitorCreateRequest}) owner card is not active", companyID, visitorCreateRequest);
                await SendResultToFENRIVEX(serviceProvider, visitorCreateRequest.CompanyToken, visitorCreateRequest.RequestID, VisitorCreateStatus.CardNotActive).ConfigureAwait(false);
                return;
            }

            // here start DB update
            using (var transaction = await millenniumContext.BeginTransactionAsync().ConfigureAwait(false))
            {
                #region save visitor data
                // Trim is called on both names, so a null FirstName or LastName throws here,
                // inside the uncommitted transaction. The exception reaches the internal wrapper,
                // which logs it, and no status is posted. TenantsString holds the distinct tenants
                // joined by commas, such as "1,3". DeleteVisitor later parses this string back to
                // choose the tenants for its audit event.
                Cardholder visitor = await millenniumContext.Cardholders_AddAsync(new Cardholder
                {
                    FirstName = visitorCreateRequest.FirstName.Trim(),
                    LastName = visitorCreateRequest.LastName.Trim(),
                    EmployeeID = string.Format(EmployeeIDTemplate, visitorCreateRequest.RequestID),
                    CardholderType = CardholderType.Visitor,
                    TenantsString = string.Join(
                        ',',
                        visitorDeviceAccess.Select(x => x.TenantID).Distinct())
                }).ConfigureAwait(false);
                // Adds one CardholderTenant row per distinct tenant, matching the list stored in
                // TenantsString.
                foreach (var tenantId in visitorDeviceAccess.Select(x => x.TenantID).Distinct())
                {
                    await millenniumContext.CardholderTenants_AddAsync(
                        new CardholderTenant
                        {
                            CardholderID = visitor.ID,
                            TenantID = tenantId
                        }).ConfigureAwait(false);
                }
                // Links the requesting cardholder named in the request to the new visitor record.
                await millenniumContext.VisitorTenants_AddAsync(visitorCreateRequest.CardholderID, visitor.ID).ConfigureAwait(false);

                // The validity window is the overlap of the owner card's window and the requested
                // one. For example, an owner card valid on days 1 to 100 and a request for days 20
                // to 30 give days 20 to 30. If the owner card ends on day 25 instead, the result
                // is days 20 to 25. The card also inherits the owner's facility code and format
                // and carries the freshly generated encoded number.
                var card = await millenniumContext.Cards_AddAsync(new Card
                {
                    CardNumber = 1,
                    CardholderID = visitor.ID,
                    EncodedCardNumber = cardNumber,
                    FacilityCode = ownerCard.FacilityCode,
                    Active = true,
                    ActivationDate = ownerCard.ActivationDate > visitorCreateRequest.From ? ownerCard.ActivationDate : visitorCreateRequest.From,
                    ExpirationDate = ownerCard.ExpirationDate < visitorCreateRequest.To ? ownerCard.ExpirationDate : visitorCreateRequest.To,
                    CardFormat = ownerCard.CardFormat,
                    AssaAbloyUserFlag = CardUserFlag.FactoryToBeDefined,
                }).ConfigureAwait(false);
                #endregion save visitor data

                #region save Access Levels
                // Creates one server-type access level for each distinct tenant, named after the
                // visitor's EmployeeID and that tenant. Each level holds only that tenant's
                // devices and is assigned to the new card.
                foreach (var tenantId in visitorDeviceAccess.Select(x => x.TenantID).Distinct())
                {
                    var accessLevel = await millenniumContext.AccessLevels_AddAsync(new AccessLevel
                    {
                        Name = $"{visitor.EmployeeID} Tenant {tenantId}",
                        Description = $"Access level created for {visitor.EmployeeID} {visitor.FirstName} {visitor.LastName} on tenant {tenantId}",
                        TenantID = tenantId,
                        AssaAbloyAccessLevelTypeID = AccessLevelType.ServerType
                    }).ConfigureAwait(false);
                    // Devices are grouped by the single tenant kept after Distinct, so each
                    // requested device lands in exactly one of the visitor's access levels.
                    foreach (var device in visitorDeviceAccess.Where(x => x.TenantID == tenantId))
                    {
                        // Only objects whose global hardware type is Doors are stored as Door;
                        // every other type is stored as Controller. The hardware type is derived
                        // from the object type, and AccessLevelObject2ObjectType reads these two
                        // fields when access is later checked.
                        await millenniumContext.AccessLevelObjects_AddAsync(
                            new AccessLevelObject
                            {
                                AccessLevelID = accessLevel.ID,
                                ObjectID = device.ID,
                                ObjectTypeID = device.TypeID.ObjectType2GlobalHardwareType() == GlobalHardwareType.Doors
                                    ? AccessLevelObjectType.Door
                                    : AccessLevelObjectType.Controller,
                                HardwareTypeID = device.TypeID.ObjectType2HardwareType(),
                                TimePeriodID = -1
                            }).ConfigureAwait(false);
                    }

                    // Ties the tenant's new access level to the visitor card under that tenant.
                    await millenniumContext.CardAccessLevels_AddUpdateAsync(new CardAccessLevel
                    {
                        CardID = card.ID,
                        AccessLevelNameID = 200,
                        AccessLevelID = accessLevel.ID,
                        TenantID = tenantId
                    }).ConfigureAwait(false);
                }
                #endregion save Access Levels

                // Commits before any event, command or cloud notification goes out, so those only
                // follow fully saved data. If the event or command step throws after this point,
                // the visitor stays saved but no status is posted.
                await transaction.CommitAsync().ConfigureAwait(false);

                #region send event message
                // Records an AddCardholder audit event in the visitor's tenants, with the name
                // formatted as last name then first name.
                HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                {
                    CompanyID = companyID,
                    ObjectTypeID = ObjectType.Cardholder,
                    ObjectID = visitor.ID,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.AuditState(EventStateValue.AuditState.ValueIDs.AddCardholder),
                    FormatArgs = new string[] { visitor.LastName + " " + visitor.FirstName },
                    ObjectName = visitor.LastName + " " + visitor.FirstName,
                    OriginTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                    OriginID = 0,
                    Tenants = visitorDeviceAccess.Select(x => x.TenantID).Distinct().ToList(),
                };

                var eventSender = serviceProvider.GetRequiredService<IEventSender>();
                eventSender.SendEvent(hardwareEventMessage);
                #endregion send event message

                #region send command
                // Asks the controller layer to apply the new cardholder. The command is sent once
                // for the cardholder, not once per device.
                CommandMessage commandMessage = new CommandMessage()
                {
                    CommandID = HardwareCommands.EditCardholders,
                    CompanyID = companyID,
                    HardwareType = HardwareType.Unknown,
                    ObjectID = visitor.ID,
                    ObjectType = ObjectType.Cardholder,
                    SenderID = 0
                };
                commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.FullName, visitor.LastName + " " + visitor.FirstName);
                var controllerManager = serviceProvider.GetRequiredService<IControllerManager>();
                await controllerManager.SendCommandMessage(new[] { commandMessage });
                #endregion send command

                // Passes visitor.ID, which SendResultToFENRIVEX appends as the last URL segment.
                // DeleteVisitor later receives a visitor ID and checks it against the request's
                // EmployeeID.
                await SendResultToFENRIVEX(serviceProvider, visitorCreateRequest.CompanyToken, visitorCreateRequest.RequestID, VisitorCreateStatus.Approved, visitor.ID).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the card's access levels and scans each level's objects, returning true at the
        /// first object with the device ID whose mapped type equals deviceType. A card with no
        /// access levels, or with no matching object, returns false. Each level costs one query
        /// until a match is found.
        /// </summary>
        private async Task<bool> _CardHasAccessToDevice(IMillenniumNet oConn, int cardID, int deviceID, ObjectType deviceType)
        {
            var accessLevels = await oConn.CardAccessLevels_GetListAsync(CardID: cardID).ConfigureAwait(false);
            foreach (var accessLevel in accessLevels)
            {
                var accessLevelObjects = await oConn.AccessLevelObjects_GetListAsync(AccessLevelID: accessLevel.AccessLevelID).ConfigureAwait(false);
                if (accessLevelObjects.Any(x => x.ObjectID == deviceID && AccessLevelObject2ObjectType(x) == deviceType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Door and Reader objects map by hardware type to a door or reader ObjectType. Controller
        /// objects map only DCD to DCDFloor and Reader_Morpho to MorphoController. Any other
        /// combination yields Unknown, which matches only a device whose type is also Unknown.
        /// </summary>
        private ObjectType AccessLevelObject2ObjectType(AccessLevelObject accessLevelObject)
        {
            switch (accessLevelObject.ObjectTypeID)
            {
                case AccessLevelObjectType.Door:
                // Reader objects share the door mapping. For example, a Door object and a Reader
                // object that both have hardware Reader_Salto map to SaltoReader.
                case AccessLevelObjectType.Reader:
                    switch (accessLevelObject.HardwareTypeID)
                    {
                        case HardwareType.DCD:
                            return ObjectType.DCDDoor;
                        case HardwareType.Reader_Morpho:
                            return ObjectType.MorphoReader;
                        case HardwareType.Salto:
                            return ObjectType.SaltoDoor;
                        case HardwareType.AssaAbloy:
                            return ObjectType.AssaAbloyDoor;
                        case HardwareType.Reader_Flutter:
                            return ObjectType.SupremaReader;
                        case HardwareType.Reader_Salto:
                            return ObjectType.SaltoReader;
                        case HardwareType.Reader_DCD:
                            return ObjectType.DCDReader;
                        case HardwareType.Reader_MobileLockOne:
                            return ObjectType.MobileLockOneReader;
                    }
                    // A hardware type without a case leaves the switch and falls to Unknown.
                    break;
                case AccessLevelObjectType.Controller:
                    switch (accessLevelObject.HardwareTypeID)
                    {
                        case HardwareType.DCD:
                            return ObjectType.DCDFloor;
                        case HardwareType.Reader_Morpho:
                            return ObjectType.MorphoController;
                    }
                    break;
            }
            return ObjectType.Unknown;
        }

        /// <summary>
        /// Posts with no body to api/VisitorCreateStatus/{token}/{requestId}/{status}, adding
        /// /{visitorId} only when one is given. For example, token T, request 57, Approved and
        /// visitor 12 give .../T/57/1/12, while a call without a visitor ends at /1. Any exception
        /// is logged and swallowed, so callers carry on as if the post succeeded.
        /// </summary>
        private async Task SendResultToFENRIVEX(IServiceProvider serviceProvider, string Token, int RequestID, VisitorCreateStatus status, int? VisitorID = null)
        {
            try
            {
                var client = serviceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                // Sets the named client configuration on the instance resolved from the given
                // provider before each post.
                client.ClientName = "FenrivexHttpClient";
                await client.Post(MobileCloud, $"api/VisitorCreateStatus/{Token}/{RequestID}/{(int)status}{(VisitorID == null ? "" : "/" + VisitorID)}", null).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{caller:l} {RequestID}, {status}", GalleLin.Common.Helpers.GetFullName(this), RequestID, status);
            }
        }

        /// <summary>
        /// Resolves its context from the caller's scope and deletes only a cardholder that still
        /// carries the EmployeeID given for the same request. A missing cardholder or a mismatch
        /// returns silently, with no event, no command and no status posted.
        /// </summary>
        private async Task DeleteVisitor(IServiceProvider serviceProvider, int companyID, string databaseName, string companyToken, int requestID, int visitorID)
        {
            var millenniumContext = serviceProvider.GetRequiredService<IMillenniumNet>();
            millenniumContext.ChangeDatabase(databaseName);

            var result = await millenniumContext.Cardholders_GetListAsync(ID: visitorID).ConfigureAwait(false);
            var visitor = result.FirstOrDefault();
            // For example, request 57 with visitor 12 proceeds only when cardholder 12 has
            // EmployeeID "FENRIVEX Visitor 57".
            if (visitor == null || visitor.EmployeeID != string.Format(EmployeeIDTemplate, requestID))
            {
                return;
            }

            // The visitor record was read before this delete, so the event and command below can
            // still use its names and tenant list.
            await millenniumContext.Cardholders_DeleteAsync(visitorID).ConfigureAwait(false);

            #region send event message
            // The event's tenants come from parsing TenantsString back into integers; for example,
            // "1,3" gives [1, 3].
            HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
            {
                CompanyID = companyID,
                ObjectTypeID = ObjectType.Cardholder,
                ObjectID = visitor.ID,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.AuditState(EventStateValue.AuditState.ValueIDs.DeleteCardholder),
                FormatArgs = new string[] { visitor.LastName + " " + visitor.FirstName },
                ObjectName = visitor.LastName + " " + visitor.FirstName,
                OriginTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                OriginID = 0,
                Tenants = visitor.TenantsString.StringToArrayOfInt().ToList(),
            };

            var eventSender = serviceProvider.GetRequiredService<IEventSender>();
            eventSender.SendEvent(hardwareEventMessage);
            #endregion send event message

            #region send command
            // Sends DeleteCardholders to the controller layer, the counterpart of the
            // EditCardholders command sent on creation.
            CommandMessage commandMessage = new CommandMessage()
            {
                CommandID = HardwareCommands.DeleteCardholders,
                CompanyID = companyID,
                HardwareType = HardwareType.Unknown,
                ObjectID = visitor.ID,
                ObjectType = ObjectType.Cardholder,
                SenderID = 0
            };
            commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.FullName, visitor.LastName + " " + visitor.FirstName);
            var controllerManager = serviceProvider.GetRequiredService<GalleLin.ServerCommon.Interfaces.IControllerManager>();
            await controllerManager.SendCommandMessage(new[] { commandMessage });
            #endregion send command

            // Reports Canceled through the same create-status endpoint, with the deleted visitor's
            // ID appended.
            await SendResultToFENRIVEX(serviceProvider, companyToken, requestID, VisitorCreateStatus.Canceled, visitor.ID).ConfigureAwait(false);
        }

        /// <summary>
        /// The cloud's REST address: Ultra:FENRIVEX:MobileCloud, else the fixed host.
        /// </summary>
        private string MobileCloud => serviceProvider.GetService<Microsoft.Extensions.Configuration.IConfiguration>()?["Ultra:FENRIVEX:MobileCloud"] ?? "https://mobile-cloud.example/";

        /// <summary>
        /// Keeps the root provider, from which each entry point creates its own scope.
        /// </summary>
        public FENRIVEXActions(IServiceProvider serviceProvider, ILoggerAdapter<FENRIVEXActions> logger)
        {
            this.serviceProvider = serviceProvider;
            this.logger = logger;
        }

        /// <summary>
        /// Fetches the card registrations the cloud holds for the token and looks each one up in
        /// the company database by cardholder and card ID. The cloud-side IDs of entries with no
        /// database match, taken from CardRegistered.ID rather than the card ID, are posted back as
        /// the cards to delete. Nothing is posted when every entry matches or the cloud returns
        /// none. Any failure is logged with the company ID.
        /// </summary>
        public async Task CardSynchronize(string Token, int CompanyID, string DatabaseName)
        {
            List<int> cardsToDelete = new List<int>();

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var client = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                    client.ClientName = "FenrivexHttpClient";
                    var cards = await client.Get<IEnumerable<CardRegistered>>(
                            MobileCloud,
                            "api/CardSynchronize",
                            new Dictionary<string, string>() {
                                { "Token", Token } }
                        ).ConfigureAwait(false);
                    // The database is opened only when the cloud returned at least one
                    // registration.
                    if (cards.Count() > 0)
                    {
                        var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                        oConn.ChangeDatabase(DatabaseName);
                        await oConn.OpenAsync().ConfigureAwait(false);
                        foreach (var card in cards)
                        {
                            // Queries by both the cardholder ID and the card ID the cloud reports.
                            // If no card comes back, the entry's cloud ID is queued.
                            var cardInDB = (await oConn.Cards_GetListAsync(CardholderID: card.CardholderID, ID: card.CardID).ConfigureAwait(false)).FirstOrDefault();
                            if (cardInDB == null)
                            {
                                cardsToDelete.Add(card.ID);
                            }
                        }
                    }
                    if (cardsToDelete.Count > 0)
                    {
                        // Posts the queued IDs to the same endpoint, with the token passed in the
                        // same way as in the GET.
                        await client.Post(
                            MobileCloud,
                            "api/CardSynchronize",
                            cardsToDelete,
                            new Dictionary<string, string>() {
                                { "Token", Token }}
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Card syncronization failed. CompanyID: {CompanyID}");
            }
        }
        /// <summary>
        /// For each requested card ID, collects the owning cardholder's employee ID, names and
        /// company e-mail. Cards that don't exist, have no cardholder, or whose cardholder has a
        /// blank e-mail are skipped. All collected entries go to api/CompanySynchronization in a
        /// single post, and nothing is posted when none qualify.
        /// </summary>
        public async Task CardholdersSynchronization(int CompanyID, string DatabaseName, CardholdersSynchronizationRequest request)
        {
            logger.LogInformation($"{GalleLin.Common.Helpers.GetMethodFullName(this)}({request?.ToJson()}); called");

            // A null request, a null card list and an empty card list all return before any
            // database work.
            if ((request?.Cards?.Count() ?? 0) == 0)
            {
                return;
            }
            List<CardInformation> cards = new List<CardInformation>();
            // CompanyCardholders holds the same list instance as cards, so entries added in the
            // loop are exactly what gets posted.
            CompanySynchronization CompanyCardholders = new CompanySynchronization
            {
                CompanyToken = request.CompanyToken,
                Cards = cards
            };

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(DatabaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);
                    foreach (var cardID in request.Cards)
                    {
                        var cardInDB = (await oConn.Cards_GetListAsync(ID: cardID).ConfigureAwait(false)).FirstOrDefault();
                        // A missing card yields cardholder 0, which the check below treats as
                        // having no cardholder.
                        var cardholderId = cardInDB?.CardholderID ?? 0;
                        if (cardholderId > 0)
                        {
                            var cardholderInDB = (await oConn.Cardholders_GetListAsync(ID: cardholderId).ConfigureAwait(false)).FirstOrDefault();
                            // A company e-mail is required; without one the card is left out of
                            // the sync.
                            if (cardholderInDB != null && !string.IsNullOrWhiteSpace(cardholderInDB.CompanyEMail))
                            {
                                CardInformation cardInformation = new CardInformation
                                {
                                    CardholderID = cardholderId,
                                    CardID = cardID,
                                    EmployeeID = cardholderInDB.EmployeeID,
                                    FirstName = cardholderInDB.FirstName,
                                    LastName = cardholderInDB.LastName,
                                    EMail = cardholderInDB.CompanyEMail
                                };
                                cards.Add(cardInformation);
                            }
                        }
                    }
                    if (cards.Count > 0)
                    {
                        var client = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                        client.ClientName = "FenrivexHttpClient";
                        await client.Post(
                            MobileCloud,
                            "api/CompanySynchronization",
                            CompanyCardholders,
                            null
                        ).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Cardholders Synchronization failed. CompanyID: {CompanyID}");
            }
        }
        /// <summary>
        /// Resolves the target door either by door ID and type or by tag hash, then checks that the
        /// card exists, that the door has a tenant, and that the card's access levels cover it.
        /// Each failed check emits a FENRIVEXOpenDoorCommand status event for tenant 0 and stops.
        /// On success it emits YouCanOpenDoor for the door's tenants and sends an OpenDoorFENRIVEX
        /// command carrying the card and its cardholder. Exceptions are logged, not rethrown.
        /// </summary>
        public async Task OpenDoor(
            int CompanyID,
            string DatabaseName,
            OpenDoorRequest request
            )
        {
            logger.LogInformation($"{GalleLin.Common.Helpers.GetMethodFullName(this, "OpenDoor")}({request?.ToJson()}); called");

            if (request == null)
            {
                return;
            }
            int TenantID = -1;
            // The request's integer type is cast directly. Both type and the request fields are
            // overwritten later with the stored door's values.
            ObjectType type = (ObjectType)request.TypeID;

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    // Reports LackingData only when the door reference is incomplete (unknown type
                    // or door ID 0) and no tag hash is given. A tag hash alone is enough to
                    // continue.
                    if (type == ObjectType.Unknown || request.DoorID == 0)
                    {
                        if (string.IsNullOrEmpty(request.TagHash) && string.IsNullOrEmpty(request.TagHash))
                        {
                            var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                            HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                            {
                                CompanyID = CompanyID,
                                ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.LackingData),
                                Tenants = new List<int> { 0 },
                                ObjectName = "FENRIVEX"
                            };
                            eventSender.SendEvent(hardwareEventMessage);
                            return;
                        }
                    }

                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(DatabaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);
                    // A card that is missing, or whose cardholder is 0, both give NotExistCard.
                    int CardholderID = (await oConn.Cards_GetListAsync(ID: request.CardID).ConfigureAwait(false)).FirstOrDefault()?.CardholderID ?? 0;
                    if (CardholderID == 0)
                    {
                        var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                        HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                        {
                            CompanyID = CompanyID,
                            ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.NotExistCard),
                            Tenants = new List<int> { 0 }
                        };
                        eventSender.SendEvent(hardwareEventMessage);
                        return;
                    }
                    // Without a tag hash, the door is searched by ID and type; with one, it is
                    // searched by tag hash alone.
                    if (string.IsNullOrEmpty(request.TagHash))
                    {
                        var fenrivexDoor = (await oConn.FENRIVEXDoors_SearchAsync(TagHash: null, DoorID: request.DoorID, objectType: type).ConfigureAwait(false)).FirstOrDefault();
                        if (fenrivexDoor == null)
                        {
                            var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                            HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                            {
                                CompanyID = CompanyID,
                                ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.DoorNotFound),
                                Tenants = new List<int> { 0 },
                                ObjectName = "FENRIVEX",
                                FormatArgs = new string[] { request.TypeID.ToString(), request.TypeID.ToString() }
                            };
                            eventSender.SendEvent(hardwareEventMessage);
                            return;
                        }
                        // Rewrites the request with the stored door's ID and type, so the tenant
                        // lookup, access check and command all use database values.
                        request.DoorID = fenrivexDoor.ID;
                        request.TypeID = (int)fenrivexDoor.ObjectType;
                        type = fenrivexDoor.ObjectType;
                        // Doors configured with RequeryNfcTag cannot be opened through this
                        // ID-only path and get YouCanNotOpenDoor.
                        if (fenrivexDoor.OpenOption.ToEnum<OpenDoorOption>() == OpenDoorOption.RequeryNfcTag)
                        {
                            var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                            HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                            {
                                CompanyID = CompanyID,
                                ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.YouCanNotOpenDoor),
                                Tenants = new List<int> { 0 },
                                ObjectName = "FENRIVEX",
                                FormatArgs = new string[] { request.TypeID.ToString(), request.TypeID.ToString() }
                            };
                            eventSender.SendEvent(hardwareEventMessage);
                            return;
                        }
                    }
                    else
                    {
                        var fenrivexDoor = (await oConn.FENRIVEXDoors_SearchAsync(TagHash: request.TagHash, DoorID: null, objectType: null).ConfigureAwait(false)).FirstOrDefault();
                        if (fenrivexDoor == null)
                        {
                            var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                            HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                            {
                                CompanyID = CompanyID,
                                ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.TagIDNotFound),
                                Tenants = new List<int> { 0 },
                                ObjectName = "FENRIVEX",
                                FormatArgs = new string[] { request.TypeID.ToString(), request.TypeID.ToString() }
                            };
                            eventSender.SendEvent(hardwareEventMessage);
                            return;
                        }
                        // When the request also names a door, it must be the same door and type
                        // that the tag resolves to; a mismatch is reported as TagIDNotFound. A
                        // DoorID of 0 accepts whatever door the tag points to.
                        if (request.DoorID > 0)
                        {
                            if (request.DoorID != fenrivexDoor.ID || request.TypeID != (int)fenrivexDoor.ObjectType)
                            {
                                var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                                HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                                {
                                    CompanyID = CompanyID,
                                    ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                                    ObjectID = 0,
                                    Time = DateTime.Now,
                                    StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.TagIDNotFound),
                                    Tenants = new List<int> { 0 },
                                    ObjectName = "FENRIVEX",
                                };
                                eventSender.SendEvent(hardwareEventMessage);
                                return;
                            }
                        }
                        request.DoorID = fenrivexDoor.ID;
                        request.TypeID = (int)fenrivexDoor.ObjectType;
                        type = fenrivexDoor.ObjectType;

                        var openOption = fenrivexDoor.OpenOption.ToEnum<OpenDoorOption>();
                    }

                    // TenantID starts at -1 and changes only when the door row exists, so a
                    // missing row falls into the TenantID < 0 check below. AltTenantID stays -1
                    // unless the row supplies a value.
                    int AltTenantID = -1;
                    // Only DCD floors, DCD doors, Assa Abloy doors and Salto doors can be opened
                    // this way. Any other type, readers included, is logged as an error and
                    // dropped without a status event.
                    switch (type)
                    {
                        case ObjectType.DCDFloor:
                            var dcdFloor = (await oConn.DCDFloors_GetListAsync(ID: request.DoorID).ConfigureAwait(false)).FirstOrDefault();
                            if (dcdFloor != null)
                            {
                                TenantID = dcdFloor.TenantID;
                                AltTenantID = dcdFloor?.AltTenantID ?? AltTenantID;
                            }
                            break;
                        case ObjectType.DCDDoor:
                            var dcdDoor = (await oConn.DCDDoors_GetListAsync(ID: request.DoorID).ConfigureAwait(false)).FirstOrDefault();
                            if (dcdDoor != null)
                            {
                                TenantID = dcdDoor.TenantID;
                                AltTenantID = dcdDoor?.AltTenantID ?? AltTenantID;
                            }
                            break;
                        case ObjectType.AssaAbloyDoor:
                            var assaAbloyDoor = (await oConn.AssaAbloyDoors_GetListAsync(ID: request.DoorID).ConfigureAwait(false)).FirstOrDefault();
                            if (assaAbloyDoor != null)
                            {
                                TenantID = assaAbloyDoor.TenantID;
                                AltTenantID = assaAbloyDoor?.AltTenantID ?? AltTenantID;
                            }
                            break;
                        case ObjectType.SaltoDoor:
                            var saltoDoor = (await oConn.SaltoDoors_GetListAsync(ID: request.DoorID).ConfigureAwait(false)).FirstOrDefault();
                            if (saltoDoor != null)
                            {
                                TenantID = saltoDoor.TenantID;
                                AltTenantID = saltoDoor?.AltTenantID ?? AltTenantID;
                            }
                            break;
                        default:
                            logger.LogError($"FENRIVEX integration. OpenDoor DoorID:{request.DoorID} for CardID={request.CardID}, CompanyID: {CompanyID}. Door type: {request.TypeID} Door Type is unknown.");
                            return;
                    }

                    if (TenantID < 0)
                    {
                        var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                        HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                        {
                            CompanyID = CompanyID,
                            ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.DoorIDorCardIDareIncorrect),
                            Tenants = new List<int> { 0 },
                            ObjectName = "FENRIVEX",
                        };
                        eventSender.SendEvent(hardwareEventMessage);
                        logger.LogError($"FENRIVEX integration. OpenDoor DoorID:{request.DoorID} for CardID={request.CardID}, CompanyID: {CompanyID}. Door not found.");
                        return;
                    }
                    // The event's tenants are the door's tenant plus its alternate tenant. For
                    // example, tenant 2 with alternate 5 gives [2, 5], while an alternate of -1
                    // gives [2].
                    var TenantIDs = new List<int>() { TenantID };
                    if (AltTenantID > -1)
                    {
                        TenantIDs.Add(AltTenantID);
                    }

                    // The access check runs against the resolved door ID and type, not the values
                    // the request originally carried.
                    if (!await _CardHasAccessToDevice(oConn, request.CardID, request.DoorID, type).ConfigureAwait(false))
                    {
                        var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();
                        HardwareEventMessage hardwareEventMessage = new HardwareEventMessage
                        {
                            CompanyID = CompanyID,
                            ObjectTypeID = ObjectType.FENRIVEXOpenDoorCommand,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.YouCanNotOpenDoor),
                            Tenants = new List<int> { 0 },
                            ObjectName = "FENRIVEX",
                            FormatArgs = new string[] { request.TypeID.ToString(), request.TypeID.ToString() }
                        };
                        eventSender.SendEvent(hardwareEventMessage);
                        logger.LogWarning($"FENRIVEX integration. OpenDoor DoorID:{request.DoorID} for CardID={request.CardID}, CompanyID: {CompanyID}. Card has no access level for the door.");
                        return;
                    }
                    #region send event message
                    // The success event goes to the door's own tenants, whereas every failure
                    // event above is sent for tenant 0.
                    var eventSender1 = scope.ServiceProvider.GetRequiredService<IEventSender>();
                    HardwareEventMessage hardwareEventMessage1 = new HardwareEventMessage
                    {
                        CompanyID = CompanyID,
                        ObjectTypeID = type,
                        ObjectID = request.DoorID,
                        Time = DateTime.Now,
                        StateValueID = new EventStateValue.FENRIVEXStatus(EventStateValue.FENRIVEXStatus.ValueIDs.YouCanOpenDoor),
                        Tenants = TenantIDs,
                    };
                    eventSender1.SendEvent(hardwareEventMessage1);
                    #endregion send event message

                    var controllerManager = scope.ServiceProvider.GetRequiredService<GalleLin.ServerCommon.Interfaces.IControllerManager>();
                    // The hardware type is derived from the door's object type. The command
                    // carries the single requesting card in CardsWithAccessIDs and its cardholder
                    // in CardholderID3.
                    CommandMessage commandMessage = new CommandMessage()
                    {
                        CommandID = HardwareCommands.OpenDoorFENRIVEX,
                        HardwareType = type.ObjectType2HardwareType(),
                        ObjectID = request.DoorID,
                        ObjectType = type,
                        CompanyID = CompanyID
                    };
                    commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardsWithAccessIDs, new int[] { request.CardID });
                    commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardholderID3, CardholderID);
                    await controllerManager.SendCommandMessage(new[] { commandMessage }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // request cannot be null here, since a null request returned before the try.
                logger.LogError(ex, $"FENRIVEX integration. OpenDoor for CardID={request.CardID}, CompanyID: {CompanyID}, DoorID:{request.DoorID} failed.");
            }
        }

        /// <summary>
        /// Builds a CardholderCards reply for one card with its ID, encoded number and validity,
        /// plus the owner's employee ID, names and a reduced photo. It adds MobileLockOne
        /// credentials only under the license conditions below. The reply is posted to api/Cards
        /// even when the card is not found; in that case it carries an empty card list and the
        /// requested cardholder ID.
        /// </summary>
        public async Task GetCards(int CompanyID, string DatabaseName, SendCardsListRequest request)
        {

            // Card IDs below 1 are rejected with only a log entry, and nothing is posted to the
            // cloud.
            if (request.CardID < 1)
            {
                logger.LogError($"Get Cards list for CardID:{request.CardID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
                return;
            }
            try
            {
                CardholderCards response = new CardholderCards();
                List<FENRIVEX.APIMobile.Card> cards = new List<FENRIVEX.APIMobile.Card>();
                response.Token = request.CompanyToken;
                // The reply keeps the cardholder ID from the request even when the card belongs to
                // someone else; that mismatch is only logged below.
                response.CardholderID = request.CardholderID;

                using (var scope = serviceProvider.CreateScope())
                {
                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(DatabaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);
                    int cardholderID = 0;
                    var card = (await oConn.Cards_GetListAsync(ID: request.CardID).ConfigureAwait(false)).FirstOrDefault();
                    if (card != null)
                    {
                        cardholderID = card.CardholderID;
                        FENRIVEX.APIMobile.Card card1 = new FENRIVEX.APIMobile.Card
                        {
                            ID = card.ID,
                            EncodedCardNumber = card.EncodedCardNumber,
                            ActivationDate = card.ActivationDate,
                            ExpirationDate = card.ExpirationDate,
                        };
                        cards.Add(card1);
                    }
                    if (cardholderID > 0)
                    {
                        if (cardholderID != request.CardholderID)
                        {
                            logger.LogWarning($"FENRIVEX integration. Discrepancy CardholderID and CardID! " +
                                $"Requested CardholderID={request.CardholderID} but CardID belongs to another CardholderID={cardholderID}. " +
                                $"CompanyID: {CompanyID}");
                        }
                        // Names and employee ID come from the card's actual owner, not from the
                        // requested cardholder.
                        var cardHolder = (await oConn.Cardholders_GetListAsync(ID: cardholderID).ConfigureAwait(false)).FirstOrDefault();
                        if (cardHolder != null)
                        {
                            response.EmployeeID = cardHolder.EmployeeID;
                            response.FirstName = cardHolder.FirstName;
                            response.LastName = cardHolder.LastName;
                        }
                        // The image is null whenever it cannot be found or read, and the reply is
                        // still posted without it.
                        response.Image = await GetCardholderImage(CompanyID, oConn, cardholderID).ConfigureAwait(false);

                        // Credentials are added only under a non-demo license that has the
                        // FENRIVEX optional feature enabled and a FossAndFlutter level above zero.
                        // Errors while reading them are logged, and the reply goes out without
                        // them.
                        var license = scope.ServiceProvider.GetRequiredService<ILicense>();
                        if (license != null)
                        {
                            var lic = license.GetLicense(CompanyID);
                            if (lic != null && !lic.IsDemoVersion)
                            {

                                if (lic.OptionalFeatures.Any(x => x.Key == OptionalFeatures.FENRIVEX && x.Value))
                                {
                                    if (lic.LicenseFeatureLevel.Any(x => x.Key == GalleLin.Common.LicenseFeature.FossAndFlutter && x.Value > 0))
                                    {
                                        try
                                        {
                                            await _FillMobileLockOneCredentials(oConn, cardholderID, response).ConfigureAwait(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.LogError(ex, $"Error while filling MobileLockOne credentials. CompanyID:{CompanyID}; CardholderID:{cardholderID}");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    response.Cards = cards;

                    var client = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                    client.ClientName = "FenrivexHttpClient";
                    await client.Post(
                        MobileCloud,
                        "api/Cards",
                        response
                    ).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Get Cards for CardID={request.CardID}. CompanyID: {CompanyID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
            }
        }
        /// <summary>
        /// Sends FENRIVEX the doors the card may open (each FENRIVEX door to which one of the card's
        /// access levels gives access), as GetCards sends the card list.
        /// </summary>
        public async Task GetDoors(int CompanyID, string DatabaseName, SendDoorsListRequest request)
        {
            // As in GetCards, card IDs below 1 are only logged and nothing is posted.
            if (request.CardID < 1)
            {
                logger.LogError($"Get Doors list for CardID:{request.CardID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
                return;
            }
            try
            {
                CardholderDoors response = new CardholderDoors { CardID = request.CardID, Token = request.CompanyToken };
                List<FENRIVEX.APIMobile.Door> doors = new List<FENRIVEX.APIMobile.Door>();
                using (var scope = serviceProvider.CreateScope())
                {
                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(DatabaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);
                    // Checks every FENRIVEX door in the database, each with its own access-level
                    // queries, so the cost grows with the number of doors times the card's access
                    // levels. The reply is posted even when no door qualifies, with an empty list.
                    foreach (var door in await oConn.FENRIVEXDoors_GetListAsync().ConfigureAwait(false))
                    {
                        if (await _CardHasAccessToDevice(oConn, request.CardID, door.ID, door.ObjectType).ConfigureAwait(false))
                        {
                            // Each permitted door is sent with its ID, its type as an integer and
                            // its open option converted to OpenDoorOption.
                            doors.Add(new FENRIVEX.APIMobile.Door { ID = door.ID, TypeID = (int)door.ObjectType, OpenOption = door.OpenOption.ToEnum<OpenDoorOption>() });
                        }
                    }
                    response.Doors = doors;

                    var client = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                    client.ClientName = "FenrivexHttpClient";
                    await client.Post(
                        MobileCloud,
                        "api/Doors",
                        response
                    ).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Get Doors for CardID={request.CardID}. CompanyID: {CompanyID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
            }
        }

        /// <summary>
        /// Sends the name, CCTV type and extra data of every camera attached to the given door and
        /// door type. It requires positive cardholder, door and type IDs. When the database has no
        /// cameras at all, nothing is posted; when cameras exist but none match the door, an empty
        /// list is posted.
        /// </summary>
        public async Task GetLiveView(int companyID, string databaseName, GetLiveViewRequest request)
        {
            if (request == null || request.CardholderID < 1 || request.DoorID < 1 || request.TypeID < 1)
            {
                logger.LogError($"FENRIVEX integration. Get Live View for CardholderID={request?.CardholderID}; DoorID={request?.DoorID}; DoorTypeID={request?.TypeID}. CompanyID: {companyID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
                return;
            }

            ObjectType doorType = (ObjectType)request.TypeID;
            try
            {
                LiveViewResponse response = new LiveViewResponse();

                response.Token = request.CompanyToken;
                response.CardholderID = request.CardholderID;
                response.DoorTypeID = request.TypeID;
                response.DoorID = request.DoorID;
                response.LiveCams = new List<FENRIVEX.APIMobile.LiveView>();

                using (var scope = serviceProvider.CreateScope())
                {
                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(databaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);

                    var allCams = await oConn.CCTVCameras_GetListAsync().ConfigureAwait(false);
                    if (allCams == null || !allCams.Any())
                    {
                        return;
                    }

                    // A camera matches only when both its door ID and its door object type equal
                    // the request's.
                    response.LiveCams = allCams
                        .Where(c => c.DoorID == request.DoorID && c.DoorObjectTypeID == doorType)
                        .Select(cam => new FENRIVEX.APIMobile.LiveView
                        {
                            Name = cam.Name,
                            CCTVType = (int)cam.CCTVType,
                            Extra = cam.Extra
                        })
                        .ToList();
                    var client = scope.ServiceProvider.GetRequiredService<GalleLin.Common.Interfaces.IHttpClient>();
                    client.ClientName = "FenrivexHttpClient";
                    await client.Post(
                            MobileCloud,
                            "api/LiveView",
                            response
                        ).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Get Live View for DoorID={request.DoorID}; DoorTypeID={request.TypeID}. CompanyID: {companyID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
            }
        }
        /// <summary>
        /// Returns the cardholder's first stored image, shrunk by ReduceImageSize to at most 200 by
        /// 200, or the original bytes if shrinking throws. It returns null when the ImagePath
        /// option is unset or the folder is missing, when the file is absent, or when any other
        /// error occurs.
        /// </summary>
        private async Task<byte[]> GetCardholderImage(int CompanyID, IMillenniumNet oConn, int cardholderID)
        {
            try
            {
                string imagePath = await GetImagePath(oConn).ConfigureAwait(false);
                if (string.IsNullOrEmpty(imagePath) || !Directory.Exists(imagePath))
                {
                    return null;//no image available due to misconfiguration

                }
                var images = await oConn.CardholderImages_GetListAsync(CardholderID: cardholderID, imageTypeID: ImageType.Image).ConfigureAwait(false);
                // With no image row the file name is empty. Combining it with the folder yields
                // the folder path itself, which File.Exists reports as false, so the method
                // returns null below.
                string filename = images.FirstOrDefault()?.FileName ?? string.Empty;//get the first image
                if (filename == null)
                {
                    return null;//no image available
                }

                // Stored file names are taken as relative to the ImagePath customer option.
                filename = Path.Combine(imagePath, filename);
                if (!File.Exists(filename))
                {
                    return null;//no image available
                }

                try
                {
                    return ReduceImageSize(filename, 200, 200);
                }
                catch (Exception innerEx)
                {
                    logger.LogError(innerEx, $"FENRIVEX integration. Error while reducing size of cardholder image. CompanyID: {CompanyID}, CardholderID: {cardholderID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
                    //if reducing the image fails then let's try to return the original image
                }

                // Reached only when resizing threw; the unchanged file is returned instead.
                return await File.ReadAllBytesAsync(filename);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"FENRIVEX integration. Error while reading cardholder image. CompanyID: {CompanyID}, CardholderID: {cardholderID}. Thread Id={Thread.CurrentThread.ManagedThreadId}");
            }
            return null;
        }
        /// <summary>
        /// Limits each dimension to its maximum independently, without keeping the aspect ratio.
        /// For example, a 400 by 300 photo becomes 200 by 200, a 150 by 600 photo becomes 150 by
        /// 200, and smaller images keep their size. The parameterless SKImage.Encode produces PNG
        /// data.
        /// </summary>
        private byte[] ReduceImageSize(string filename, int maxWidth, int maxHeight)
        {
            //Load the image
            var original = SKBitmap.Decode(filename);

            // SKBitmap.Decode returns null for an unreadable file, so this line then throws.
            // GetCardholderImage catches that and falls back to the raw file bytes.
            var currentHeight = Math.Min(maxHeight, original.Height);
            var currentWidth = Math.Min(maxWidth, original.Width);

            //Resize the image
            SKSamplingOptions options = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear);
            using var resized = original.Resize(new SKImageInfo(currentWidth, currentHeight), options);
            using var image = SKImage.FromBitmap(resized);
            using var rawJpg = image.Encode();

            return rawJpg.ToArray();
        }
        /// <summary>
        /// Reads the ImagePath customer option and returns an empty string when it is absent.
        /// Exceptions propagate to GetCardholderImage's catch.
        /// </summary>
        private async Task<string> GetImagePath(IMillenniumNet oConn)
        {
            try
            {
                return (await oConn.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.ImagePath).ConfigureAwait(false)).FirstOrDefault()?.Value ?? string.Empty;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Runs the visitor creation only for a non-demo license with the FENRIVEX optional feature
        /// enabled. Otherwise it returns without posting any status to the cloud. The scope it
        /// creates supplies the database context and services used by the private overload.
        /// </summary>
        internal async Task CreateVisitor(int CompanyID, string DatabaseName, VisitorCreateRequest visitorCreateRequest)
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var license = scope.ServiceProvider.GetRequiredService<GalleLin.ServerCommon.Interfaces.ILicense>();
                    if (license != null)
                    {
                        var lic = license.GetLicense(CompanyID);
                        if (lic != null && !lic.IsDemoVersion)
                        {
                            if (lic.OptionalFeatures.Any(x => x.Key == OptionalFeatures.FENRIVEX && x.Value))
                            {
                                await CreateVisitor(scope.ServiceProvider, CompanyID, DatabaseName, visitorCreateRequest).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{caller:l} {companyID},{databaseName}, {@visitorCreateRequest}",
                        Helpers.GetFullName(this), CompanyID, DatabaseName, visitorCreateRequest);
            }
        }
        /// <summary>
        /// Applies the same license gate as CreateVisitor before deleting. When the gate fails,
        /// nothing is deleted and nothing is reported.
        /// </summary>
        internal async Task DeleteVisitor(int CompanyID, string DatabaseName, string companyToken, int RequestID, int VisitorID)
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var license = scope.ServiceProvider.GetRequiredService<GalleLin.ServerCommon.Interfaces.ILicense>();
                    if (license != null)
                    {
                        var lic = license.GetLicense(CompanyID);
                        if (lic != null && !lic.IsDemoVersion)
                        {
                            if (lic.OptionalFeatures.Any(x => x.Key == OptionalFeatures.FENRIVEX && x.Value))
                            {
                                await DeleteVisitor(scope.ServiceProvider, CompanyID, DatabaseName, companyToken, RequestID, VisitorID).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "{caller:l} {companyID},{databaseName}, {RequestID}, {VisitorID}",
                        Helpers.GetFullName(this), CompanyID, DatabaseName, RequestID, VisitorID);
            }
        }

        /// <summary>
        /// Client ID and secret come from the MobileLockOne configuration, and each is empty when
        /// its option is missing. User name and password are set only when the cardholder has a
        /// MobileLockOne record; otherwise they stay unset in the reply.
        /// </summary>
        private async Task _FillMobileLockOneCredentials(IMillenniumNet oConn, int cardholderID, CardholderCards response)
        {
            response.MLOClientID = await _ReadMobileLockOneConfig(oConn, GalleLin.Common.MobileLockOne.ConfigurationOption.MLOClientID).ConfigureAwait(false);
            response.MLOSecret = await _ReadMobileLockOneConfig(oConn, GalleLin.Common.MobileLockOne.ConfigurationOption.MLOClientSecret).ConfigureAwait(false);

            var mobileLockOneCardholder = (await oConn.MobileLockOneCardholders_GetListAsync(cardholderID: cardholderID).ConfigureAwait(false)).FirstOrDefault();
            if (mobileLockOneCardholder != null)
            {
                response.MLOUserName = mobileLockOneCardholder.Username;
                response.MLOPassword = mobileLockOneCardholder.Password;
            }
        }
        /// <summary>
        /// Returns an empty string only when the option row is missing. An existing row's Value is
        /// passed through unchanged.
        /// </summary>
        private async Task<string> _ReadMobileLockOneConfig(IMillenniumNet oConn, GalleLin.Common.MobileLockOne.ConfigurationOption option)
        {
            var configurationItem = await oConn.MobileLockOne_GetConfigurationOptionAsync(option).ConfigureAwait(false);
            if (configurationItem == null)
            {
                return string.Empty;
            }

            return configurationItem.Value;
        }

        /// <summary>
        /// Rejects notifications with no lock ID, no MAC or no records. It deserializes the records
        /// string as a JSON array of LockRecord. A test lock gets a single virtual event. Any other
        /// lock must exist in the database with the same ID and a matching MAC, and then each
        /// record is normalized and sent as its own audit event.
        /// </summary>
        public async Task SendMobileLockOneEvent(int companyID, string databaseName, LockRecordsNotification lockRecordsNotify)
        {
            if (lockRecordsNotify == null || lockRecordsNotify.lockId == 0 || string.IsNullOrEmpty(lockRecordsNotify.lockMac))
            {
                return;
            }

            if (string.IsNullOrEmpty(lockRecordsNotify.records))
            {
                return;
            }

            try
            {
                // A malformed JSON string throws here, and the error is logged by the catch below.
                var records = Newtonsoft.Json.JsonConvert.DeserializeObject<LockRecord[]>(lockRecordsNotify.records);
                if (records == null || records.Length == 0)
                {
                    return;
                }
                using (var scope = serviceProvider.CreateScope())
                {
                    var eventSender = scope.ServiceProvider.GetRequiredService<IEventSender>();

                    // The test path sends only the first record and never opens the database.
                    if (lockRecordsNotify.lockMac == TestLockMac && lockRecordsNotify.lockId == TestLockId)
                    {
                        logger.LogInformation($"Processing Test MobileLockOneEvent (lockId:{lockRecordsNotify.lockId}; lockMac:{lockRecordsNotify.lockMac}) CompanyID:{companyID}");

                        var virtualLock = new GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneLock()
                        {
                            ID = lockRecordsNotify.lockId,
                            Name = $"Virtual Lock {lockRecordsNotify.lockId}"
                        };

                        // A JSON null as the first array entry is replaced by an Unknown record,
                        // so the test event is still sent.
                        var testEvent = records.FirstOrDefault();
                        if (testEvent == null)
                        {
                            testEvent = new LockRecord
                            {
                                recordTypeFromLock = RecordTypeFromLock.Unknown,
                                recordType = LockRecordType.Unknown
                            };
                        }
                        _SendLockEvent(eventSender, virtualLock, testEvent, companyID);

                        return;
                    }

                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(databaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);

                    var mobileLockOneLock = await _GetMobileLockOneLock(oConn, lockRecordsNotify.lockId).ConfigureAwait(false);
                    // Drops unknown locks and locks whose stored MAC differs from the notified
                    // one, compared without regard to case. No event or log entry is produced.
                    if (mobileLockOneLock == null || mobileLockOneLock.ID != lockRecordsNotify.lockId || string.Compare(mobileLockOneLock.MacAddress, lockRecordsNotify.lockMac, true) != 0)
                    {
                        return;
                    }

                    // Records are processed one at a time in array order. Normalizing comes first
                    // because the event uses the record's username as its origin name.
                    foreach (var rec in records)
                    {
                        await _NormalizeEvent(oConn, rec).ConfigureAwait(false);

                        _SendLockEvent(eventSender, mobileLockOneLock, rec, companyID);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("FENRIVEXClient.SendMobileLockOneEvent()", ex);
            }
        }

        /// <summary>
        /// For set-password and reset-password records, replaces the username with the matching
        /// cardholder's full name. Errors are logged, and the record keeps its original username.
        /// </summary>
        private async Task _NormalizeEvent(IMillenniumNet oConn, LockRecord r)
        {
            try
            {
                switch (r.recordTypeFromLock)
                {
                    case RecordTypeFromLock.OpenLock_SetPassword:
                    case RecordTypeFromLock.OpenLock_ResetPassword:
                        r.username = await _GetCardholderNameByUsername(oConn, r.username).ConfigureAwait(false);
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError("FENRIVEXClient.NormalizeEvent()", ex);
            }
        }

        /// <summary>
        /// Falls back to the given username when it is empty or when no full name is found for it.
        /// </summary>
        private async Task<string> _GetCardholderNameByUsername(IMillenniumNet oConn, string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return username;
            }

            var fullName = await oConn.MobileLockOneCardholders_GetFullNameAsync(username).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(fullName))
            {
                return fullName;
            }

            return username;
        }

        /// <summary>
        /// Builds one MobileLockOne lock audit event from a record. The lock's ID and name identify
        /// the object, the username becomes the origin name, and the description of recordType goes
        /// into AdditionalInfo. Errors are logged and not rethrown.
        /// </summary>
        private void _SendLockEvent(IEventSender eventSender, GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneLock l, LockRecord r, int companyID)
        {
            try
            {
                // The cast reuses the numeric value of recordTypeFromLock as an audit ValueID.
                // Numbers the audit enum does not define become Undefined.
                var stateValueId = (EventStateValue.MobileLockOneLock.LockAudit.ValueIDs)r.recordTypeFromLock;
                if (!Enum.IsDefined(typeof(EventStateValue.MobileLockOneLock.LockAudit.ValueIDs), stateValueId))
                {
                    stateValueId = EventStateValue.MobileLockOneLock.LockAudit.ValueIDs.Undefined;
                }

                var hardwareEventMessage = new HardwareEventMessage
                {
                    CompanyID = companyID,
                    HardwareTypeID = HardwareType.MobileLockOne,
                    ObjectTypeID = ObjectType.MobileLockOneLock,
                    ObjectID = l.ID,
                    ObjectName = l.Name,
                    OriginName = r.username,
                    StateValueID = new EventStateValue.MobileLockOneLock.LockAudit(stateValueId),
                    AdditionalInfo = GalleLin.Common.AttributeHelper.GetDescriptionAttribute(r.recordType)
                };

                eventSender.SendEvent(hardwareEventMessage);
            }
            catch (Exception ex)
            {
                logger.LogError("FENRIVEXClient.SendMobileLockOneEvent.SendLockEvent", ex);
            }
        }

        /// <summary>
        /// Returns the first lock with the given ID, or null.
        /// </summary>
        private async Task<GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneLock> _GetMobileLockOneLock(IMillenniumNet oConn, int lockId)
        {
            return (await oConn.MobileLockOneLocks_GetListAsync(id: lockId).ConfigureAwait(false)).FirstOrDefault();
        }

        /// <summary>
        /// Requires both a user name and a password. It saves them as MobileLockOne configuration
        /// options in the company database, then sends an Update command for the MobileLockOne
        /// configuration object.
        /// </summary>
        public async Task SendMobileLockOneCredentials(int companyID, string databaseName, MobileLockOneCredentials mobileLockOneCredentials)
        {
            logger.LogInformation("FENRIVEX sends you new MobileLockOne credentials");

            if (mobileLockOneCredentials == null)
            {
                logger.LogError("New MobileLockOne credentials are empty");
                return;
            }
            if (string.IsNullOrEmpty(mobileLockOneCredentials.Username) || string.IsNullOrEmpty(mobileLockOneCredentials.Password))
            {
                logger.LogError("New MobileLockOne credentials. Username or password is empty!");
                return;
            }

            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var oConn = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    oConn.ChangeDatabase(databaseName);
                    await oConn.OpenAsync().ConfigureAwait(false);

                    // The user name is saved before the password without a transaction. If the
                    // second save throws, the new user name stays saved and no Update command is
                    // sent.
                    await oConn.MobileLockOne_SaveConfigurationOptionAsync(new GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneConfigurationItem
                    {
                        Name = GalleLin.Common.MobileLockOne.ConfigurationOption.MLOUserName,
                        Value = mobileLockOneCredentials.Username ?? string.Empty
                    }).ConfigureAwait(false);

                    await oConn.MobileLockOne_SaveConfigurationOptionAsync(new GalleLin.DataProvider.Models.MillenniumNet.MobileLockOneConfigurationItem
                    {
                        Name = GalleLin.Common.MobileLockOne.ConfigurationOption.MLOPassword,
                        Value = mobileLockOneCredentials.Password ?? string.Empty
                    }).ConfigureAwait(false);

                    var controllerManager = scope.ServiceProvider.GetRequiredService<IControllerManager>();

                    logger.LogInformation("New MobileLockOne have been saved");
                    await _SendMobileLockOneCredentialsChangedEvent(controllerManager, companyID).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Setting new MobileLockOne credentials failed");
            }
        }

        /// <summary>
        /// Failures are only logged, so SendMobileLockOneCredentials still reports the credentials
        /// as saved.
        /// </summary>
        private async Task _SendMobileLockOneCredentialsChangedEvent(IControllerManager controllerManager, int companyID)
        {
            try
            {
                var commandMessage = new CommandMessage
                {
                    CommandID = HardwareCommands.Update, //Update
                    CompanyID = companyID,
                    HardwareType = HardwareType.MobileLockOne,
                    ObjectID = 0,
                    ObjectType = ObjectType.MobileLockOneConfiguration,
                    SenderID = 0
                };
                await controllerManager.SendCommandMessage(new[] { commandMessage });
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "SendMobileLockOneCredentialsChangedEvent() failed");
            }
        }

        /// <summary>
        /// Equality uses ID and TypeID only, so Distinct in CreateVisitor treats the same device
        /// granted under different tenants as one.
        /// </summary>
        private class HardwareDevice
        {
            public int ID { get; set; }
            public ObjectType TypeID { get; set; }
            public int TenantID { get; set; }
            public override bool Equals(object obj)
            {
                return obj is HardwareDevice device && ID == device.ID && TypeID == device.TypeID;
            }
            public override int GetHashCode()
            {
                // Equal devices get equal hashes, as Equals requires. An ID and type whose values
                // are swapped, such as 3 and 5 against 5 and 3, also collide, which only costs
                // extra equality checks.
                return ID.GetHashCode() ^ TypeID.GetHashCode();
            }
        }
    }
}
