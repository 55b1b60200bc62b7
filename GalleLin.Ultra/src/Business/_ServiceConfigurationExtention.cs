/*
 * Registers the business-layer services with Microsoft.Extensions.DependencyInjection, so that a
 * consumer asking the container for a business interface receives the matching service class.
 * Every registration here is transient: each resolution builds a new instance, and the container
 * shares no service state between consumers. Interfaces whose short names repeat across hardware
 * families are written with their namespace, so each family keeps its own registration.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Business.Interfaces.Common;
using GalleLin.Ultra.Business.Interfaces.Diagnostics;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Business.Interfaces.Maps;
using GalleLin.Ultra.Business.Interfaces.Reports;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Business.Services.Cardholders;
using GalleLin.Ultra.Business.Services.Common;
using GalleLin.Ultra.Business.Services.Diagnostics;
using GalleLin.Ultra.Business.Services.EventMonitor;
using GalleLin.Ultra.Business.Services.ExternalSystems;
using GalleLin.Ultra.Business.Services.HardwareConfiguration;
using GalleLin.Ultra.Business.Services.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Business.Services.HardwareConfiguration.DCD;
using GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Services.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Business.Services.Maps;
using GalleLin.Ultra.Business.Services.Reports;
using GalleLin.Ultra.Business.Services.Settings;
using GalleLin.Ultra.Business.Services.SystemAdministration;
using GalleLin.Ultra.Business.Services.HardwareConfiguration.Lanlato;

namespace GalleLin.Ultra.Business
{
    /// <summary>
    /// Static so that AddBusinessServices can be an extension method on IServiceCollection; the
    /// class holds no state of its own.
    /// </summary>
    public static class _ServiceConfigurationExtention
    {
        /// <summary>
        /// Nothing is constructed here; the method only records the mappings. Calling it twice adds
        /// every mapping twice. A single resolve then gets the last one, while resolving an
        /// IEnumerable of the interface yields both instances.
        /// </summary>
        public static IServiceCollection AddBusinessServices(this IServiceCollection services)
        {
            // On each resolve, the container builds the implementation and fills its constructor
            // parameters from the same container. Every one of those dependencies must therefore
            // be registered somewhere in the collection before the first resolve.
            services.AddTransient<IAlarmAckMessages, AlarmAckMessages>();
            services.AddTransient<ITenants, Tenants>();
            services.AddTransient<ICardFormats, CardFormats>();
            services.AddTransient<ITimePeriods, TimePeriods>();
            services.AddTransient<IGroups, Groups>();
            services.AddTransient<ISites, Sites>();
            // IDoors and IElevators exist in both the DCD and Mercury namespaces, and both are
            // imported above, so the short name alone would be ambiguous. The namespace prefix
            // picks the DCD pair here.
            services.AddTransient<Interfaces.HardwareConfiguration.DCD.IDoors, Services.HardwareConfiguration.DCD.Doors>();
            services.AddTransient<IRCDs, RCDs>();
            services.AddTransient<Interfaces.HardwareConfiguration.DCD.IElevators, Services.HardwareConfiguration.DCD.Elevators>();
            services.AddTransient<ISiteConfiguration, SiteConfiguration>();
            services.AddTransient<IElevatorCars, ElevatorCars>();
            services.AddTransient<IFloors, Floors>();
            services.AddTransient<IRcdRealays, RcdRealays>();

            // These calls register distinct interfaces. Their order does not affect resolution,
            // because the container looks each one up by its own type.
            services.AddTransient<IMobileLockOneLocks, MobileLockOneLocks>();
            services.AddTransient<IMobileLockOneGateways, MobileLockOneGateways>();
            services.AddTransient<IMobileLockOneConfiguration, MobileLockOneConfiguration>();

            services.AddTransient<IHotCommands, HotCommands>();
            services.AddTransient<IHotCommandGroups, HotCommandGroups>();
            services.AddTransient<IHolidays, Holidays>();
            // AccessLevels in turn asks the container for an ILoggerAdapter and for the client
            // IAccessLevels it wraps. Both must be resolvable from this collection, or resolving
            // it throws.
            services.AddTransient<IAccessLevels, AccessLevels>();
            services.AddTransient<IFavoriteDevices, FavoriteDevices>();

            services.AddTransient<IOperators, Operators>();
            services.AddTransient<IOperatorLevels, OperatorLevels>();
            services.AddTransient<IOperatorEventFilters, OperatorEventFilters>();
            services.AddTransient<IAlarmEventDefinitions, AlarmEventDefinitions>();
            services.AddTransient<IRoutingTemplates, RoutingTemplates>();

            services.AddTransient<IAcknowledgementTemplates, AcknowledgementTemplates>();
            services.AddTransient<IAlarmSounds, AlarmSounds>();
            services.AddTransient<IAlarmExternalCommands, AlarmExternalCommands>();

            services.AddTransient<ICardholderCustomFields, CardholderCustomFields>();
            services.AddTransient<ICardsViewConfig, CardsViewConfig>();
            services.AddTransient<ICardholderFields, CardholderFields>();
            services.AddTransient<IDropDownFields, DropDownFields>();
            // Settings.ISchedules is a separate service type from the AssaAbloy ISchedules
            // registered at the end. Both are kept under their own types, and neither replaces the
            // other.
            services.AddTransient<Interfaces.Settings.ISchedules, Services.Settings.Schedules>();
            services.AddTransient<IGroupedSchedules, GroupedSchedules>();

            services.AddTransient<IComponentVersion, ComponentVersion>();

            services.AddTransient<IFloorMaps, FloorMaps>();
            services.AddTransient<IActiveOperators, ActiveOperators>();

            services.AddTransient<ICardholderTemplates, CardholderTemplates>();
            services.AddTransient<IVisitorsBlocked, VisitorsBlocked>();

            // The implementation is named through Services.Diagnostics, so the Diagnostics ExTasks
            // class is the one constructed.
            services.AddTransient<IExTasks, Services.Diagnostics.ExTasks>();

            services.AddTransient<IReportTypes, ReportTypes>();

            services.AddTransient<ICctvSettings, CctvSettings>();
            services.AddTransient<ICctvCameras, CctvCameras>();

            services.AddTransient<IEventColorSchemes, EventColorSchemes>();

            services.AddTransient<IIntercom2Ns, Intercom2Ns>();

            // Tableau is likewise qualified through Services.ExternalSystems to fix which class is
            // constructed.
            services.AddTransient<ITableau, Services.ExternalSystems.Tableau>();

            services.AddTransient<IDataCharts, DataCharts>();

            // This is the Mercury set. Its IControllers, IReaders, IDoors and IElevators are
            // distinct types from their DCD and AssaAbloy namesakes, so a consumer gets the family
            // matching the interface namespace it injects.
            services.AddTransient<Interfaces.HardwareConfiguration.Mercury.IControllers, Services.HardwareConfiguration.Mercury.Controllers>();
            services.AddTransient<IReaderTechnologies, ReaderTechnologies>();
            services.AddTransient<Interfaces.HardwareConfiguration.Mercury.IReaders, Services.HardwareConfiguration.Mercury.Readers>();
            services.AddTransient<IOutputs, Outputs>();
            services.AddTransient<IInputs, Inputs>();
            services.AddTransient<Interfaces.HardwareConfiguration.Mercury.IDoors, Services.HardwareConfiguration.Mercury.Doors>();
            services.AddTransient<Interfaces.HardwareConfiguration.Mercury.IElevators, Services.HardwareConfiguration.Mercury.Elevators>();
            services.AddTransient<IRegions, Regions>();
            
            // The Lanlato configuration, hub and lock services are each registered under their own
            // interface.
            services.AddTransient<ILanlatoConfiguration, LanlatoConfiguration>();
            services.AddTransient<ILanlatoHubs, LanlatoHubs>();
            services.AddTransient<ILanlatoLocks, LanlatoLocks>();
            
            services.AddTransient<ICars, Cars>();
            
            // The AssaAbloy set repeats short names used by Mercury and Settings, so every
            // ambiguous interface is prefixed. MagCardFields only has its implementation
            // qualified, since its interface name is unique among the imports.
            services.AddTransient<Interfaces.HardwareConfiguration.AssaAbloy.IControllers, Services.HardwareConfiguration.AssaAbloy.Controllers>();
            services.AddTransient<IMagCardFields, Services.HardwareConfiguration.AssaAbloy.MagCardFields>();
            services.AddTransient<Interfaces.HardwareConfiguration.AssaAbloy.ISchedules, Services.HardwareConfiguration.AssaAbloy.Schedules>();
            services.AddTransient<Interfaces.HardwareConfiguration.AssaAbloy.IReaders, Services.HardwareConfiguration.AssaAbloy.Readers>();
            services.AddTransient<Interfaces.HardwareConfiguration.AssaAbloy.IDoors, Services.HardwareConfiguration.AssaAbloy.Doors>();
            
            // The same collection that was passed in is returned, so startup code can chain
            // further registrations onto this call.
            return services;
        }
    }
}
