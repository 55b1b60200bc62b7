/*
 * Registers the client-side service classes against their contract interfaces in a Microsoft
 * dependency injection collection, so a consumer can ask for an interface and receive a concrete
 * client. Every binding uses transient lifetime, so each resolution builds a fresh instance and no
 * state held inside one instance is shared with another consumer. The extension method only adds
 * descriptors. Nothing is constructed until a provider built from the collection resolves a
 * service, so registration order does not matter as long as every dependency is added before the
 * provider is built. Several interfaces and classes share simple names across the imported
 * namespaces, so aliases and namespace-qualified names select the exact pair being bound.
 */
using GalleLin.Common;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Interfaces.ServerClient.Badging;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Interfaces.ServerClient.Diagnostics;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Interfaces.ServerClient.HistoricalLog;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Interfaces.ServerClient.Reports;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Interfaces.ServerClient.Update;
using GalleLin.Ultra.Services.HttpClient.AlarmEventDefinition;
using GalleLin.Ultra.Services.HttpClient.Badging;
using GalleLin.Ultra.Services.HttpClient.Cardholders;
using GalleLin.Ultra.Services.HttpClient.Common;
using GalleLin.Ultra.Services.HttpClient.DatabaseOperatrion;
using GalleLin.Ultra.Services.HttpClient.Diagnostics;
using GalleLin.Ultra.Services.HttpClient.EventMonitor;
using GalleLin.Ultra.Services.HttpClient.ExternalSystems;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Services.HttpClient.HistoricalLog;
using GalleLin.Ultra.Services.HttpClient.Maps;
using GalleLin.Ultra.Services.HttpClient.Reports;
using GalleLin.Ultra.Services.HttpClient.Settings;
using GalleLin.Ultra.Services.HttpClient.SystemAdministration;
using GalleLin.Ultra.Services.HttpClient.Update;
using AssaAbloyContracts = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using MercuryContracts = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using DcdContracts = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using SettingsContracts = GalleLin.Ultra.Interfaces.ServerClient.Settings;

namespace GalleLin.Ultra.Services.HttpClient
{
    /// <summary>
    /// Provides extension methods to register HTTP client services and related dependencies in an 
    /// IServiceCollection.
    /// </summary>
    /// <remarks>Use this class to simplify the registration of HTTP client service and its  associated
    /// dependencies in dependency injection containers. This is particularly useful in applications  that use
    /// Microsoft.Extensions.DependencyInjection for managing dependencies. Example: 
    /// <code>  var serviceCollection = new ServiceCollection();
    ///  serviceCollection.AddHttpClientService();
    ///  </code></remarks>
    public static class _ServiceConfigurationExtention
    {
        /// <summary>
        /// Registers HTTP client services and related dependencies into the specified service collection.
        /// </summary>
        /// <remarks>This method registers all server client services used by the application as transient services,
        /// including domain recognition. Call this method during application startup to add HTTP client
        /// capabilities to the service container.</remarks>
        /// <param name="services">The <see cref="IServiceCollection"/> to which the HTTP client services and their dependencies are added. 
        /// Cannot be null.</param>
        /// <returns>An <see cref="IServiceCollection"/> instance with the HTTP client services and their dependencies registered. 
        /// This allows for method chaining.</returns>
        public static IServiceCollection AddHttpClientService(this IServiceCollection services)
        {
            // REGISTER SERVICES

            services.AddTransient<IDomainRecognition, DomainRecognition>();
            // Each AddTransient call appends a descriptor rather than replacing one. If an
            // interface is registered more than once, resolving a single instance yields the
            // implementation added last, while asking for an enumerable of that interface yields
            // every registered implementation in the order added.
            services.AddTransient<IOperators, Operators>();
            services.AddTransient<IOperatorLevels, OperatorLevels>();
            services.AddTransient<IAlarmSounds, AlarmSounds>();
            services.AddTransient<ICardholderFields, CardholderFields>();
            services.AddTransient<IOperatorCommands, OperatorCommands>();
            services.AddTransient<IEventColors, EventColors>();
            services.AddTransient<ICustomerSettings, CustomerSettings>();
            services.AddTransient<IAlarmEventSettings, AlarmEventSettings>();
            // Update, EventMonitor, Cardholders and HistoricalLog each name both a class and a
            // nested namespace of this namespace. Inside this namespace the bare name binds to the
            // nested namespace before any using directive is consulted, so the Namespace.Class
            // form is needed for these lines to compile.
            services.AddTransient<IUpdate, Update.Update>();
            services.AddTransient<IAlarmEventSettings, AlarmEventSettings>();
            services.AddTransient<IThreatLevels, ThreatLevels>();
            // Same class-and-namespace clash as the Update binding, hence the repeated name.
            services.AddTransient<IEventMonitor, EventMonitor.EventMonitor>();
            services.AddTransient<IAlarmAckMessages, AlarmAckMessages>();
            services.AddTransient<ITenants, Tenants>();
            services.AddTransient<ICardFormats, CardFormats>();
            services.AddTransient<ITimePeriods, TimePeriods>();
            services.AddTransient<IFileUploader, FileUploader>();
            services.AddTransient<ISites, Sites>();
            // The DCD, Mercury and AssaAbloy contract namespaces are all imported and each
            // declares an IDoors, so the alias picks the DCD contract. The implementation is also
            // reached through HardwareConfiguration.DCD because a Doors class is visible from
            // three imported namespaces, and a bare Doors would be an ambiguous reference.
            services.AddTransient<DcdContracts.IDoors, HardwareConfiguration.DCD.Doors>();
            // IElevators and Elevators exist under both DCD and Mercury, so both sides of this
            // binding are qualified in the same way as the doors line above.
            services.AddTransient<DcdContracts.IElevators, HardwareConfiguration.DCD.Elevators>();
            // Unqualified names such as IRCDs and RCDs compile only while exactly one imported
            // namespace declares a type with that name. A same-named type added to another
            // imported namespace would make them ambiguous, and they would then need the alias or
            // qualified style used for doors.
            services.AddTransient<IRCDs, RCDs>();
            services.AddTransient<IRcdRelays, RcdRelays>();
            services.AddTransient<IDeviceMaps, DeviceMaps>();
            services.AddTransient<IFloors, Floors>();
            services.AddTransient<IElevatorCars, ElevatorCars>();
            services.AddTransient<IInputOutputs, InputOutputs>();
            // The Cardholders class shares its name with its namespace, so it is qualified like
            // Update.
            services.AddTransient<ICardholders, Cardholders.Cardholders>();
            services.AddTransient<IGroups, Groups>();
            services.AddTransient<IHotCommands, HotCommands>();
            services.AddTransient<IHotCommandGroups, HotCommandGroups>();
            services.AddTransient<IHolidays, Holidays>();
            services.AddTransient<IAccessLevels, AccessLevels>();
            services.AddTransient<IFavoriteDevices, FavoriteDevices>();
            services.AddTransient<IOperatorEventFilters, OperatorEventFilters>();
            // The implementation is named through its Reports namespace, which fixes the binding
            // to that class regardless of the using directives. License, ComponentVersion, ExTasks
            // and Tableau below use the same style.
            services.AddTransient<IReportTypes, Reports.ReportTypes>();
            services.AddTransient<IReportsScheduled, ReportsScheduled>();
            services.AddTransient<IThreatLevelAlarmCards, ThreatLevelAlarmCards>();
            services.AddTransient<IThreatLevelEventTriggers, ThreatLevelEventTriggers>();
            services.AddTransient<IAlarmEventDefinitions, AlarmEventDefinitions>();
            services.AddTransient<IRoutingTemplates, RoutingTemplates>();
            services.AddTransient<IAcknowledgementTemplates, AcknowledgementTemplates>();
            services.AddTransient<IAlarmExternalCommands, AlarmExternalCommands>();
            services.AddTransient<ISmtpSettings, SmtpSettings>();
            services.AddTransient<IHistoricalLogSettings, HistoricalLogSettings>();
            services.AddTransient<IProductRegistration, ProductRegistration>();
            services.AddTransient<IFoldersConfiguration, FoldersConfiguration>();
            services.AddTransient<ILicense, Settings.License>();
            services.AddTransient<ICardholderCustomFields, CardholderCustomFields>();
            services.AddTransient<ICardsViewConfig, CardsViewConfig>();
            services.AddTransient<IDropDownFields, DropDownFields>();
            services.AddTransient<IEventsForCardsExpiration, EventsForCardsExpiration>();
            // ISchedules and Schedules exist in both the Settings and AssaAbloy namespaces. The
            // alias and qualification bind the settings pair here, and the AssaAbloy pair is bound
            // further down. Because the two interfaces are distinct service types, neither
            // registration overrides the other.
            services.AddTransient<SettingsContracts.ISchedules, Settings.Schedules>();
            services.AddTransient<IGroupedSchedules, GroupedSchedules>();
            // FENRIVEX is qualified by its Diagnostics namespace to pin the exact implementation type
            // being bound.
            services.AddTransient<IUMC, Diagnostics.FENRIVEX>();
            services.AddTransient<IRestartServices, RestartServices>();
            services.AddTransient<IRestartCommunicators, RestartCommunicators>();
            services.AddTransient<IComponentVersion, Diagnostics.ComponentVersion>();
            services.AddTransient<IExTasks, Diagnostics.ExTasks>();
            services.AddTransient<ILongOperations, LongOperations>();
            services.AddTransient<IDatabaseBackup, DatabaseBackup>();
            services.AddTransient<IRestoreDatabase, RestoreDatabase>();
            services.AddTransient<ICardholderImportExport, CardholderImportExport>();
            // HistoricalLog is both the namespace and the class, so the qualified form is required
            // here as well.
            services.AddTransient<IHistoricalLog, HistoricalLog.HistoricalLog>();
            services.AddTransient<IFloorMaps, FloorMaps>();
            services.AddTransient<IActiveOperators, ActiveOperators>();
            services.AddTransient<ICardholderImages, CardholderImages>();
            services.AddTransient<ICardholderTemplates, CardholderTemplates>();
            services.AddTransient<ICardholdersBatch, CardholdersBatch>();
            services.AddTransient<IVisitorsBlocked, VisitorsBlocked>();
            // Unlike the FENRIVEX binding above, FENRIVEXDoors is written without a namespace and
            // is found through the using directives.
            services.AddTransient<IUMCDoors, FENRIVEXDoors>();
            services.AddTransient<ICardholderAccessHistory, CardholderAccessHistory>();
            // The interface is written as a path relative to the enclosing GalleLin.Ultra
            // namespace, which names the EventMonitor contract explicitly. The ImageVerification
            // implementation is left to the using directives.
            services.AddTransient<Interfaces.ServerClient.EventMonitor.IImageVerification, ImageVerification>();
            services.AddTransient<IDashboard, Dashboard>();
            services.AddTransient<IExTaskCommands, ExTaskCommands>();
            services.AddTransient<ICctvSettings, CctvSettings>();
            services.AddTransient<ICctvCameras, CctvCameras>();
            services.AddTransient<IReadDriverLicense, ReadDriverLicense>();
            services.AddTransient<IEndUserPortalRegistration, EndUserPortalRegistration>();
            services.AddTransient<IAutoImportConfig, AutoImportConfig>();
            services.AddTransient<IFaceRecognition, FaceRecognition>();
            services.AddTransient<ITestWebAvailable, TestWebAvailable>();
            services.AddTransient<ICars, Cars>();
            services.AddTransient<IVisitorTenants, VisitorTenants>();
            services.AddTransient<IMgiAlarmClips, MgiAlarmClips>();
            services.AddTransient<IEventColorSchemes, EventColorSchemes>();
            services.AddTransient<IBadgeLayout, BadgeLayout>();
            services.AddTransient<IIntercom2Ns, Intercom2Ns>();
            services.AddTransient<IIntercom2NCardholderFields, Intercom2NCardholderFields>();
            services.AddTransient<IIntercom2NCardholderFloors, Intercom2NCardholderFloors>();
            services.AddTransient<IMobileLockOneConfiguration, MobileLockOneConfiguration>();
            services.AddTransient<IMobileLockOneGateways, MobileLockOneGateways>();
            services.AddTransient<IMobileLockOneLocks, MobileLockOneLocks>();
            // Tableau is qualified through ExternalSystems, while its settings contract on the
            // next line resolves unqualified.
            services.AddTransient<ITableau, ExternalSystems.Tableau>();
            services.AddTransient<ITableauSettings, TableauSettings>();
            // Controllers and Readers exist under both Mercury and AssaAbloy, so the Mercury
            // contract alias and the HardwareConfiguration.Mercury path select the Mercury pair.
            // The Mercury doors and elevators lines that follow use the same pattern.
            services.AddTransient<MercuryContracts.IControllers, HardwareConfiguration.Mercury.Controllers>();
            services.AddTransient<IReaderTechnologies, ReaderTechnologies>();
            services.AddTransient<MercuryContracts.IReaders, HardwareConfiguration.Mercury.Readers>();
            // IOutputs, IInputs and IRegions resolve unqualified, so they rely on each of those
            // names being declared in only one imported namespace.
            services.AddTransient<IOutputs, Outputs>();
            services.AddTransient<IInputs, Inputs>();
            services.AddTransient<MercuryContracts.IDoors, HardwareConfiguration.Mercury.Doors>();
            services.AddTransient<MercuryContracts.IElevators, HardwareConfiguration.Mercury.Elevators>();
            services.AddTransient<IRegions, Regions>();
            services.AddTransient<IUltraHelp, UltraHelp>();
            services.AddTransient<ISpeechToText, SpeechToText>();
            services.AddTransient<IDahuaCamera, DahuaCamera>();
            // The Lanlato configuration, hubs and locks are three separate transient
            // registrations. A consumer needing all three receives independent instances of each.
            services.AddTransient<ILanlatoConfiguration, LanlatoConfiguration>();
            services.AddTransient<ILanlatoHubs, LanlatoHubs>();
            services.AddTransient<ILanlatoLocks, LanlatoLocks>();
            services.AddTransient<IDataCharts, DataCharts>();
            // This block mirrors the Mercury one for AssaAbloy. Since each alias yields a distinct
            // interface type, MercuryContracts.IControllers and AssaAbloyContracts.IControllers
            // coexist, and a consumer receives the vendor-specific client by asking for the
            // matching interface.
            services.AddTransient<AssaAbloyContracts.IControllers, HardwareConfiguration.AssaAbloy.Controllers>();
            services.AddTransient<IMagCardFields, MagCardFields>();
            // This is the AssaAbloy counterpart of the settings ISchedules binding. Swapping
            // either alias would bind a Schedules class to the wrong contract, and the generic
            // constraint would reject that only if the class does not implement the named
            // interface.
            services.AddTransient<AssaAbloyContracts.ISchedules, HardwareConfiguration.AssaAbloy.Schedules>();
            services.AddTransient<AssaAbloyContracts.IReaders, HardwareConfiguration.AssaAbloy.Readers>();
            services.AddTransient<AssaAbloyContracts.IDoors, HardwareConfiguration.AssaAbloy.Doors>();

            // The same collection instance that was passed in is returned, so startup code can
            // chain further registrations onto this call.
            return services;
        }
    }
}
