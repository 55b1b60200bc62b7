/*
 * Declares the data-access contracts for the MillenniumNet models, one interface per record
 * family, each listing the reads, writes, validations and special queries a provider must supply.
 * Except for IDataChart, which is async only, each interface pairs every synchronous method with
 * an Async twin that takes the same arguments plus a trailing CancellationToken. Lookups take
 * nullable filters that default to null, and validation methods return bool. No shared state or
 * call order is fixed here; the implementing class decides both.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
	/// <summary>
	/// DCDRcd operations. Add returns a DCDRcd while Update returns nothing, so callers should keep
	/// the returned instance; whether it is the same object as the argument depends on the
	/// implementation.
	/// </summary>
	public interface IDCDRcds
	{
		//*****************************************************
		//                        DCDRcds
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		DCDRcd DCDRcds_Add(DCDRcd rcd);

		/// <summary>
		/// A token left at default equals CancellationToken.None, which never signals, so the call
		/// cannot be cancelled unless the caller passes a real token.
		/// </summary>
		Task<DCDRcd> DCDRcds_AddAsync(DCDRcd rcd, CancellationToken ct = default(CancellationToken));

		void DCDRcds_Delete(int ID);

		/// <summary>
		/// Deletion is keyed by the int ID alone, unlike Update, which takes the whole record.
		/// </summary>
		Task DCDRcds_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// The three filters are nullable with null defaults. Optional-parameter defaults are
		/// compiled into each call site, so changing a default here reaches callers only after they
		/// are rebuilt.
		/// </summary>
		IList<DCDRcd> DCDRcds_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null);

		/// <summary>
		/// The token follows every filter, so a caller that wants to cancel but skip the filters
		/// must pass it by name, as ct: token, or pass each filter as null.
		/// </summary>
		Task<IList<DCDRcd>> DCDRcds_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default(CancellationToken));

		void DCDRcds_Update(DCDRcd rcd);

		Task DCDRcds_UpdateAsync(DCDRcd rcd, CancellationToken ct = default(CancellationToken));

		bool DCDRcds_ValidateName(string Name, int? ID = null);

		/// <summary>
		/// ID is optional beside Name. The bool is the only result the signature exposes, so a
		/// reason for rejection cannot come back through this method.
		/// </summary>
		Task<bool> DCDRcds_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

		bool DCDRcds_ValidateAddress(byte Address, int ControllerID, int? ID = null);

		/// <summary>
		/// Address is a byte, so only 0 to 255 can be passed. A ControllerID is required here,
		/// giving the check a controller scope that the name check does not have.
		/// </summary>
		Task<bool> DCDRcds_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//               Special Methods
		//*****************************************************

		IList<DCDRcdDownloadInfo> DCDRcds_GetDownloadInfo(int? ControllerID = null, int? ID = null, int? RelayID = null);

		/// <summary>
		/// Returns DCDRcdDownloadInfo rather than DCDRcd. ControllerID comes first here but ID
		/// comes first in GetList, so positional arguments must follow each method's own order.
		/// </summary>
		Task<IList<DCDRcdDownloadInfo>> DCDRcds_GetDownloadInfoAsync(int? ControllerID = null, int? ID = null, int? RelayID = null, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Add and Delete both take the whole DCDSiteElevatorCardFormat instead of an ID and return
	/// nothing, so the record passed in must carry the values the implementation matches on.
	/// </summary>
	public interface IDCDSiteElevatorCardFormats
	{
		//*****************************************************
		//                  DCDSiteElevatorCardFormats
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<DCDSiteElevatorCardFormat> DCDSiteElevatorCardFormats_GetList(int? SiteID = null);

		/// <summary>
		/// SiteID is the only filter and is nullable, so callers may call it with no argument at
		/// all.
		/// </summary>
		Task<IList<DCDSiteElevatorCardFormat>> DCDSiteElevatorCardFormats_GetListAsync(int? SiteID = null, CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//                CRUD
		//*****************************************************

		void DCDSiteElevatorCardFormats_Add(DCDSiteElevatorCardFormat cardFormat);

		Task DCDSiteElevatorCardFormats_AddAsync(DCDSiteElevatorCardFormat cardFormat, CancellationToken ct = default(CancellationToken));

		void DCDSiteElevatorCardFormats_Delete(DCDSiteElevatorCardFormat cardFormat);

		Task DCDSiteElevatorCardFormats_DeleteAsync(DCDSiteElevatorCardFormat cardFormat, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// Events are added and deleted by passing the whole DCDSiteEvent, like the card formats, and
	/// the list is filtered by ControllerID rather than by a site key.
	/// </summary>
	public interface IDCDSiteEvents
	{
		//*****************************************************
		//                          DCDEvents
		//*****************************************************
		//               EVENTS Methods
		//*****************************************************

		IList<DCDSiteEvent> DCDSiteEvents_GetList(int? ControllerID = null);

		Task<IList<DCDSiteEvent>> DCDSiteEvents_GetListAsync(int? ControllerID = null, CancellationToken ct = default(CancellationToken));

		void DCDSiteEvents_Add(DCDSiteEvent siteEvent);

		Task DCDSiteEvents_AddAsync(DCDSiteEvent siteEvent, CancellationToken ct = default(CancellationToken));

		void DCDSiteEvents_Delete(DCDSiteEvent siteEvent);

		Task DCDSiteEvents_DeleteAsync(DCDSiteEvent siteEvent, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// DCDSite operations. Besides CRUD and validation, this interface also exposes time-period and
	/// tenant changes that work on a site ID rather than on a DCDSite object.
	/// </summary>
	public interface IDCDSites
	{
		//*****************************************************
		//                          DCDSites
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		DCDSite DCDSites_Add(DCDSite site);

		/// <summary>
		/// Add returns a DCDSite, as DCDRcds_Add does, while Update returns nothing.
		/// </summary>
		Task<DCDSite> DCDSites_AddAsync(DCDSite site, CancellationToken ct = default(CancellationToken));

		void DCDSites_Delete(int ID);

		Task DCDSites_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		IList<DCDSite> DCDSites_GetList(int? ID = null, int? OperatorID = null);

		/// <summary>
		/// Two nullable filters, ID and OperatorID; the token stays last as in every Async method
		/// here.
		/// </summary>
		Task<IList<DCDSite>> DCDSites_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default(CancellationToken));

		void DCDSites_Update(DCDSite site);

		Task DCDSites_UpdateAsync(DCDSite site, CancellationToken ct = default(CancellationToken));

		bool DCDSites_ValidateName(string Name, int? ID = null);

		Task<bool> DCDSites_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

		bool DCDSites_ValidateAddress(short Address, int? ID = null, string IPAddress = null, short? IPPort = null, bool? ControllerToHost = null);

		/// <summary>
		/// Address is a short and the network fields are optional. ControllerToHost is a nullable
		/// bool, so a caller can leave it unspecified instead of being forced to choose true or
		/// false.
		/// </summary>
		Task<bool> DCDSites_ValidateAddressAsync(short Address, int? ID = null, string IPAddress = null, short? IPPort = null, bool? ControllerToHost = null, CancellationToken ct = default(CancellationToken));


        //*****************************************************
        //               Special Methods
        //*****************************************************
        IList<int> DCDSites_GetTimePeriods(int ID, int? NoInTenantID = null);

		/// <summary>
		/// Returns bare ints rather than models. ID is required and NoInTenantID is an optional
		/// second filter.
		/// </summary>
		Task<IList<int>> DCDSites_GetTimePeriodsAsync(int ID, int? NoInTenantID = null, CancellationToken ct = default(CancellationToken));

		IList<string> DCDSites_CheckDelete(int ID);

		/// <summary>
		/// Returns a list of strings rather than a bool, so a caller can show each message. Nothing
		/// in the interface ties it to DCDSites_Delete, so any check-then-delete order is up to the
		/// caller.
		/// </summary>
		Task<IList<string>> DCDSites_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		void DCDSites_ChangeTimePeriod(int ID, int OldTimePeriod, int NewTimePeriod);

		/// <summary>
		/// Takes both the old and the new time period, so the site ID together with OldTimePeriod
		/// names what is replaced.
		/// </summary>
		Task DCDSites_ChangeTimePeriodAsync(int ID, int OldTimePeriod, int NewTimePeriod, CancellationToken ct = default(CancellationToken));

		void DCDSites_ChangeTenant(int ID, int TenantID);

		/// <summary>
		/// Takes only the site ID and the new TenantID; no old tenant is passed.
		/// </summary>
		Task DCDSites_ChangeTenantAsync(int ID, int TenantID, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Delete is keyed by TimePeriodID, not by a vacation's own ID, so the signature names a time
	/// period rather than one vacation record.
	/// </summary>
	public interface IDCDTimePeriodVacations
	{
		//*****************************************************
		//                      DCDTimePeriodVacations
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		void DCDTimePeriodVacations_Add(DCDTimePeriodVacation timePeriodVacation);

		Task DCDTimePeriodVacations_AddAsync(DCDTimePeriodVacation timePeriodVacation, CancellationToken ct = default(CancellationToken));

		void DCDTimePeriodVacations_Delete(int TimePeriodID);

		Task DCDTimePeriodVacations_DeleteAsync(int TimePeriodID, CancellationToken ct = default(CancellationToken));

		IList<DCDTimePeriodVacation> DCDTimePeriodVacations_GetList(int? TimePeriodID = null);

		Task<IList<DCDTimePeriodVacation>> DCDTimePeriodVacations_GetListAsync(int? TimePeriodID = null, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// Unlike most lists here, GetList requires SiteID. Update takes its key and values as separate
	/// arguments instead of a DCDTimePeriodsMap object.
	/// </summary>
	public interface IDCDTimePeriodsMap
	{
		//*****************************************************
		//                      DCDTimePeriodsMap
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		IList<DCDTimePeriodsMap> DCDTimePeriodsMap_GetList(int SiteID);

		Task<IList<DCDTimePeriodsMap>> DCDTimePeriodsMap_GetListAsync(int SiteID, CancellationToken ct = default(CancellationToken));

		void DCDTimePeriodsMap_Update(int SiteID, int TimePeriodID, byte HardwareID, DateTime DateDownload);

		/// <summary>
		/// DateDownload is a plain DateTime, so its Kind travels with the value; callers and the
		/// implementation must agree whether it holds local or UTC time.
		/// </summary>
		Task DCDTimePeriodsMap_UpdateAsync(int SiteID, int TimePeriodID, byte HardwareID, DateTime DateDownload, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// Add and Update take a NoCheck flag that defaults to false, so callers that omit it get the
	/// default behaviour, whatever the implementation makes of it.
	/// </summary>
	public interface IDMPAreaReaders
	{
		//*****************************************************
		//                        DMPAreaReaders
		//*****************************************************
		//                      CRUD Methods
		//*****************************************************

		void DMPAreaReaders_Add(DMPAreaReader areaReader, bool NoCheck = false);

		Task DMPAreaReaders_AddAsync(DMPAreaReader areaReader, bool NoCheck = false, CancellationToken ct = default(CancellationToken));

		void DMPAreaReaders_Delete(int? ReaderID = null, int? AreaID = null);

		/// <summary>
		/// Both keys are optional, so a call may name a reader, an area or both. What a call with
		/// neither does is left to the implementation.
		/// </summary>
		Task DMPAreaReaders_DeleteAsync(int? ReaderID = null, int? AreaID = null, CancellationToken ct = default(CancellationToken));

		IList<DMPAreaReader> DMPAreaReaders_GetList(int? ReaderID = null, int? AreaID = null, ObjectType? ObjectTypeID = null);

		/// <summary>
		/// ObjectTypeID is a nullable ObjectType enum, so the list can also be narrowed by object
		/// type.
		/// </summary>
		Task<IList<DMPAreaReader>> DMPAreaReaders_GetListAsync(int? ReaderID = null, int? AreaID = null, ObjectType? ObjectTypeID = null, CancellationToken ct = default(CancellationToken));

		void DMPAreaReaders_Update(DMPAreaReader areaReader, bool NoCheck = false);

		Task DMPAreaReaders_UpdateAsync(DMPAreaReader areaReader, bool NoCheck = false, CancellationToken ct = default(CancellationToken));
	} //-- public interface IDMPAreaReaders

	/// <summary>
	/// Update takes a NoCheck flag but Add does not, so a check an implementation runs on add
	/// cannot be switched off through this interface.
	/// </summary>
	public interface IDMPAreas
	{
		//*****************************************************
		//                          DMPAreas
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		DMPArea DMPAreas_Add(DMPArea area);

		Task<DMPArea> DMPAreas_AddAsync(DMPArea area, CancellationToken ct = default(CancellationToken));

		void DMPAreas_Delete(int ID);

		Task DMPAreas_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		IList<DMPArea> DMPAreas_GetList(int? ID = null, int? DMPPanelID = null, int? OperatorID = null, int? TenantID = null);

		/// <summary>
		/// Four nullable filters. The order ID, DMPPanelID, OperatorID, TenantID differs from
		/// IDMPZones, so positional calls cannot be copied between the two.
		/// </summary>
		Task<IList<DMPArea>> DMPAreas_GetListAsync(int? ID = null, int? DMPPanelID = null, int? OperatorID = null, int? TenantID = null, CancellationToken ct = default(CancellationToken));

		void DMPAreas_Update(DMPArea area, bool NoCheck = false);

		Task DMPAreas_UpdateAsync(DMPArea area, bool NoCheck = false, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// GetToDownload and GetToDelete return DMPDeviceMapAction lists for one controller, panel and
	/// object type, while Downloaded and Remove take a DMPDeviceMap record.
	/// </summary>
	public interface IDMPDeviceMap
	{
        //*****************************************************
        //                    DMPDeviceMap
        //*****************************************************
        //               CRUD Methods
        //*****************************************************

        void DmpDeviceMap_Downloaded(DMPDeviceMap map);

		/// <summary>
		/// This pair is spelled with the Dmp prefix while the other members use DMP; C# names are
		/// case-sensitive, so callers must use this exact spelling.
		/// </summary>
		Task DmpDeviceMap_DownloadedAsync(DMPDeviceMap map, CancellationToken ct = default(CancellationToken));

		IList<DMPDeviceMapAction> DMPDeviceMap_GetToDelete(int ControllerID, int PanelID, ObjectType Type);

		Task<IList<DMPDeviceMapAction>> DMPDeviceMap_GetToDeleteAsync(int ControllerID, int PanelID, ObjectType Type, CancellationToken ct = default(CancellationToken));

		IList<DMPDeviceMapAction> DMPDeviceMap_GetToDownload(int ControllerID, int PanelID, ObjectType Type, bool FullDownload);

		/// <summary>
		/// Same scope as GetToDelete plus FullDownload. Every argument is required, so callers must
		/// state the download mode on each call.
		/// </summary>
		Task<IList<DMPDeviceMapAction>> DMPDeviceMap_GetToDownloadAsync(int ControllerID, int PanelID, ObjectType Type, bool FullDownload, CancellationToken ct = default(CancellationToken));

		void DMPDeviceMap_Remove(DMPDeviceMap map);

		Task DMPDeviceMap_RemoveAsync(DMPDeviceMap map, CancellationToken ct = default(CancellationToken));

		IList<DMPDeviceMap> DMPDeviceMap_GetList(int ControllerID, int PanelID, ObjectType Type, int ObjectID);

		/// <summary>
		/// All four arguments are required, so this lookup targets one object on one panel of one
		/// controller.
		/// </summary>
		Task<IList<DMPDeviceMap>> DMPDeviceMap_GetListAsync(int ControllerID, int PanelID, ObjectType Type, int ObjectID, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// DMPPanel operations. The address check takes an IP address and port instead of the numeric
	/// Address used by the DCD checks.
	/// </summary>
	public interface IDMPPanels
	{
		//*****************************************************
		//                        DMPPanels
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		DMPPanel DMPPanels_Add(DMPPanel panel);

		Task<DMPPanel> DMPPanels_AddAsync(DMPPanel panel, CancellationToken ct = default(CancellationToken));

		void DMPPanels_Delete(int ID);

		Task DMPPanels_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		IList<DMPPanel> DMPPanels_GetList(int? ID = null, int? OperatorID = null, int? TenantID = null);

		Task<IList<DMPPanel>> DMPPanels_GetListAsync(int? ID = null, int? OperatorID = null, int? TenantID = null, CancellationToken ct = default(CancellationToken));

		void DMPPanels_Update(DMPPanel panel);

		Task DMPPanels_UpdateAsync(DMPPanel panel, CancellationToken ct = default(CancellationToken));

		bool DMPPanels_ValidateName(string Name, int? ID = null);

		Task<bool> DMPPanels_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

		bool DMPPanels_ValidateAddress(string IPAddress, short Port, int? ID = null);

		/// <summary>
		/// IPAddress is a string and Port a required short; the optional ID comes last.
		/// </summary>
		Task<bool> DMPPanels_ValidateAddressAsync(string IPAddress, short Port, int? ID = null, CancellationToken ct = default(CancellationToken));

        //*****************************************************
        //               Special Methods
        //*****************************************************

        int DMPPanels_GetCount();

		/// <summary>
		/// Takes no filter, so the count is not narrowed by operator or tenant through this
		/// signature.
		/// </summary>
		Task<int> DMPPanels_GetCountAsync(CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Update takes only the zone, with no NoCheck flag, unlike DMPAreas_Update.
	/// </summary>
	public interface IDMPZones
	{
		//*****************************************************
		//                          DMPZones
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		DMPZone DMPZones_Add(DMPZone zone);

		/// <summary>
		/// Add returns a DMPZone, matching the other Add methods that hand back their model.
		/// </summary>
		Task<DMPZone> DMPZones_AddAsync(DMPZone zone, CancellationToken ct = default(CancellationToken));

		void DMPZones_Delete(int ID);

		Task DMPZones_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		IList<DMPZone> DMPZones_GetList(int? ID = null, int? OperatorID = null, int? TenantID = null, int? DMPPanelID = null);

		Task<IList<DMPZone>> DMPZones_GetListAsync(int? ID = null, int? OperatorID = null, int? TenantID = null, int? DMPPanelID = null, CancellationToken ct = default(CancellationToken));

		void DMPZones_Update(DMPZone zone);

		Task DMPZones_UpdateAsync(DMPZone zone, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Cars are added with the CameraID as a separate argument beside the DahuaCameraCar, and
	/// deleted by CameraID alone.
	/// </summary>
	public interface IDahuaCamera
	{
		//*****************************************************
		//                    DahuaCameraCars
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		void DahuaCameraCars_Add(int CameraID, DahuaCameraCar cameraCar);

		Task DahuaCameraCars_AddAsync(int CameraID, DahuaCameraCar cameraCar, CancellationToken ct = default(CancellationToken));

		void DahuaCameraCars_Delete(int CameraID);

		/// <summary>
		/// Only a CameraID is given, so the signature does not single out one car.
		/// </summary>
		Task DahuaCameraCars_DeleteAsync(int CameraID, CancellationToken ct = default(CancellationToken));

		IList<DahuaCameraCar> DahuaCameraCars_GetList(int? CameraID = null);

		Task<IList<DahuaCameraCar>> DahuaCameraCars_GetListAsync(int? CameraID = null, CancellationToken ct = default(CancellationToken));

		IList<DahuaCameraCarDownload> DahuaCamera_GetCars(int DoorID, HardwareType HardwareTypeID, ObjectType ObjectTypeID);

		/// <summary>
		/// DahuaCamera_GetCars takes a DoorID and both a HardwareType and an ObjectType, all
		/// required, and returns DahuaCameraCarDownload items rather than DahuaCameraCar.
		/// </summary>
		Task<IList<DahuaCameraCarDownload>> DahuaCamera_GetCarsAsync(int DoorID, HardwareType HardwareTypeID, ObjectType ObjectTypeID, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Status rows are filtered by an optional OperatorID; database size takes no argument.
	/// </summary>
	public interface IDashboard
	{
		IList<DashboardStatus> DashboardStatus_GetList(int? OperatorID = null);

		Task<IList<DashboardStatus>> DashboardStatus_GetListAsync(int? OperatorID = null, CancellationToken ct = default(CancellationToken));

		string DatabaseSize_Get();

		/// <summary>
		/// The size comes back as a string, not a number, so its units and format are set by the
		/// implementation.
		/// </summary>
		Task<string> DatabaseSize_GetAsync(CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Card counts are read as detail rows, per-object rows and totals; Update writes counts for
	/// one object.
	/// </summary>
	public interface IDashboardCards
	{
		IList<DashboardCardDetail> DashboardCards_Detail_GetList(GlobalHardwareType GlobalObjectTypeID, int? OperatorID = null);

		/// <summary>
		/// GlobalObjectTypeID is a required GlobalHardwareType, whereas the other lists in this
		/// interface filter by ObjectType.
		/// </summary>
		Task<IList<DashboardCardDetail>> DashboardCards_Detail_GetListAsync(GlobalHardwareType GlobalObjectTypeID, int? OperatorID = null, CancellationToken ct = default(CancellationToken));

		IList<DashboardCards> DashboardCards_GetList(int? ObjectID = null, ObjectType? ObjectTypeID = null);

		Task<IList<DashboardCards>> DashboardCards_GetListAsync(int? ObjectID = null, ObjectType? ObjectTypeID = null, CancellationToken ct = default(CancellationToken));

		IList<DashboardCardsTotal> DashboardCards_Total_GetList(int? OperatorID = null);

		Task<IList<DashboardCardsTotal>> DashboardCards_Total_GetListAsync(int? OperatorID = null, CancellationToken ct = default(CancellationToken));

		void DashboardCards_Update(int ObjectID, ObjectType ObjectTypeID, int HardwareCards, int DatabaseCards);

		/// <summary>
		/// HardwareCards and DatabaseCards are passed as two separate ints, so both counts are
		/// written together for the given object and type.
		/// </summary>
		Task DashboardCards_UpdateAsync(int ObjectID, ObjectType ObjectTypeID, int HardwareCards, int DatabaseCards, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Every member here is async, so an implementer need supply only Task-returning methods.
	/// </summary>
	public interface IDataChart
	{
		//*****************************************************
		//                          DataCharts
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		Task<DataChart> DataCharts_AddAsync(DataChart Chart, CancellationToken ct = default(CancellationToken));

		Task DataCharts_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		Task<IList<DataChart>> DataCharts_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken));

		Task DataCharts_UpdateAsync(DataChart Chart, CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Returns only whether the name is accepted; the optional ID comes before the token.
		/// </summary>
		Task<bool> DataCharts_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));
	}

	/// <summary>
	/// Only list and add are declared; there is no update or delete for event categories.
	/// </summary>
	public interface IEventCategories
	{
		//*****************************************************
		//                  EventCategories
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<EventCategory> EventCategories_GetList();

		Task<IList<EventCategory>> EventCategories_GetListAsync(CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//                CRUD
		//*****************************************************

		void EventCategories_Add(EventCategory eventCategory);

		Task EventCategories_AddAsync(EventCategory eventCategory, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// Add returns an int rather than the model or nothing, unlike the other Add methods here.
	/// </summary>
	public interface IEventColors
	{
		//*****************************************************
		//                        EventColors
		//*****************************************************
		//               CRUD Methods
		//*****************************************************

		int EventColors_Add(EventColor eventColors);

		Task<int> EventColors_AddAsync(EventColor eventColors, CancellationToken ct = default(CancellationToken));

		void EventColors_Delete(int ID);

		Task EventColors_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

		IList<EventColor> EventColors_GetList();

		Task<IList<EventColor>> EventColors_GetListAsync(CancellationToken ct = default(CancellationToken));

		void EventColors_Update(EventColor eventColors);

		Task EventColors_UpdateAsync(EventColor eventColors, CancellationToken ct = default(CancellationToken));

		bool EventColors_ValidateName(string Name, int? ID = null);

		Task<bool> EventColors_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

        //*****************************************************
        //               Special Methods
        //*****************************************************

        IList<string> EventColors_CheckDelete(int ID);

		/// <summary>
		/// Returns messages as strings, as DCDSites_CheckDelete does, rather than blocking
		/// EventColors_Delete.
		/// </summary>
		Task<IList<string>> EventColors_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

	}

	/// <summary>
	/// Update takes the EventColorID separately from the EventColorsDetail, so the parent color is
	/// named outside the model.
	/// </summary>
	public interface IEventColorsDetails
	{
		//*****************************************************
		//                  EventColorsDetails
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<EventColorsDetail> EventColorsDetails_GetList(int EventColorID);

		Task<IList<EventColorsDetail>> EventColorsDetails_GetListAsync(int EventColorID, CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//                CRUD
		//*****************************************************

		void EventColorsDetails_Update(int EventColorID, EventColorsDetail model);

		Task EventColorsDetails_UpdateAsync(int EventColorID, EventColorsDetail model, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// List, add and update are declared, but there is no delete for event types.
	/// </summary>
	public interface IEventTypes
	{
		//*****************************************************
		//                  EventTypes
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<EventType> EventTypes_GetList();

		Task<IList<EventType>> EventTypes_GetListAsync(CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//                CRUD
		//*****************************************************

		void EventTypes_Add(EventType eventType);

		Task EventTypes_AddAsync(EventType eventType, CancellationToken ct = default(CancellationToken));

		void EventTypes_Update(EventType eventType);

		Task EventTypes_UpdateAsync(EventType eventType, CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// Read-only access with no filter, so the list cannot be narrowed through this signature.
	/// </summary>
	public interface IExTasks
	{
		//*****************************************************
		//                      ExTasks
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<ExTask> ExTasks_GetList();

		Task<IList<ExTask>> ExTasks_GetListAsync(CancellationToken ct = default(CancellationToken));
    }

	/// <summary>
	/// OperatorID is required on every member and passed beside the FavoriteDevice, so favourites
	/// are always read and changed for a given operator.
	/// </summary>
	public interface IFavoriteDevices
	{
		//*****************************************************
		//                  FavoriteDevices
		//*****************************************************
		//               GET Methods
		//*****************************************************

		IList<FavoriteDevice> FavoriteDevices_GetList(int OperatorID);

		Task<IList<FavoriteDevice>> FavoriteDevices_GetListAsync(int OperatorID, CancellationToken ct = default(CancellationToken));

		//*****************************************************
		//                CRUD
		//*****************************************************

		void FavoriteDevices_Add(FavoriteDevice device, int OperatorID);

		Task FavoriteDevices_AddAsync(FavoriteDevice device, int OperatorID, CancellationToken ct = default(CancellationToken));

		void FavoriteDevices_Delete(FavoriteDevice device, int OperatorID);

		Task FavoriteDevices_DeleteAsync(FavoriteDevice device, int OperatorID, CancellationToken ct = default(CancellationToken));
    }
} //-- namespace GalleLin.DataProvider.Interfaces.MillenniumNet
