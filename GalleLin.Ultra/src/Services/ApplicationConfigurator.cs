/*
 * Sets up logging and the dependency injection container at startup and hands them to the caller.
 * Configure first creates a log level switch starting at Error, builds an IConfiguration from a
 * builder that has only a base path set, and assigns the static Serilog logger to a rolling file
 * in the temp folder. It then fills a ServiceCollection through ConfigureServices, which registers
 * core services and then runs AddWinForms, AddUserControls and AddCaches in that order. Finally it
 * builds the provider and passes it, with the same level switch, to the caller's callback.
 * Configuration must be assigned before ConfigureServices runs, because that method registers the
 * stored instance as the IConfiguration singleton.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System.IO;
using System.Net.Http;
using System.Windows.Input;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.SoltaVo;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Business;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Services.HttpClient;
using GalleLin.Ultra.UI.Diagnostics;
using GalleLin.Ultra.UI.DatabaseOperatrion;
using GalleLin.Ultra.UI.SystemAdministration;
using GalleLin.Ultra.UI.Maps;
using GalleLin.Ultra.UI.Settings;
using GalleLin.Ultra.UI.Reports;
using GalleLin.Ultra.UI.Reports.Filters;
using GalleLin.Ultra.UI.DatabaseOperatrion.DbToolControls;
using GalleLin.Ultra.UI.EventMonitor;
using GalleLin.Ultra.UI.Cardholders;
using GalleLin.Ultra.UI.OperatorCommands;
using GalleLin.Ultra.UI.ExternalSystems;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.UI.ExternalSystems.Intercom2N;
using GalleLin.Ultra.UI.SystemAdministration.AlarmEventDefinitions;
using GalleLin.Ultra.UI.SystemAdministration.Dashboard;
using GalleLin.Ultra.UI.ExternalSystems.DataChart;
using GalleLin.Ultra.UI.ExternalSystems.Tableau;
using GalleLin.Ultra.UI.HardwareConfiguration;
using GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.UI.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.UI.HardwareConfiguration.Mercury;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD;
using GalleLin.Ultra.ViewModels.Settings.Schedules;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Floor;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.ECU;
using GalleLin.Ultra.UI;
using ResourceHelper = GalleLin.Ultra.Helpers.ResourceHelper;

namespace GalleLin.Ultra.Services;

/// <summary>
/// Configure is the only entry point. The private methods run only from it, in the order it calls
/// them.
/// </summary>
class ApplicationConfigurator
{
	/// <summary>
	/// Null until Configure builds it. ConfigureServices reads this field when it registers
	/// IConfiguration, so that call has to stay after the assignment.
	/// </summary>
	private IConfiguration? Configuration;

	/// <summary>
	/// The callback receives the finished provider and the level switch the logger was built with.
	/// Setting MinimumLevel on that switch later changes what the file logger writes, without
	/// rebuilding anything.
	/// </summary>
	public void Configure(Action<ServiceProvider, LoggingLevelSwitch> SetServiceProvider)
	{
		// Only Error and Fatal events pass until the switch's owner lowers it. The file sink below
		// accepts Verbose, so this switch is the filter that actually applies.
		var levelSwitch = new LoggingLevelSwitch();
		levelSwitch.MinimumLevel = LogEventLevel.Error;

		// No configuration source is added after SetBasePath, so the built configuration holds no
		// keys. The base directory would only be used by sources added to this builder.
		var builder = new ConfigurationBuilder()
			.SetBasePath(AppDomain.CurrentDomain.BaseDirectory);
		Configuration = builder.Build();

		// This is assigned before the container is built because AddSerilog with no arguments
		// writes through the static Log.Logger. The file rolls to a new one at 3,000,000 bytes and
		// keeps at most 3 files, so log space stays near 9 MB. A line looks like "2024-01-31
		// 14:05:09.123 +02:00 [ERR] message", followed by any exception.
		Log.Logger = new LoggerConfiguration()
			.WriteTo.File(Path.Combine(Path.GetTempPath(), "UltraLog.txt"),
			LogEventLevel.Verbose,
			outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
			rollOnFileSizeLimit: true,   // переключиться на новый файл при достижении лимита размера
			fileSizeLimitBytes: 3000000  // предел размера файла в байтах
			, retainedFileCountLimit: 3
			)
			.MinimumLevel.ControlledBy(levelSwitch)
			.CreateLogger();

		// ConfigureServices registers everything before the provider is built. Registrations added
		// after BuildServiceProvider would not reach this provider.
		var services = new ServiceCollection();
		ConfigureServices(services);

		// Singletons are created on first resolve and live as long as this provider. Disposable
		// transients resolved from the root are held by the provider until it is disposed.
		ServiceProvider provider = services.BuildServiceProvider();

		// From here on, the callback's owner keeps the provider and the switch. Disposing the
		// provider disposes the singletons it created.
		SetServiceProvider(provider, levelSwitch);
	}

	/// <summary>
	/// The core services come first, then forms, controls and caches. For a service type registered
	/// more than once, a single resolve returns the last registration, while IEnumerable resolves
	/// return all of them.
	/// </summary>
	private void ConfigureServices(ServiceCollection services)
	{
		// Redirects are not followed, so a 3xx response comes back to the caller as it is.
		// LoginMessageHandler runs ahead of the sockets handler on every request through this
		// client. The factory resolves that handler from the container, which is why it is
		// registered as transient further down.
		services.AddHttpClient(String.Empty)
			.ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler
			{
				AllowAutoRedirect = false
			})
			.AddHttpMessageHandler<LoginMessageHandler>();

		// Singletons here share one instance across the whole app, and transients give a new
		// instance on every resolve. The open generic ILoggerAdapter<> registration yields one
		// LoggerAdapter<T> singleton for each closed T requested. The Dictionary<ICommand, string>
		// singleton is one map shared by every consumer that asks for that exact type. The
		// extension calls in the chain have to return the collection for the chain to keep going.
		services.AddLogging(c => c.AddSerilog())
			.AddSingleton<CacheHolder>()
			.AddSingleton<GlobalData>()
			// The signed-in GlobalData itself answers the report data's IServerUrl (one instance).
			.AddSingleton<IServerUrl>(sp => sp.GetRequiredService<GlobalData>())
			.AddSingleton<IResourceHelper, ResourceHelper>()
			.AddSingleton<IConfiguration>(Configuration)
			.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>)) //https://stackoverflow.com/questions/46435054/how-to-inject-an-unbound-generic-type-using-simple-injector-container
			.AddSingleton<IHttpAuthentication, SessionIDHelper>()
			.AddTransient<IReportData, HttpClientReportData>()
			.AddTransient<ReportRunner>()
			.AddTransient<IHttpClient, HttpClientHelper>()
			.AddTransient<IRibbonHelper, RibbonHelper>()
			.AddSingleton<IFilesHelper, FilesHelper>()
			.AddTransient<ICurrentThreatLevelSettings, CurrentThreatLevelSettings>()
			.AddSingleton<IEventReaderHelper, AlarmEventReceiver>()
			.AddSingleton<IImageVerification, ImageVerificationHelper>()
			.AddTransient<ISoundFileOperation, SoundFileOperation>()
			.AddTransient<IFirmwareDownloader, FirmwareDownloader>()
			.AddSingleton<IOperatorCommandHelper, OperatorCommandHelper>()
			.AddSingleton<ICardholderIdToNameMap, CardholderIdToNameMap>()
			.AddHttpClientService()
			.AddBusinessServices()
			.AddTransient<OperatorCommandSchedule>()
			.AddTransient<DatabaseBackupSchedule>()
			.AddTransient<ReportSchedule>()
			.AddTransient<ILongTaskMonitorHelper, LongTaskMonitorHelper>()
			.AddSingleton<CardholderFieldsHelper>()
			.AddSingleton<ISavedWinPosition, SavedWinPosition>()
			.AddTransient<ISupportAgreementHelper, SupportAgreementHelper>()
			.AddSingleton<IGetCctvPlayer, GetCctvPlayer>()
			.AddSingleton<ISystemFreezeDateHelper, SystemFreezeDateHelper>()
			.AddTransient<ITextDataReader, TextDataReader>()
			.AddSingleton<Dictionary<ICommand, string>>()
			.AddSingleton<AppSettings>()
			.AddSingleton<IEventMonitorContentMenuBuilder, EventMonitorContentMenuBuilder>()
			.AddTransient<LoginMessageHandler>()
			.AddTransient<IMellaTorClipView, MellaTorClipViewHelper>()
			.AddTransient<ISpeechCommandService, SpeechCommandService>()
			.AddTransient<IByteArrayCompression, ByteArrayCompression>()
			.AddMgi()
			.DevExpressSetTrustAssembly();

		// These three calls register distinct groups of types. Their order would only matter if a
		// type appeared in more than one group, because the last registration wins for a single
		// resolve.
		AddWinForms(services);

		AddUserControls(services);
		AddCaches(services);
	}
	/// <summary>
	/// Every cache is transient, so each resolve builds a fresh cache object. Anything held in one
	/// instance is not seen by another instance resolved separately.
	/// </summary>
	private void AddCaches(IServiceCollection services)
	{
		// Several vendor namespaces brought in by the using directives share simple names such as
		// DoorsCache, ReadersCache, ControllersCache, LocksCache and ElevatorsCache, so those
		// names are written fully qualified to stay unambiguous. MapsCache is listed twice. Both
		// entries are transient, so a single resolve still gets one new instance, and only an
		// IEnumerable<MapsCache> request would return two.
		services
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.DoorsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.ReadersCache>()
			.AddTransient<SchedulesCache>()
			.AddTransient<MagCardFieldsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.ControllersCache>()
			.AddTransient<DataChartCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Lanlato.LocksCache>()
			.AddTransient<HubsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Lanlato.ConfigurationCache>()
			.AddTransient<DbToolsCache>()
			.AddTransient<RegionsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.ElevatorsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.DoorsCache>()
			.AddTransient<InputsCache>()
			.AddTransient<OutputsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.ReadersCache>()
			.AddTransient<ReaderTechnologiesCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.ControllersCache>()
			.AddTransient<TableauSettingsCache>()
			.AddTransient<TableauReportsCache>()
			.AddTransient<Intercom2NCardholderFloorCache>()
			.AddTransient<Intercom2NCardholderFieldsCache>()
			.AddTransient<Intercom2NCache>()
			.AddTransient<ImageVerivicationHolder>()
			.AddTransient<OperatorCommandCache>()
			.AddTransient<ReportsCache>()
			.AddTransient<TenantsCache>()
			.AddTransient<MgiFaceRecognitionCache>()
			.AddTransient<CardholdersAutoImportConfig>()
			.AddTransient<ScheduledTasksCache>()
			.AddTransient<MgiRecordsCache>()
			.AddTransient<MgiClipsCache>()
			.AddTransient<EndUserPortalRegistrationCache>()
			.AddTransient<CctvCamerasCache>()
			.AddTransient<CctvSettingsCache>()
			.AddTransient<FENRIVEXCache>()
			.AddTransient<VisitorsBlockedCache>()
			.AddTransient<CardholderTemplateCache>()
			.AddTransient<CardholderCache>()
			.AddTransient<ActiveOperatorsCache>()
			.AddTransient<FloorsMapCache>()
			.AddTransient<MapsCache>()
			.AddTransient<CardholdersImportCache>()
			.AddTransient<CardholdersExportCache>()
			.AddTransient<RestoreDatabaseCache>()
			.AddTransient<BackupDatabaseCache>()
			.AddTransient<DiagnosticsCache>()
			.AddTransient<GroupSchedulesCache>()
			.AddTransient<ScheduledOperatorCommandCache>()
			.AddTransient<EventsForCardsExpirationCache>()
			.AddTransient<CardholderDropDownEntriesCache>()
			.AddTransient<OperatorDefinedFieldsCache>()
			.AddTransient<CardsViewConfigCache>()
			.AddTransient<CardholderCustomFieldsCache>()
			.AddTransient<EventGridColorCache>()
			.AddTransient<LicensingSupportCache>()
			.AddTransient<FoldersConfigurationCache>()
			.AddTransient<CustomerSettingsCache>()
			.AddTransient<ProductRegistrationCache>()
			.AddTransient<HistoricalLogSettingsCache>()
			.AddTransient<EMailSettingsCache>()
			.AddTransient<AlarmExternalCommandsCache>()
			.AddTransient<AlarmSoundsCache>()
			.AddTransient<AcknowledgementTemplatesCache>()
			.AddTransient<AlarmAckMessagesCache>()
			.AddTransient<RoutingTemplatesCache>()
			.AddTransient<ThreatLevelEventTriggerSettingsCache>()
			.AddTransient<ThreatLevelAlarmCardsCache>()
			.AddTransient<ThreatLevelSettingsCache>()
			.AddTransient<OperatorEventFiltersCache>()
			.AddTransient<OperatorLevelsCache>()
			.AddTransient<OperatorsCache>()
			.AddTransient<MapsCache>()
			.AddTransient<FavoriteDevicesCache>()
			.AddTransient<GroupsCache>()
			.AddTransient<AccessLevelsCache>()
			.AddTransient<HolidaysCache>()
			.AddTransient<TimePeriodsCache>()
			.AddTransient<HotCommandGroupsCache>()
			.AddTransient<HotCommandsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne.LocksCache>()
			.AddTransient<GatewaysCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne.ConfigurationCache>()
			.AddTransient<SiteConfigureCache>()
			.AddTransient<ElevatorCarsCache>()
			.AddTransient<FloorsCache>()
			.AddTransient<ControllerOwnerSettingsCache>()
			.AddTransient<RcdRelaysCache>()
			.AddTransient<RCDsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.ElevatorsCache>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.DoorsCache>()
			.AddTransient<SitesCache>()
			.AddTransient<CardFormatsCache>();
	}

	/// <summary>
	/// Every control is transient, so opening the same view twice gives two separate instances that
	/// share only what they get from singletons.
	/// </summary>
	private void AddUserControls(IServiceCollection services)
	{
		// Doors, Readers, Controllers, Locks, Configuration, Elevators and DeviceAlarms exist in
		// more than one imported namespace, so those are written fully qualified.
		// CustomSearchSettings is registered twice with the same lifetime. A single resolve still
		// returns one new instance.
		services
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Doors>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Readers>()
			.AddTransient<Schedules>()
			.AddTransient<MagCardFields>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy.Controllers>()
			.AddTransient<CarControl>()
			.AddTransient<DataChart>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Lanlato.Locks>()
			.AddTransient<Hubs>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Lanlato.Configuration>()
			.AddTransient<DeleteInActiveCards>()
			.AddTransient<DbTools>()
			.AddTransient<ApplicationSettings>()
			.AddTransient<VisitorTenant>()
			.AddTransient<ThreatLevelCommand>()
			.AddTransient<CustomSearchSettings>()
			.AddTransient<CustomSearchSettings>()
			.AddTransient<CctvLiveView>()
			.AddTransient<EUPModal>()
			.AddTransient<ReadDriverLicense>()
			.AddTransient<FENRIVEXTag>()
			.AddTransient<DashboardDeviceStatusWin>()
			.AddTransient<Dashboard>()
			.AddTransient<AccessHistory>()
			.AddTransient<UploadImage>()
			.AddTransient<FloorMapAddDevice>()
			.AddTransient<FloorItemImages>()
			.AddTransient<HistoricalLogView>()
			.AddTransient<AskEmail>()
			.AddTransient<AlarmEventDefinitionsWindow>()
			.AddTransient<AdvancedCommands>()
			.AddTransient<AccessLevelGroupContent>()
			.AddTransient<AccessLevelItemDuplicates>()
			.AddTransient<TimePeriodItemEdit>()
			.AddTransient<OverrideFloorRelay>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.ECU.DeviceAlarms>()
			.AddTransient<DoorsScheduleDisable>()
			.AddTransient<DCDDoorEmergencyMode>()
			.AddTransient<OverrideStrikeRelay>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door.DeviceAlarms>()
			.AddTransient<Events>()
			.AddTransient<DoorStatusWindow>()
			.AddTransient<DoorRelays>()
			.AddTransient<Reader>()
			.AddTransient<Configure>()
			.AddTransient<SCUConfigSelectTenant>()
			.AddTransient<UltraHelp>()
			.AddTransient<Regions>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Elevators>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Doors>()
			.AddTransient<Inputs>()
			.AddTransient<Outputs>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Readers>()
			.AddTransient<ReaderTechnologies>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.Mercury.Controllers>()
			.AddTransient<GalleLin.Ultra.UI.ExternalSystems.Tableau.Settings>()
			.AddTransient<TableauReport>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne.Locks>()
			.AddTransient<Gateways>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne.Configuration>()
			.AddTransient<Intercom2NCardholderFloor>()
			.AddTransient<Intercom2NCardholderFields>()
			.AddTransient<Intercom2N>()
			.AddTransient<EventMonitor>()
			.AddTransient<Cars>()
			.AddTransient<CardholderControlFake>()
			.AddTransient<CustomCardholderSearch>()
			.AddTransient<Visitors>()
			.AddTransient<Cardholders>()
			.AddTransient<OperatorCommandControl>()
			.AddTransient<ReportFilterHolder>()
			.AddTransient<FaceRecognitionCardholderEdit>()
			.AddTransient<TenantsControl>()
			.AddTransient<MgiFaceRecognitionSettings>()
			.AddTransient<AutoImportConfigure>()
			.AddTransient<CardholdersDelete>()
			.AddTransient<MGIRecords>()
			.AddTransient<MGIClips>()
			.AddTransient<LiveViewCamera>()
			.AddTransient<EndUserPortalRegistration>()
			.AddTransient<DigitalWatchdogCamera>()
			.AddTransient<DigitalWatchdogPlayer>()
			.AddTransient<DigitalWatchdogSettings>()
			.AddTransient<DashboardCamera>()
			.AddTransient<DriverLicenseConfiguration>()
			.AddTransient<FENRIVEXTags>()
			.AddTransient<DahuaCamera>()
			.AddTransient<MgiSettings>()
			.AddTransient<MgiPlayer>()
			.AddTransient<MgiCamera>()
			.AddTransient<CctvCameras>()
			.AddTransient<CctvSettings>()
			.AddTransient<ScheduleReportsHistory>()
			.AddTransient<ScheduleReports>()
			.AddTransient<CardholderCustomFieldsFilter>()
			.AddTransient<DepartmentsFilter>()
			.AddTransient<MusterTracInOutDevices>()
			.AddTransient<TenantControllerFilter>()
			.AddTransient<CardholderFilter>()
			.AddTransient<OperatorsFilter>()
			.AddTransient<CredentialCodeFilter>()
			.AddTransient<FloorsFilter>()
			.AddTransient<ElevatorsFilter>()
			.AddTransient<AtmaSitesFilter>()
			.AddTransient<DoorsFilter>()
			.AddTransient<PointFilter>()
			.AddTransient<AccessLevelsFilter>()
			.AddTransient<TenantAtmaSiteFilter>()
			.AddTransient<DCDSiteFilter>()
			.AddTransient<VisitorsFilter>()
			.AddTransient<CardholderGroupByFilter>()
			.AddTransient<CardholdersFilter>()
			.AddTransient<TenantControllerDoorFilter>()
			.AddTransient<TenantSiteDoorsFilter>()
			.AddTransient<TenantFilter>()
			.AddTransient<GalleLin.Ultra.Controls.ImageVerification>()
			.AddTransient<FENRIVEXAvailableFloors>()
			.AddTransient<FENRIVEXAvailableDoors>()
			.AddTransient<VisitorsBlocked>()
			.AddTransient<CardholdersSearch>()
			.AddTransient<CardholderTemplates>()
			.AddTransient<CardholderControl>()
			.AddTransient<Card>()
			.AddTransient<UserFields>()
			.AddTransient<AdditionalInformation>()
			.AddTransient<Identification>()
			.AddTransient<GeneralInformation>()
			.AddTransient<ActiveOperators>()
			.AddTransient<FloorsMap>()
			.AddTransient<DeviceMap>()
			.AddTransient<CardholdersImport>()
			.AddTransient<CardholdersExport>()
			.AddTransient<DatabaseRestore>()
			.AddTransient<DatabaseBackup>()
			.AddTransient<ComponentVersions>()
			.AddTransient<RestartCommunicators>()
			.AddTransient<RestartServices>()
			.AddTransient<GroupSchedules>()
			.AddTransient<ScheduledOperatorCommand>()
			.AddTransient<EventsForCardsExpiration>()
			.AddTransient<CardholderDropDownEntries>()
			.AddTransient<OperatorDefinedFields>()
			.AddTransient<CardholderCustomFields>()
			.AddTransient<CardsViewConfig>()
			.AddTransient<EventGridColorByHardware>()
			.AddTransient<EventGridColorControl>()
			.AddTransient<LicensingSupport>()
			.AddTransient<FoldersConfiguration>()
			.AddTransient<CustomerSettings>()
			.AddTransient<ProductRegistration>()
			.AddTransient<HistoricalLogSettings>()
			.AddTransient<EMailSettings>()
			.AddTransient<AlarmExternalCommands>()
			.AddTransient<AlarmSounds>()
			.AddTransient<AcknowledgementTemplates>()
			.AddTransient<EventMessages>()
			.AddTransient<RoutingTemplates>()
			.AddTransient<ThreatLevelEventTriggerSettings>()
			.AddTransient<ThreatLevelAlarmCards>()
			.AddTransient<ThreatLevels>()
			.AddTransient<OperatorEventFilterControl>()
			.AddTransient<ReportsRights>()
			.AddTransient<OperatorLevels>()
			.AddTransient<OperatorLevelRightControl>()
			.AddTransient<Operators>()
			.AddTransient<FavoriteDevices>()
			.AddTransient<FavoriteDeviceSettings>()
			.AddTransient<CardholderGroups>()
			.AddTransient<Groups>()
			.AddTransient<AccessLevels>()
			.AddTransient<Holidays>()
			.AddTransient<TimePeriods>()
			.AddTransient<HotCommandGroups>()
			.AddTransient<HotCommands>()
			.AddTransient<OperatorCommand>()
			.AddTransient<RcdRelays>()
			.AddTransient<RCDs>()
			.AddTransient<ElevatorCars>()
			.AddTransient<Floors>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.Elevators>()
			.AddTransient<DeviceStatus>()
			.AddTransient<ControllerOwnerSettings>()
			.AddTransient<SCUConfigure>()
			.AddTransient<GalleLin.Ultra.UI.HardwareConfiguration.DCD.Doors>()
			.AddTransient<Sites>();
	}

	/// <summary>
	/// Forms and dialogs are transient, so each resolve shows a new window object. Only ITreeForm
	/// and IMainWindow are mapped from an interface, and the others are resolved by their concrete
	/// type.
	/// </summary>
	private void AddWinForms(IServiceCollection services)
	{
		// Consumers that ask for IMainWindow or ITreeForm get MainWindow or TreeFormControl
		// without naming those classes. LoginForm and the other dialogs are requested directly.
		services
			.AddTransient<SSO>()
			.AddTransient<ImageVerificationSettings>()
			.AddTransient<CommentHelper>()
			.AddTransient<ChangeTenant>()
			.AddTransient<FirmwareUpdate>()
			.AddTransient<DownloadDevices>()
			.AddTransient<CardFormats>()
			.AddTransient<OperatorLogMessage>()
			.AddTransient<EventDetail>()
			.AddTransient<AlarmDetail>()
			.AddTransient<ChangePassword>()
			.AddTransient<TwoFactorAuthentication>()
			.AddTransient<LoginForm>()
			.AddTransient<ITreeForm, TreeFormControl>()
			.AddTransient<IMainWindow, MainWindow>()
			;
	}
}
