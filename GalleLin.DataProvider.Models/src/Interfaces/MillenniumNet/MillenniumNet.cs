/*
 * Declares the MillenniumNet data-access contracts as one interface per region. The regions are
 * cardholders, cards, card view configuration, custom fields and logs, customer options, and the
 * DCD access-level, card, format, download-date and refresh-time tables. Every synchronous member
 * has a twin ending in Async that returns Task or Task<T>, repeats the leading parameters and adds
 * a trailing CancellationToken. That token defaults to default, which is CancellationToken.None
 * and never signals cancellation. Results use the model types from
 * GalleLin.DataProvider.Models.MillenniumNet, mostly as IList<T>, and the declarations hold no
 * state and impose no call order of their own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    #region Cardholders

    /// <summary>
    /// Covers cardholder add, delete, update, lookups, validation and custom search. In C# the
    /// optional-parameter defaults declared here apply only when the call is made through an
    /// ICardholders reference; a call through the concrete class uses whatever defaults that class
    /// declares.
    /// </summary>
    public interface ICardholders
    {
        /// <summary>
        /// Add returns a Cardholder, while Update returns nothing, so any values a caller needs
        /// back after an insert can only come from the returned instance.
        /// </summary>
        Cardholder Cardholders_Add(Cardholder cardholder);
        Task<Cardholder> Cardholders_AddAsync(Cardholder cardholder, CancellationToken ct = default);
        void Cardholders_Delete(int ID);
        Task Cardholders_DeleteAsync(int ID, CancellationToken ct = default);
        /// <summary>
        /// Every filter is optional and nullable, so a call with no arguments compiles. RowsToRead
        /// defaults to int.MaxValue, the largest int, so a caller wanting a bounded result must
        /// pass a smaller count. The last parameter is spelled cardholdersType, which matters to
        /// callers using named arguments.
        /// </summary>
        IList<Cardholder> Cardholders_GetList(int? ID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, string EmployeeID = null, string FirstName = null, string LastName = null, int RowsToRead = int.MaxValue, CardholderType? cardholdersType = null);
        Task<IList<Cardholder>> Cardholders_GetListAsync(int? ID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, string EmployeeID = null, string FirstName = null, string LastName = null, int RowsToRead = int.MaxValue, CardholderType? cardholdersType = null, CancellationToken ct = default);
        /// <summary>
        /// Returns a list of plain ints rather than Cardholder objects. Only FacilityCode is
        /// optional, so CardFormat and EncodedCardNumber must always be supplied.
        /// </summary>
        IList<int> Cardholders_GetListByEncoderCardNumber(int CardFormat, long EncodedCardNumber, short? FacilityCode = null);
        Task<IList<int>> Cardholders_GetListByEncoderCardNumberAsync(int CardFormat, long EncodedCardNumber, short? FacilityCode = null, CancellationToken ct = default);
        IList<Cardholder> Cardholders_Search(CardholderSearch search, int RowsToRead = int.MaxValue);
        Task<IList<Cardholder>> Cardholders_SearchAsync(CardholderSearch search, int RowsToRead = int.MaxValue, CancellationToken ct = default);
        /// <summary>
        /// Takes CardholderID as a string, whereas the other members here take cardholder IDs as
        /// int, so callers holding an int must convert it first.
        /// </summary>
        IList<CardholdersSearchCards> Cardholders_Search_GetCards(string CardholderID);
        Task<IList<CardholdersSearchCards>> Cardholders_Search_GetCardsAsync(string CardholderID, CancellationToken ct = default);
        void Cardholders_Update(Cardholder cardholder);
        Task Cardholders_UpdateAsync(Cardholder cardholder, CancellationToken ct = default);
        /// <summary>
        /// Both validators return only a bool, so a caller learns whether the values pass but not
        /// which one failed. The trailing ID is optional and defaults to null.
        /// </summary>
        bool Cardholders_ValidateCardholderName(string EmployeeID, string FirstName, string LastName, int? ID = null);
        Task<bool> Cardholders_ValidateCardholderNameAsync(string EmployeeID, string FirstName, string LastName, int? ID = null, CancellationToken ct = default);
        bool Cardholders_ValidateEmployeeID(string EmployeeID, int? ID = null);
        Task<bool> Cardholders_ValidateEmployeeIDAsync(string EmployeeID, int? ID = null, CancellationToken ct = default);
        /// <summary>
        /// Takes a single flag and returns nothing; no member of ICardholders reads the setting
        /// back.
        /// </summary>
        void Cardholders_SetEmployeeIDUnique(bool unique);
        Task Cardholders_SetEmployeeIDUniqueAsync(bool unique, CancellationToken ct = default);
        /// <summary>
        /// Unlike Cardholders_GetList, OperatorID is required here and the cardholder type comes
        /// before RowsToRead, so positional arguments for the two methods do not line up.
        /// </summary>
        IList<Cardholder> Cardholders_Search_Custom(int OperatorID, string SearchString, CardholderType? cardholderType = null, int RowsToRead = int.MaxValue);
        Task<IList<Cardholder>> Cardholders_Search_CustomAsync(int OperatorID, string SearchString, CardholderType? cardholderType = null, int RowsToRead = int.MaxValue, CancellationToken ct = default);
        void Cardholders_Search_Custom_Alter(string Where);
        Task Cardholders_Search_Custom_AlterAsync(string Where, CancellationToken ct = default);
    }

    #endregion

    #region Cards

    /// <summary>
    /// Covers card add, delete, update and lookups, plus expiration, aging, refresh-time, import
    /// and DCD helpers. The async twins of Add and Update name their parameter Card with a capital
    /// letter while the synchronous versions use card, so named-argument calls must use the
    /// spelling of the overload they target.
    /// </summary>
    public interface ICards
    {
        Card Cards_Add(Card card);
        Task<Card> Cards_AddAsync(Card Card, CancellationToken ct = default);
        int Cards_CheckCardAging();
        Task<int> Cards_CheckCardAgingAsync(CancellationToken ct = default);
        bool Cards_CheckExpiration(long EncodedCardNumber, short FacilityCode);
        Task<bool> Cards_CheckExpirationAsync(long EncodedCardNumber, short FacilityCode, CancellationToken ct = default);
        /// <summary>
        /// All three selectors are optional and nullable, so the compiler accepts a call that
        /// supplies none of them. The int result is returned by both the synchronous and async
        /// forms.
        /// </summary>
        int Cards_Delete(int? ID = null, int? CardholderID = null, int? CardNumber = null);
        Task<int> Cards_DeleteAsync(int? ID = null, int? CardholderID = null, int? CardNumber = null, CancellationToken ct = default);
        /// <summary>
        /// Identifies a card by FacilityCode as short and EncodedCardNumber as long, whereas
        /// Cards_Delete takes a CardNumber as int.
        /// </summary>
        IList<Card> Cards_GetList(int? CardholderID = null, int? CardFormat = null, short? FacilityCode = null, long? EncodedCardNumber = null, int? ID = null);
        Task<IList<Card>> Cards_GetListAsync(int? CardholderID = null, int? CardFormat = null, short? FacilityCode = null, long? EncodedCardNumber = null, int? ID = null, CancellationToken ct = default);
        /// <summary>
        /// Takes the current time as an argument instead of reading a clock, so the caller chooses
        /// the reference instant; ControllerID is optional.
        /// </summary>
        CardsGetRefreshTime Cards_GetRefreshTime(DateTime dateNow, int? ControllerID = null);
        Task<CardsGetRefreshTime> Cards_GetRefreshTimeAsync(DateTime dateNow, int? ControllerID = null, CancellationToken ct = default);
        void Cards_Update(Card card);
        Task Cards_UpdateAsync(Card Card, CancellationToken ct = default);
        bool Cards_ValidateEncodedCardNumber(long EncodedCardNumber, short? FacilityCode = null, int? CardFormat = null, int? CardID = null);
        Task<bool> Cards_ValidateEncodedCardNumberAsync(long EncodedCardNumber, short? FacilityCode = null, int? CardFormat = null, int? CardID = null, CancellationToken ct = default);

        /// <summary>
        /// Carries the CardAccessLevels prefix though it is declared on ICards; it takes no filter
        /// and returns a list of CardImportInfo.
        /// </summary>
        IList<CardImportInfo> CardAccessLevels_CardholderImportHelper();
        Task<IList<CardImportInfo>> CardAccessLevels_CardholderImportHelperAsync(CancellationToken ct = default);

        /// <summary>
        /// All six arguments are required, including CurrentTime, and the three enum parameters
        /// must each hold a value. The result is a list of ints.
        /// </summary>
        IList<int> Cards_GetAclTimePeriodList(int CardID, int ObjectID, ObjectType ObjectType, HardwareType HardwareTypeID, AccessLevelObjectType AccessLevelObjectTypeID, DateTime CurrentTime);
        Task<IList<int>> Cards_GetAclTimePeriodListAsync(int CardID, int ObjectID, ObjectType ObjectType, HardwareType HardwareTypeID, AccessLevelObjectType AccessLevelObjectTypeID, DateTime CurrentTime, CancellationToken ct = default);

        IList<DCDCard> Cards_DCDGetList(int? CardholderID = null);
        Task<IList<DCDCard>> Cards_DCDGetListAsync(int? CardholderID = null, CancellationToken ct = default);

        /// <summary>
        /// Returns the same DCDCardsMapCount type as IDCDCardsMap.DCDCardsMap_GetCount, but takes
        /// no SiteID argument.
        /// </summary>
        DCDCardsMapCount Cards_DCDGetCount(int ObjectID, ObjectType TypeID);
        Task<DCDCardsMapCount> Cards_DCDGetCountAsync(int ObjectID, ObjectType TypeID, CancellationToken ct = default);

        /// <summary>
        /// System.DateTime is the same type as DateTime used elsewhere. DCDCardsRefreshTime is also
        /// returned by IDCDCardsRefreshTime.DCDCards_GetRefreshTime, which adds an optional siteID.
        /// </summary>
        DCDCardsRefreshTime DCDCards_GetUpdateTime(System.DateTime dateNow);
        Task<DCDCardsRefreshTime> DCDCards_GetUpdateTimeAsync(System.DateTime dateNow, CancellationToken ct = default);
    }

    #endregion

    #region CardsViewConfig

    /// <summary>
    /// CardsView_Create and CardsView_Drop work on a name and text passed as strings, while the
    /// CardsViewConfig members work on CardsViewConfig records. The two Validate methods each take
    /// a name and an optional ID and return a bool.
    /// </summary>
    public interface ICardsViewConfig
    {
        void CardsView_Create(string Name, string View, string ViewGrant, string Update, string Insert, string Delete);
        Task CardsView_CreateAsync(string Name, string View, string ViewGrant, string Update, string Insert, string Delete, CancellationToken ct = default);
        void CardsView_Drop(string Name);
        Task CardsView_DropAsync(string Name, CancellationToken ct = default);
        /// <summary>
        /// The async twins of Add and Update name their parameter CardsViewConfig, the same as the
        /// type, while the synchronous forms use config; named arguments must match the overload
        /// called.
        /// </summary>
        CardsViewConfig CardsViewConfig_Add(CardsViewConfig config);
        Task<CardsViewConfig> CardsViewConfig_AddAsync(CardsViewConfig CardsViewConfig, CancellationToken ct = default);
        void CardsViewConfig_Delete(int ID);
        Task CardsViewConfig_DeleteAsync(int ID, CancellationToken ct = default);
        IList<CardsViewConfig> CardsViewConfig_GetList(int? ID = null, int? OperatorID = null);
        Task<IList<CardsViewConfig>> CardsViewConfig_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);
        void CardsViewConfig_Update(CardsViewConfig config);
        Task CardsViewConfig_UpdateAsync(CardsViewConfig CardsViewConfig, CancellationToken ct = default);
        bool CardsViewConfig_ValidateName(string Name, int? ID = null);
        Task<bool> CardsViewConfig_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);
        bool CardsViewConfig_ValidateViewName(string Name, int? ID = null);
        Task<bool> CardsViewConfig_ValidateViewNameAsync(string Name, int? ID = null, CancellationToken ct = default);
    }

    #endregion

    #region CardsViewCustomFields

    /// <summary>
    /// The model type is fully qualified throughout. Delete takes a CardsViewID rather than a field
    /// ID, GetList's CardsViewID is optional, and Add returns nothing, unlike Cards_Add and
    /// Cardholders_Add.
    /// </summary>
    public interface ICardsViewCustomFields
    {
        void CardsViewCustomFields_Add(DataProvider.Models.MillenniumNet.CardsViewCustomField customField);
        Task CardsViewCustomFields_AddAsync(DataProvider.Models.MillenniumNet.CardsViewCustomField customField, CancellationToken ct = default);
        void CardsViewCustomFields_Delete(int CardsViewID);
        Task CardsViewCustomFields_DeleteAsync(int CardsViewID, CancellationToken ct = default);
        IList<DataProvider.Models.MillenniumNet.CardsViewCustomField> CardsViewCustomFields_GetList(int? CardsViewID = null);
        Task<IList<DataProvider.Models.MillenniumNet.CardsViewCustomField>> CardsViewCustomFields_GetListAsync(int? CardsViewID = null, CancellationToken ct = default);
    }

    #endregion

    #region CardsViewLogs

    /// <summary>
    /// Log entries are identified by Guid rather than int, and GetList takes no filter at all.
    /// </summary>
    public interface ICardsViewLogs
    {
        void CardsViewLog_Add(CardsViewLog log);
        Task CardsViewLog_AddAsync(CardsViewLog log, CancellationToken ct = default);
        void CardsViewLog_Delete(Guid ID);
        Task CardsViewLog_DeleteAsync(Guid ID, CancellationToken ct = default);
        IList<CardsViewLog> CardsViewLog_GetList();
        Task<IList<CardsViewLog>> CardsViewLog_GetListAsync(CancellationToken ct = default);
    }

    #endregion

    #region CustomerOptions

    public interface ICustomerOptions
    {
        /// <summary>
        /// Two types share the name CustomerOption. The parameter is the GalleLin.Common one, and
        /// the list items are the model class. The fully qualified names keep them apart.
        /// </summary>
        IList<DataProvider.Models.MillenniumNet.CustomerOption> CustomerOptions_GetList(GalleLin.Common.CustomerOption? option = null);
        Task<IList<DataProvider.Models.MillenniumNet.CustomerOption>> CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption? option = null, CancellationToken ct = default);
        /// <summary>
        /// Update returns nothing, so a caller that needs the stored values afterwards must read
        /// them back through CustomerOptions_GetList.
        /// </summary>
        void CustomerOptions_Update(DataProvider.Models.MillenniumNet.CustomerOption setting);
        Task CustomerOptions_UpdateAsync(DataProvider.Models.MillenniumNet.CustomerOption setting, CancellationToken ct = default);
    }

    #endregion

    #region DCDAccessLevelObjectsMaps

    /// <summary>
    /// GetList requires a SiteID, while Update's AccessLevelID is optional and nullable, so Update
    /// compiles with no argument.
    /// </summary>
    public interface IDCDAccessLevelObjectsMap
    {
        IList<DCDAccessLevelObjectsMap> DCDAccessLevelObjectsMap_GetList(int SiteID);
        Task<IList<DCDAccessLevelObjectsMap>> DCDAccessLevelObjectsMap_GetListAsync(int SiteID, CancellationToken ct = default);
        void DCDAccessLevelObjectsMap_Update(int? AccessLevelID = null);
        Task DCDAccessLevelObjectsMap_UpdateAsync(int? AccessLevelID = null, CancellationToken ct = default);
    }

    #endregion

    #region DCDAccessLevelsMaps

    /// <summary>
    /// Both members key on a required ControllerID; unlike IDCDAccessLevelObjectsMap, Update here
    /// has no argument-free form.
    /// </summary>
    public interface IDCDAccessLevelsMaps
    {
        IList<DCDAccessLevelsMap> DCDAccessLevelsMap_GetList(int ControllerID);
        Task<IList<DCDAccessLevelsMap>> DCDAccessLevelsMap_GetListAsync(int ControllerID, CancellationToken ct = default);
        void DCDAccessLevelsMap_Update(int ControllerID);
        Task DCDAccessLevelsMap_UpdateAsync(int ControllerID, CancellationToken ct = default);
    }

    #endregion

    #region DCDCardAccessLevelsMaps

    /// <summary>
    /// Only an update is declared. Its CardholderID is optional and nullable, the same shape as
    /// DCDCardsMap_Update.
    /// </summary>
    public interface IDCDCardAccessLevelsMap
    {
        void DCDCardAccessLevelsMap_Update(int? CardholderID = null);
        Task DCDCardAccessLevelsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default);
    }

    #endregion

    #region DCDCardDownloadDate

    public interface IDCDCardDownloadDate
    {
        /// <summary>
        /// CardID defaults to 0 rather than null, unlike the nullable IDs elsewhere, so omitting it
        /// passes a literal zero.
        /// </summary>
        void DCDCardDownloadDate_Update(int SiteID, DateTime DownloadDate, string xml, int CardID = 0);
        Task DCDCardDownloadDate_UpdateAsync(int SiteID, DateTime DownloadDate, string xml, int CardID = 0, CancellationToken ct = default);
        /// <summary>
        /// Returns DateTime?, so callers must handle a null result.
        /// </summary>
        DateTime? DCDCardDownloadDate_Get(int SiteID, string xml);
        Task<DateTime?> DCDCardDownloadDate_GetAsync(int SiteID, string xml, CancellationToken ct = default);
    }

    #endregion

    #region DCDCardFormats

    /// <summary>
    /// Modify takes a whole DCDCardFormat. The three GetListBy variants are keyed by door, ECD and
    /// ECU IDs, each optional, and all return DCDCardFormatByDevice.
    /// </summary>
    public interface IDCDCardFormats
    {
        IList<DCDCardFormat> DCDCardFormats_GetList(int? CardFormatID = null);
        Task<IList<DCDCardFormat>> DCDCardFormats_GetListAsync(int? CardFormatID = null, CancellationToken ct = default);
        void DCDCardFormats_Modify(DCDCardFormat CardFormat);
        Task DCDCardFormats_ModifyAsync(DCDCardFormat CardFormat, CancellationToken ct = default);
        IList<DCDCardFormatByDevice> DCDCardFormats_GetListByDoorID(int? DoorID = null);
        Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByDoorIDAsync(int? DoorID = null, CancellationToken ct = default);
        IList<DCDCardFormatByDevice> DCDCardFormats_GetListByECDID(int? EcdID = null);
        Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByECDIDAsync(int? EcdID = null, CancellationToken ct = default);
        IList<DCDCardFormatByDevice> DCDCardFormats_GetListByECUID(int? EcuID = null);
        Task<IList<DCDCardFormatByDevice>> DCDCardFormats_GetListByECUIDAsync(int? EcuID = null, CancellationToken ct = default);
    }

    #endregion

    #region DCDCardsMap

    public interface IDCDCardsMap
    {
        DCDCardsMapCount DCDCardsMap_GetCount(int SiteID, int ObjectID, ObjectType ObjectTypeID);
        Task<DCDCardsMapCount> DCDCardsMap_GetCountAsync(int SiteID, int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default);
        /// <summary>
        /// Returns a single DCDCardsMapCount, not a list.
        /// </summary>
        DCDCardsMapCount DCDCardsMap_GetInvalidList(int SiteID);
        Task<DCDCardsMapCount> DCDCardsMap_GetInvalidListAsync(int SiteID, CancellationToken ct = default);
        void DCDCardsMap_Update(int? CardholderID = null);
        Task DCDCardsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default);
        /// <summary>
        /// SiteID is required and every other filter is optional, including LastUpdateTime.
        /// </summary>
        IList<DCDCardsMap> DCDCardsMap_GetList(int SiteID, DateTime? LastUpdateTime = null, ObjectType? ObjectTypeID = null, int? ObjectID = null, int? CardholderID = null, int? CardID = null);
        Task<IList<DCDCardsMap>> DCDCardsMap_GetListAsync(int SiteID, DateTime? LastUpdateTime = null, ObjectType? ObjectTypeID = null, int? ObjectID = null, int? CardholderID = null, int? CardID = null, CancellationToken ct = default);
    }

    #endregion

    #region DCDCardsOnControllers

    /// <summary>
    /// Mode is a short in GetList but an int in Update, so a value meant for both must fit in a
    /// short.
    /// </summary>
    public interface IDCDCardsOnControllers
    {
        DCDCardsOnDeviceCount DCDCardsOnControllers_GetCardsCount(int ControllerID, int ObjectID, ObjectType ObjectTypeID);
        Task<DCDCardsOnDeviceCount> DCDCardsOnControllers_GetCardsCountAsync(int ControllerID, int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default);
        IList<DCDCardsOnController> DCDCardsOnControllers_GetList(int ControllerID, short? Mode = null, DateTime? currenttime = null, int? ObjectID = null, ObjectType? ObjectTypeID = null, int? CardID = null);
        Task<IList<DCDCardsOnController>> DCDCardsOnControllers_GetListAsync(int ControllerID, short? Mode = null, DateTime? currenttime = null, int? ObjectID = null, ObjectType? ObjectTypeID = null, int? CardID = null, CancellationToken ct = default);
        /// <summary>
        /// State is a plain int and the method returns an int.
        /// </summary>
        int DCDCardsOnControllers_SetState(int ControllerID, int CardID, int ObjectID, ObjectType ObjectTypeID, int State);
        Task<int> DCDCardsOnControllers_SetStateAsync(int ControllerID, int CardID, int ObjectID, ObjectType ObjectTypeID, int State, CancellationToken ct = default);
        void DCDCardsOnControllers_Update(int ControllerID, int Mode, int? CardID = null);
        Task DCDCardsOnControllers_UpdateAsync(int ControllerID, int Mode, int? CardID = null, CancellationToken ct = default);
    }
    #endregion

    #region DCDCardsRefreshTime

    public interface IDCDCardsRefreshTime
    {
        /// <summary>
        /// The caller supplies dateNow; siteID is lowercase here, unlike the SiteID parameters
        /// elsewhere, which matters for named arguments.
        /// </summary>
        DCDCardsRefreshTime DCDCards_GetRefreshTime(DateTime dateNow, int? siteID = null);
        Task<DCDCardsRefreshTime> DCDCards_GetRefreshTimeAsync(DateTime dateNow, int? siteID = null, CancellationToken ct = default);
    }
    #endregion
}
