/*
 * Forwards data-access calls to an IMillenniumNet provider resolved from dependency injection,
 * pinning each call to one chosen database. Every public method follows the same path. It opens a
 * fresh service scope, resolves IMillenniumNet from it, passes the stored _databaseName to the
 * provider's ChangeDatabase, then forwards its arguments unchanged and returns the provider's
 * result. The only state shared between calls is _databaseName. It is set by ChangeDatabase and
 * stays null until then, so calls made before it is set hand null to the provider. Close does
 * nothing, because each scope is disposed at the end of the method that created it.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using MD = GalleLin.Common;

namespace GalleLin.Communicators.MercuryCommunicator;

/// <summary>
/// Holds no provider instance between calls; each method gets its own from a new scope, so the
/// class keeps only the root provider and a database name.
/// </summary>
public class MercuryMillenniumNet
{
    /// <summary>
    /// Root provider from the constructor, used only to create scopes; nothing is resolved from it
    /// directly.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Not readonly and not initialized, so it is null until ChangeDatabase runs. It is read at the
    /// start of each call, so a change affects only calls that begin afterwards, and nothing here
    /// synchronizes it across threads.
    /// </summary>
    private string _databaseName;

    /// <summary>
    /// Only stores the name; no provider is contacted until the next public call reads the field.
    /// Being internal, only code in the same assembly can switch databases.
    /// </summary>
    internal void ChangeDatabase(string databaseName)
    {
        _databaseName = databaseName;
    }

    /// <summary>
    /// Empty body. There is nothing to release because no scope or provider instance outlives a
    /// single method call.
    /// </summary>
    internal void Close()
    {
    }

    /// <summary>
    /// Stores the provider but sets no database, so ChangeDatabase must be called before calls
    /// meant for a particular database.
    /// </summary>
    public MercuryMillenniumNet(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IList<AccessLevelObject> AccessLevelObjects_GetList(int? AccessLevelID = null)
    {
        // A new scope per call; 'using var' disposes it when the method ends, after the provider
        // call has produced its result, and disposable services resolved from the scope are
        // disposed with it.
        using var scope = _serviceProvider.CreateScope();
        // GetService returns null when IMillenniumNet is not registered; the '!' only silences the
        // compiler, so a missing registration shows up as a NullReferenceException on the next
        // line.
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        // The database name is pushed into the resolved instance on every call. The order scope,
        // resolve, ChangeDatabase, forward is repeated in every method below and a new method
        // should keep it.
        mercury.ChangeDatabase(_databaseName);
        // The provider's list is returned as is, with no copying, sorting or filtering in this
        // class.
        return mercury.AccessLevelObjects_GetList(AccessLevelID);
    }

    /// <summary>
    /// The return type is fully qualified so it binds to the MillenniumNet models namespace.
    /// </summary>
    public IList<GalleLin.DataProvider.Models.MillenniumNet.CardFormat> CardFormats_GetList(int? ID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.CardFormats_GetList(ID);
    }

    /// <summary>
    /// All six arguments are forwarded in the same order. CurrentTime comes from the caller, so
    /// this method never reads the clock itself.
    /// </summary>
    public IList<int> Cards_GetAclTimePeriodList(int CardID, int ObjectID, MD.ObjectType ObjectType, MD.HardwareType HardwareTypeID, MD.AccessLevelObjectType AccessLevelObjectTypeID, DateTime CurrentTime)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.Cards_GetAclTimePeriodList(CardID, ObjectID, ObjectType, HardwareTypeID, AccessLevelObjectTypeID, CurrentTime);
    }

    /// <summary>
    /// Five optional filters, all defaulting to null, are forwarded positionally in declaration
    /// order. FacilityCode is short? and EncodedCardNumber is long?, matching the provider
    /// signature.
    /// </summary>
    public IList<GalleLin.DataProvider.Models.MillenniumNet.Card> Cards_GetList(int? CardholderID = null, int? CardFormat = null, short? FacilityCode = null, long? EncodedCardNumber = null, int? ID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.Cards_GetList(CardholderID, CardFormat, FacilityCode, EncodedCardNumber, ID);
    }

    public IList<MercuryController> MercuryControllers_GetList(int? ID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryControllers_GetList(ID, OperatorID);
    }

    public IList<GroupObject> GroupObjects_GetList(int? GroupID = null, MD.HardwareType? HardwareTypeID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.GroupObjects_GetList(GroupID, HardwareTypeID);
    }

    public IList<MercuryCardFormat> MercuryCardFormats_GetList(int? ID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryCardFormats_GetList(ID);
    }

    /// <summary>
    /// Void and fire-through: any exception thrown by the provider propagates to the caller, and
    /// the scope is still disposed by 'using'. EncodedCardNumber is nullable here, unlike in
    /// MercuryCardsOnControllers_UpdateCard.
    /// </summary>
    public void MercuryCardsOnControllers_DeleteCard(int ControllerID, long? EncodedCardNumber)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryCardsOnControllers_DeleteCard(ControllerID, EncodedCardNumber);
    }

    /// <summary>
    /// Takes no arguments; the only input the provider gets besides the call itself is the database
    /// name.
    /// </summary>
    public IList<int> MercuryCardsOnControllers_GetControllersToDownload()
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryCardsOnControllers_GetControllersToDownload();
    }

    public IList<long> MercuryCardsOnControllers_GetToDelete(int ControllerID)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryCardsOnControllers_GetToDelete(ControllerID);
    }

    /// <summary>
    /// FullControllerDownload is a short? rather than a bool and is forwarded untouched, null by
    /// default.
    /// </summary>
    public IList<MercuryCardsOnController> MercuryCardsOnControllers_GetToDownload(int ControllerID, int CardholderID, short? FullControllerDownload = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryCardsOnControllers_GetToDownload(ControllerID, CardholderID, FullControllerDownload);
    }

    /// <summary>
    /// EncodedCardNumber is a non-nullable long here, so callers must supply a value.
    /// </summary>
    public void MercuryCardsOnControllers_UpdateCard(int ControllerID, long EncodedCardNumber)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryCardsOnControllers_UpdateCard(ControllerID, EncodedCardNumber);
    }

    public IList<MercuryDoor> MercuryDoors_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDoors_GetList(ID, ControllerID, OperatorID);
    }

    /// <summary>
    /// Unlike most list methods, ID is a required non-nullable int with no default.
    /// </summary>
    public IList<MercuryFloor> MercuryFloors_GetList(int ID)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryFloors_GetList(ID);
    }

    /// <summary>
    /// Time and CustomStatus default to null and are forwarded as null; this method supplies no
    /// timestamp of its own.
    /// </summary>
    public void ObjectStatus_Update(int ObjectID, MD.EventStateIDs EventCategoryID, MD.ObjectType ObjectTypeID, short EventTypeID, DateTime? Time = null, string? CustomStatus = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.ObjectStatus_Update(ObjectID, EventCategoryID, ObjectTypeID, EventTypeID, Time, CustomStatus);
    }

    /// <summary>
    /// Like the other list methods, this returns whatever the provider returns, and callers get a
    /// result only after the scope opened above has been disposed.
    /// </summary>
    public IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriod> TimePeriods_GetList(int? ID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.TimePeriods_GetList(ID, OperatorID);
    }

    public IList<TimePeriodItem> TimePeriodItems_GetList(int? TimePeriodID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.TimePeriodItems_GetList(TimePeriodID);
    }

    public IList<DCDTimePeriodVacation> DCDTimePeriodVacations_GetList(int? TimePeriodID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.DCDTimePeriodVacations_GetList(TimePeriodID);
    }

    public IList<GalleLin.DataProvider.Models.MillenniumNet.Holiday> Holidays_GetList(int? ID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.Holidays_GetList(ID, OperatorID);
    }

    public IList<TimePeriodItemDay> TimePeriodItemDays_GetList(int? TimePeriodItemID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.TimePeriodItemDays_GetList(TimePeriodItemID);
    }

    public IList<TimePeriodItemHoliday> TimePeriodItemHolidayLists_GetList(int? TimePeriodItemID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.TimePeriodItemHolidayLists_GetList(TimePeriodItemID);
    }

    public IList<CardAccessLevel> CardAccessLevels_GetList(int? CardID = null, int? CardholderID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.CardAccessLevels_GetList(CardID, CardholderID);
    }

    /// <summary>
    /// RowsToRead defaults to int.MaxValue. The eight arguments, including the lower-case
    /// cardholdersType, are forwarded in the same order they are declared.
    /// </summary>
    public IList<Cardholder> Cardholders_GetList(int? ID = null, int? OperatorID = null, MD.CardholderFistLetter? Letter = null, string? EmployeeID = null, string? FirstName = null, string? LastName = null, int RowsToRead = int.MaxValue, MD.CardholderType? cardholdersType = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.Cardholders_GetList(ID, OperatorID, Letter, EmployeeID, FirstName, LastName, RowsToRead, cardholdersType);
    }

    public IList<MercuryControllerType> MercuryControllerTypes_GetList()
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryControllerTypes_GetList();
    }

    /// <summary>
    /// Add, CheckComplete and Delete each open their own scope. A sequence such as Add then
    /// CheckComplete therefore runs on two resolved instances, and anything the provider keeps per
    /// scope does not carry from one call to the next.
    /// </summary>
    public void MercuryDeviceMap_Add(MercuryDeviceMap deviceMap)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryDeviceMap_Add(deviceMap);
    }

    public void MercuryDeviceMap_CheckComplete(MercuryDeviceMap deviceMap)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryDeviceMap_CheckComplete(deviceMap);
    }

    public void MercuryDeviceMap_Delete(MercuryDeviceMap deviceMap)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryDeviceMap_Delete(deviceMap);
    }

    /// <summary>
    /// ControllerID and DeviceType are both required; the same pair is the leading argument set for
    /// every MercuryDeviceMap query below.
    /// </summary>
    public IList<MercuryDeviceMap> MercuryDeviceMap_GetAdded(int ControllerID, MD.Mercury.MercuryDeviceType DeviceType)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDeviceMap_GetAdded(ControllerID, DeviceType);
    }

    /// <summary>
    /// Returns plain ints from the provider, one list per call, with no caching between calls.
    /// </summary>
    public IList<int> MercuryDeviceMap_GetBusyDeviceNumbers(int ControllerID, MD.Mercury.MercuryDeviceType DeviceType)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDeviceMap_GetBusyDeviceNumbers(ControllerID, DeviceType);
    }

    /// <summary>
    /// ObjectID and DeviceNumber are optional and default to null, while ControllerID and
    /// DeviceType must be given.
    /// </summary>
    public IList<MercuryDeviceMap> MercuryDeviceMap_GetItem(int ControllerID, MD.Mercury.MercuryDeviceType DeviceType, int? ObjectID = null, int? DeviceNumber = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDeviceMap_GetItem(ControllerID, DeviceType, ObjectID, DeviceNumber);
    }

    public IList<MercuryDeviceMap> MercuryDeviceMap_GetToDelete(int ControllerID, MD.Mercury.MercuryDeviceType DeviceType)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDeviceMap_GetToDelete(ControllerID, DeviceType);
    }

    /// <summary>
    /// FullDownload defaults to false, so callers that omit it get the provider's non-full
    /// behaviour.
    /// </summary>
    public IList<MercuryDeviceMap> MercuryDeviceMap_GetToDownload(int ControllerID, MD.Mercury.MercuryDeviceType DeviceType, bool FullDownload = false)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryDeviceMap_GetToDownload(ControllerID, DeviceType, FullDownload);
    }

    /// <summary>
    /// Takes only ControllerID and no device type, unlike the other MercuryDeviceMap methods.
    /// </summary>
    public void MercuryDeviceMap_Reset(int ControllerID)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        mercury.MercuryDeviceMap_Reset(ControllerID);
    }

    /// <summary>
    /// Readers, elevators, inputs and outputs below share the same optional ID, ControllerID and
    /// OperatorID triple, each defaulting to null.
    /// </summary>
    public IList<MercuryReader> MercuryReaders_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryReaders_GetList(ID, ControllerID, OperatorID);
    }

    public IList<MercuryElevator> MercuryElevators_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryElevators_GetList(ID, ControllerID, OperatorID);
    }

    public IList<MercuryElevatorFloor> MercuryElevatorFloors_GetList(int? ElevatorID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryElevatorFloors_GetList(ElevatorID, ControllerID, OperatorID);
    }

    public IList<MercuryInputOutputLink> MercuryInputOutputLinks_GetList(int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryInputOutputLinks_GetList(ControllerID, OperatorID);
    }

    public IList<MercuryInput> MercuryInputs_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryInputs_GetList(ID, ControllerID, OperatorID);
    }

    public IList<MercuryOutput> MercuryOutputs_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryOutputs_GetList(ID, ControllerID, OperatorID);
    }

    public IList<MercuryReaderCardFormat> MercuryReaderCardFormats_GetList(int? ReaderID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryReaderCardFormats_GetList(ReaderID);
    }

    public IList<MercuryReaderTechnology> MercuryReaderTechnologies_GetList(int? ID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryReaderTechnologies_GetList(ID);
    }

    public IList<MercuryRegionReader> MercuryRegionReaders_GetList(int? RegionID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryRegionReaders_GetList(RegionID, OperatorID);
    }

    /// <summary>
    /// option defaults to null and is forwarded as an MD.Mercury.MercuryOption?.
    /// </summary>
    public IList<MercurySetting> MercurySettings_GetList(MD.Mercury.MercuryOption? option = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercurySettings_GetList(option);
    }

    public IList<MercuryRegion> MercuryRegions_GetList(int? ID = null, int? OperatorID = null)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.MercuryRegions_GetList(ID, OperatorID);
    }

    /// <summary>
    /// TimePeriodID is nullable but has no default, so every caller must pass an argument
    /// explicitly, even if it is null.
    /// </summary>
    public IList<TimePeriodTenant> TimePeriodTenants_GetList(int? TimePeriodID)
    {
        using var scope = _serviceProvider.CreateScope();
        var mercury = scope.ServiceProvider.GetService<IMillenniumNet>()!;
        mercury.ChangeDatabase(_databaseName);
        return mercury.TimePeriodTenants_GetList(TimePeriodID);
    }
}
