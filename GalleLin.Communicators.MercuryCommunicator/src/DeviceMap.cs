/*
 * Models one stored row that ties a controller's object to a device type, a device number and a
 * hardware address, and loads and writes these rows through MercuryMillenniumNet. The download and
 * lookup methods can first call _AddNew, which gives every newly added object a free device
 * number, so rows created that way are already in the lists they return. For readers, a download
 * also refreshes the controller's Cache, and lookups by number go to that cache before the
 * database. Remove and DownloadComplete write back through the key of controller, type, object and
 * number. The Sio region handles boards, whose object ID and device number are both Sio + 32 *
 * Channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

using GalleLin.Common;
using GalleLin.Common.AccessControlProtocol;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class DeviceMap
    {
        private readonly MercuryMillenniumNet _sqlConn;
        private readonly Controller _controller;
        private readonly ILogger<DeviceMap> _logger = CommunicatorSettings.Default.GetLogger<DeviceMap>();

        #region Properties

        public int ControllerID { get; private set; }
        public int ObjectID { get; private set; }
        public MercuryDeviceType DeviceType { get; private set; }
        public MRModel SioModel { get; private set; }
        public int Sio { get; private set; }
        public int Channel { get; private set; }
        public int DeviceNumber { get; private set; }
        public DeviceAddress Address { get; private set; }

        /// <summary>
        /// True only for maps built by the full constructor; the connection-only constructor and
        /// Clear leave the type Undefined.
        /// </summary>
        public bool IsExist
        {
            get { return DeviceType != MercuryDeviceType.Undefined; }
        }

        #endregion

        #region Construct
        /// <summary>
        /// Builds the empty, not-found result: type Undefined, numbers and positions -1, Address
        /// null, while still holding the connection so callers can use it.
        /// </summary>
        public DeviceMap(MercuryMillenniumNet sqlConn)
        {
            if (sqlConn == null) throw new ArgumentNullException("DeviceMap.DeviceMap(): sqlConn is null");
            _sqlConn = sqlConn;
            Clear();
        }

        /// <summary>
        /// Builds a map from a stored row; a null controller gives ControllerID 0, which the site-
        /// and controller-level lists use.
        /// </summary>
        public DeviceMap(MercuryMillenniumNet sqlConn, Controller controller, int objectID, MercuryDeviceType deviceType, int deviceNumber, DeviceAddress deviceAddress)
        {
            _sqlConn = sqlConn;
            Clear();
            _controller = controller;
            ControllerID = controller !=null ? controller.ID : 0;
            ObjectID = objectID;
            DeviceType = deviceType;
            DeviceNumber = deviceNumber;
            Address = deviceAddress;

            // An address Number of -1 carries no hardware position, so Sio and Channel stay -1 and
            // SioModel stays None from Clear, while Address itself is still stored.
            if (deviceAddress.Number != -1)
            {
                Sio = deviceAddress.Sio;
                SioModel = deviceAddress.Type;
                Channel = deviceAddress.Channel;

                // изменить вроде нельзя, т.к. адреса по контроллеру формируется с учетом адресов устройств различных типов
                if (DeviceNumber != deviceAddress.Number && 
                    DeviceType != MercuryDeviceType.AUXILIARYCONTROLLER && 
                    DeviceType != MercuryDeviceType.Reader &&
                    DeviceType != MercuryDeviceType.Input &&
                    DeviceType != MercuryDeviceType.AUXILIARYCONTROLLERINPUT &&
                    DeviceType != MercuryDeviceType.Output &&
                    DeviceType != MercuryDeviceType.RADIOCHANNEL &&
                    DeviceType != MercuryDeviceType.TERMINAL)
                {
                    // For types outside the listed ones, the device number must equal the address
                    // number: a Door with DeviceNumber 5 and address Number 7 throws, while a
                    // Reader with the same values is accepted.
                    throw new ArgumentException(string.Format("DeviceMap.DeviceMap(): Number != deviceAddress.Number. Number:{0}, deviceAddress.Number:{1}",
                        DeviceNumber, deviceAddress.Number ));
                }
            }
        }

        #endregion

        #region Get
        public static IList<DeviceMap> GetToDownload(Controller controller, MercuryDeviceType deviceType, bool fullDownload)
        {
            return _GetDownloadDevice(controller.SqlConn, controller, deviceType, fullDownload);
        }

        /// <summary>
        /// Site and controller lists pass a null controller, so both the numbering and the query
        /// run with controller ID 0.
        /// </summary>
        public static IList<DeviceMap> GetToDowloadSite(MercuryMillenniumNet sqlConn, bool fullDownload)
        {
            return _GetDownloadDevice(sqlConn, null, MercuryDeviceType.INTERFACE, fullDownload);
        }

        public static IList<DeviceMap> GetToDowloadController(MercuryMillenniumNet sqlConn, bool fullDownload)
        {
            return _GetDownloadDevice(sqlConn, null, MercuryDeviceType.Controller, fullDownload);
        }

        private static IList<DeviceMap> _GetDownloadDevice(MercuryMillenniumNet sqlConn, Controller controller, MercuryDeviceType deviceType, bool fullDownload)
        {
            List<DeviceMap> list = new();
            var controllerID = controller != null ? controller.ID : 0;
            // Numbering new objects before the query lets rows added just now show up in the
            // download list.
            _AddNew(sqlConn, controllerID, deviceType);
            // The Reader cache is reloaded after numbering so that it holds the new numbers; this
            // path needs a non-null controller.
            if (deviceType == MercuryDeviceType.Reader)
            {
                // получение списка объектов
                controller._Cache.Load();
            }

            foreach (var item in sqlConn.MercuryDeviceMap_GetToDownload(controllerID, deviceType, fullDownload))
            {
                // Each row passes the validating constructor, so one mismatched number throws and
                // no list is returned.
                list.Add(new DeviceMap(sqlConn, controller, item.ObjectID, deviceType, item.DeviceNumber, new DeviceAddress(item)));
            }
            return list;
        }

        public static IList<DeviceMap> GetToDelete(Controller controller, MercuryDeviceType deviceType)
        {
            return _GetToDeleteDevice(controller.SqlConn, controller, deviceType);
        }

        public static IList<DeviceMap> GetToDeleteController(MercuryMillenniumNet sqlConn)
        {
            return _GetToDeleteDevice(sqlConn, null, MercuryDeviceType.Controller);
        }

        public static IList<DeviceMap> GetToDeleteSite(MercuryMillenniumNet sqlConn)
        {
            return _GetToDeleteDevice(sqlConn, null, MercuryDeviceType.INTERFACE);
        }

        private static IList<DeviceMap> _GetToDeleteDevice(MercuryMillenniumNet sqlConn, Controller controller, MercuryDeviceType deviceType)
        {
            List<DeviceMap> list = new();
            var controllerID = controller != null ? controller.ID : 0;
            // Unlike the download lists, delete lists do not call _AddNew first.
            foreach (var item in sqlConn.MercuryDeviceMap_GetToDelete(controllerID, deviceType))
            {
                list.Add(new DeviceMap(sqlConn, controller, item.ObjectID, deviceType, item.DeviceNumber, new DeviceAddress(item)));
            }
            return list;
        }

        public static DeviceMap GetItem(Controller controller, int objectID, MercuryDeviceType deviceType, bool reload = false)
        {
            return GetItem(controller.SqlConn, controller, objectID, deviceType, reload);
        }

        public static DeviceMap GetItem(MercuryMillenniumNet sqlConn, Controller controller, int objectID, MercuryDeviceType deviceType, bool reload = false)
        {
            DeviceMap map = new(sqlConn);
            var controllerID = controller != null ? controller.ID : 0;

            // With reload, pending objects of this type get numbers before the lookup, so a newly
            // added object can be found.
            if (reload)
            {
                _AddNew(sqlConn, controllerID, deviceType);
            }

            // Only the first matching row is used; GetItems returns all of them.
            MercuryDeviceMap deviceMap = sqlConn.MercuryDeviceMap_GetItem(controllerID, deviceType, objectID, null).FirstOrDefault();

            // Аварийно-паническая кнопка
            if (deviceType == MercuryDeviceType.IGNORERESTRICTIONREADER)
            {
                // This only shows in the not-found result: the map stays Undefined with IsExist
                // false, but its DeviceNumber reads 2 instead of -1.
                map.DeviceNumber = 2;
            }

            if (deviceMap != null)
            {
                map = new DeviceMap(sqlConn, controller, objectID, deviceType, deviceMap.DeviceNumber, new DeviceAddress(deviceMap));
            }
            return map;
        }

        /// <summary>
        /// Maps a device type to an object type; AUXILIARYCONTROLLERINPUT, RADIOCHANNEL and any
        /// unlisted type, such as INTERFACE, throw NotImplementedException.
        /// </summary>
        internal static ObjectType DeviceMapType2ObjectType(MercuryDeviceType type)
        {
            switch (type)
            {
                case MercuryDeviceType.Door:
                    return ObjectType.MercuryDoor;
                case MercuryDeviceType.Elevator:
                    return ObjectType.MercuryElevator;
                case MercuryDeviceType.Reader:
                    return ObjectType.MercuryReader;
                case MercuryDeviceType.OPTM:
                    return ObjectType.MercuryOutPutModule;
                case MercuryDeviceType.Input:
                    return ObjectType.MercuryInput;
                case MercuryDeviceType.Output:
                    return ObjectType.MercuryOutput;
                case MercuryDeviceType.IGNORERESTRICTIONREADER:
                    return ObjectType.EPKAlarmButton;
                case MercuryDeviceType.AUXILIARYCONTROLLEROUTPUT:
                    return ObjectType.EPKPanicButton;
                case MercuryDeviceType.Controller:
                    return ObjectType.MercuryController;
                case MercuryDeviceType.TERMINAL:
                    return ObjectType.MercuryBlackTerminal;
                case MercuryDeviceType.MULTITISKREADER:
                    return ObjectType.PRMultiSC;
                case MercuryDeviceType.PCBIOMETRREADER:
                    return ObjectType.PGROMShleif;
                case MercuryDeviceType.FINGERPRINT_TERMINAL:
                    return ObjectType.WTAS;
                case MercuryDeviceType.IDENTITY_TERMINAL:
                    return ObjectType.Wcaa;
                case MercuryDeviceType.AUXILIARYCONTROLLER:
                    return ObjectType.IfcMercuryMillennium;
                case MercuryDeviceType.FACE_TERMINAL:
                    return ObjectType.FaceTerminal;
                case MercuryDeviceType.Undefined:
                    return ObjectType.Undefined;
                case MercuryDeviceType.AUXILIARYCONTROLLERINPUT:
                case MercuryDeviceType.RADIOCHANNEL:
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns every row of one object, such as an object stored under several device numbers,
        /// as one DeviceMap each.
        /// </summary>
        public static DeviceMap[] GetItems(MercuryMillenniumNet sqlConn, Controller controller, int objectID, MercuryDeviceType deviceType)
        {
            List<DeviceMap> list = new();
            var controllerID = controller != null ? controller.ID : 0;
            foreach (var item in sqlConn.MercuryDeviceMap_GetItem(controllerID, deviceType, objectID, null))
            {
                list.Add(new DeviceMap(sqlConn, controller, objectID, deviceType, item.DeviceNumber, new DeviceAddress(item)));
            }
            return list.ToArray();
        }

        public static IEnumerable<DeviceMap> GetItems(Controller controller, MercuryDeviceType deviceType)
        {
            // The Select projection is deferred, so the DeviceMaps are built while the caller
            // enumerates; Cache.Load walks it once inside its lock.
            return controller.SqlConn.MercuryDeviceMap_GetItem(controller.ID, deviceType, null, null).Select(val => new DeviceMap(controller.SqlConn, controller, val.ObjectID, deviceType, val.DeviceNumber, new DeviceAddress(val)));
        }

        public static DeviceMap GetItem(Controller controller, MercuryDeviceType deviceType, int deviceNumber, bool reload = false)
        {
            return GetItem(controller.SqlConn, controller, deviceType, deviceNumber, reload);
        }

        public static DeviceMap GetItem(MercuryMillenniumNet sqlConn, Controller controller, MercuryDeviceType deviceType, int deviceNumber, bool reload)
        {
            DeviceMap map = new(sqlConn);
            var controllerID = controller != null ? controller.ID : 0;

            // The cache is keyed by device number, so a reader lookup without reload can return
            // the cached entry without a query; a miss falls through to the database, and this
            // path needs a non-null controller.
            if (!reload && deviceType == MercuryDeviceType.Reader)
            {
                DeviceMap readerMap = controller._Cache.GetByAddress(MercuryDeviceType.Reader, deviceNumber);
                if (readerMap.IsExist) return readerMap;
            }

            if (reload)
            {
                _AddNew(sqlConn, controllerID, deviceType);
            }

            // Lookup by number passes a null object ID; the object ID of the map then comes from
            // the row found.
            MercuryDeviceMap deviceMap = sqlConn.MercuryDeviceMap_GetItem(controllerID, deviceType, null, deviceNumber).FirstOrDefault();

            if (deviceMap != null)
            {
                map = new DeviceMap(sqlConn, controller, deviceMap.ObjectID, deviceType, deviceNumber, new DeviceAddress(deviceMap));
            }
            return map;
        }

        public static void Reset(Controller controller)
        {
            // Resets all map rows of this controller in one database call.
            controller.SqlConn.MercuryDeviceMap_Reset(controller.ID);
        }
        #endregion

        #region Public Methods

        public void Remove()
        {
            MercuryDeviceMap deviceMap = new();
            deviceMap.ControllerID = ControllerID;
            deviceMap.DeviceType = DeviceType;
            deviceMap.ObjectID = ObjectID;
            deviceMap.DeviceNumber = DeviceNumber;
            // The row is identified by the four key fields only; the address fields are left at
            // their defaults.
            _sqlConn.MercuryDeviceMap_Delete(deviceMap);
            // Deletions are logged as warnings with the four key values in the same order.
            _logger.LogWarning(" DeviceMap Remove(): {0}-{1}-{2}-{3}", ControllerID, (int)DeviceType, ObjectID, DeviceNumber);
        }

        public void DownloadComplete()
        {
            var deviceMap = new MercuryDeviceMap();
            deviceMap.ControllerID = ControllerID;
            deviceMap.DeviceType = DeviceType;
            deviceMap.ObjectID = ObjectID;
            deviceMap.DeviceNumber = DeviceNumber;
            // Sends the same four-field key as Remove to mark this map's download as checked.
            _sqlConn.MercuryDeviceMap_CheckComplete(deviceMap);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the map to the empty state that the connection-only constructor builds; IsExist
        /// becomes false.
        /// </summary>
        public void Clear()
        {
            ControllerID = 0;
            ObjectID = 0;
            DeviceType = MercuryDeviceType.Undefined;
            SioModel = MRModel.None;
            Sio = -1;
            DeviceNumber = -1;
            Channel = -1;
            Address = null;
        }

        public override string ToString()
        {
            string printString = string.Empty;
            if (DeviceType == MercuryDeviceType.OPTM ||
                DeviceType == MercuryDeviceType.Reader ||
                DeviceType == MercuryDeviceType.Input ||
                DeviceType == MercuryDeviceType.AUXILIARYCONTROLLERINPUT||
                DeviceType == MercuryDeviceType.Output ||
                DeviceType == MercuryDeviceType.RADIOCHANNEL)
            {
                var type = new SioType(SioModel);
                // For a Reader on channel 1, Sio 3, number 12, the result is the model's print
                // name followed by ":1:3:12".
                printString = $"{type.PrintName}:{Channel}:{Sio}:{DeviceNumber}";
            }
            else if (DeviceType == MercuryDeviceType.AUXILIARYCONTROLLER)
            {
                var type = new SioType(SioModel);
                // Boards print their Sio in the last field; types not listed in either branch give
                // an empty string.
                printString = $"{type.PrintName}:{Channel}:{Sio}:{Sio}";
            }
            return printString;
        }

        /// <summary>
        /// For each row returned by GetAdded, writes a map row through _Add, with the device number
        /// chosen by type: the address number for OPTM, 0 for controllers and interfaces, and
        /// otherwise the lowest free number.
        /// </summary>
        private static void _AddNew(MercuryMillenniumNet sqlConn, int controllerID, MercuryDeviceType deviceType)
        {
            var list = sqlConn.MercuryDeviceMap_GetAdded(controllerID, deviceType);
            int[] arrid = null;
            // OPTM, Controller and INTERFACE never read the busy array, so it stays null for them.
            if (deviceType != MercuryDeviceType.OPTM
                && deviceType != MercuryDeviceType.Controller
                && deviceType != MercuryDeviceType.INTERFACE)
            {
                arrid = _GetBusyDeviceNumbers(sqlConn, controllerID, deviceType);
                // Marking number 0 busy makes IGNORERESTRICTIONREADER objects start from number 1.
                if (deviceType == MercuryDeviceType.IGNORERESTRICTIONREADER)
                {
                    // Аварийно-паническая кнопка
                    arrid[0] = 1;
                }
            }

            foreach (var item in list)
            {
                DeviceAddress address = new(item);
                var objectID = item.ObjectID;

                if (deviceType == MercuryDeviceType.OPTM)
                {
                    // OPTM rows take their device number straight from the address number, so no
                    // free number is searched.
                    _Add(sqlConn, controllerID, objectID, deviceType, address.Number, address);
                }
                else if (deviceType == MercuryDeviceType.Reader ||
                    deviceType == MercuryDeviceType.Input ||
                    deviceType == MercuryDeviceType.AUXILIARYCONTROLLERINPUT ||
                    deviceType == MercuryDeviceType.Output ||
                    deviceType == MercuryDeviceType.RADIOCHANNEL ||
                    deviceType == MercuryDeviceType.TERMINAL)
                {
                    // Re-read for every object. TERMINAL uses the Reader numbers, so terminals and
                    // readers share one range: with readers on 0 to 2, a terminal gets 3.
                    arrid = _GetBusyDeviceNumbers(sqlConn, controllerID, 
                        deviceType == MercuryDeviceType.TERMINAL ? MercuryDeviceType.Reader : deviceType);

                    // FindIndex returns the lowest index still 0; for flags 1,1,0,… that is number
                    // 2.
                    var deviceNumber = Array.FindIndex(arrid, item => item == 0);
                    if (deviceNumber == -1)
                    {
                        // Thrown once all 512 numbers are taken; objects earlier in the loop are
                        // already stored.
                        throw new IndexOutOfRangeException(string.Format("DeviceMap._AddNew(): Number:{0}, Controller:{1}, ObjectID:{2}, DeviceType:{3}",
                            deviceNumber, controllerID, objectID, deviceType.ToString()));
                    }

                    _Add(sqlConn, controllerID, objectID, deviceType, deviceNumber, address);
                    arrid[deviceNumber] = 1; // метка о занятости
                }
                else if (deviceType == MercuryDeviceType.Controller)
                {
                    // Controller and interface rows are stored with controller ID 0, number 0 and
                    // an empty address.
                    _Add(sqlConn, 0, objectID, MercuryDeviceType.Controller, 0, new DeviceAddress());
                }
                else if (deviceType == MercuryDeviceType.INTERFACE)
                {
                    _Add(sqlConn, 0, objectID, MercuryDeviceType.INTERFACE, 0, new DeviceAddress());
                }
                else
                {
                    // Other types, Door included, use the array read once before the loop, and the
                    // local busy mark keeps two objects from getting the same number.
                    var deviceNumber = Array.FindIndex(arrid, item => item == 0);
                    if (deviceNumber == -1)
                    {
                        throw new IndexOutOfRangeException(string.Format("DeviceMap._AddNew(): All addresses busy Number:{0}, Controller:{1}, ObjectID:{2}, DeviceType:{3}",
                            deviceNumber, controllerID, objectID, deviceType.ToString()));
                    }

                    // The row keeps the object's address: a door row without one is a reserved
                    // pair ACR (Door.getPairAcrNumber), which Device.Hardware.Download skips.
                    _Add(sqlConn, controllerID, objectID, deviceType, deviceNumber, address);
                    arrid[deviceNumber] = 1; // метка о занятости
                }
            }
        }

        /// <summary>
        /// Returns 512 flags, 1 where a stored row already uses that number; any number outside 0
        /// to 511 throws, and a number listed twice just sets the same flag.
        /// </summary>
        public static int[] _GetBusyDeviceNumbers(MercuryMillenniumNet sqlConn, int controllerID, MercuryDeviceType deviceType)
        {
            var arrid = new int[512];
            var numbers = sqlConn.MercuryDeviceMap_GetBusyDeviceNumbers(controllerID, deviceType);

            var number = -1;
            foreach (var item in numbers)
            {
                number = item;
                if (number >= 512 || number < 0)
                {
                    throw new IndexOutOfRangeException(string.Format("DeviceMap._GetBusyDeviceNumbers(): Controller:{0}, DeviceType:{1}, Number:{2}",
                        controllerID, deviceType.ToString(), number));
                }
                arrid[number] = 1;
            }

            return arrid;
        }

        public static void _Add(MercuryMillenniumNet sqlConn, int controllerID, int objectID, MercuryDeviceType deviceType, int deviceNumber, DeviceAddress address)
        {
            MercuryDeviceMap device = new();
            device.ControllerID = controllerID;
            device.ObjectID = objectID;
            device.DeviceType = deviceType;
            device.DeviceNumber = deviceNumber;
            device.MRModelID = address.Type;
            device.Channel = address.Channel;
            device.Sio = address.Sio;
            // The address number is stored apart from the device number; for most types the
            // constructor later requires the two to match.
            device.Number = address.Number;
            sqlConn.MercuryDeviceMap_Add(device);
        }

        /// <summary>
        /// Adds a board row for each added AUXILIARYCONTROLLER address unless one is stored
        /// already, using Sio + 32 * Channel as both object ID and device number, so Sio 3 on
        /// channel 1 gives 35.
        /// </summary>
        private static void _AddNewSio(Controller controller)
        {
            List<DeviceAddress> list = new();
            var inList = controller.SqlConn.MercuryDeviceMap_GetAdded(controller.ID, MercuryDeviceType.AUXILIARYCONTROLLER);
            foreach (var item in inList)
            {
                DeviceAddress sio = new(item);

                // An address repeated with the same model, channel and Sio is skipped without a
                // log entry.
                if (list.Find(item => sio.Type == item.Type && sio.Channel == item.Channel && sio.Sio == item.Sio) != null)
                {
                    continue;
                }

                // The same channel and Sio with another model is logged as a duplicate, and the
                // first address seen is kept.
                var card = list.FirstOrDefault(v => v.Channel == sio.Channel && v.Sio == sio.Sio);
                if (card != null)
                {
                    ILogger<DeviceMap> logger = CommunicatorSettings.Default.GetLogger<DeviceMap>();
                    logger.LogError("DeviceMap._AddNewSio(): Duplicate Sio\r\nCan`t add Sio {0}:{1}", sio.Type, sio.Sio);
                    logger.LogError("With device number '{1}' already exsist Sio {2}:{3}", sio.Sio, card.Type, card.Sio);
                    continue;
                }

                // помимо правильных прошивок контроллера, есть и неправильно работающие, которые не поддерживают AUXILIARYCONTROLLER
                // проверяем графу на существование плат
                var sioMap = GetItem(controller, MercuryDeviceType.AUXILIARYCONTROLLER, sio.Sio + 32 * sio.Channel, false);
                if (sioMap.DeviceType == MercuryDeviceType.Undefined)
                {
                    _Add(controller.SqlConn, controller.ID, sio.Sio + 32 * sio.Channel, MercuryDeviceType.AUXILIARYCONTROLLER, sio.Sio + 32 * sio.Channel, sio);
                }

                // The list only holds addresses from this call, so duplicates are found within one
                // call.
                list.Add(sio);
            }
        }

        #endregion

        #region Sio

        /// <summary>
        /// Returns the stored boards of the controller whose model, channel and Sio match a row
        /// marked for deletion.
        /// </summary>
        public static IList<DeviceMap> GetToDeleteSio(Controller controller)
        {
            List<DeviceMap> list = new();
            List<DeviceAddress> idlist = new();
            foreach (var item in controller.SqlConn.MercuryDeviceMap_GetToDelete(controller.ID, MercuryDeviceType.AUXILIARYCONTROLLER))
            {
                idlist.Add(new DeviceAddress(item));
            }

            foreach (var item in controller.SqlConn.MercuryDeviceMap_GetItem(controller.ID, MercuryDeviceType.AUXILIARYCONTROLLER, null, null))
            {
                DeviceAddress address = new(item);
                // The device number is derived from the address; the same formula is used when
                // boards are added.
                list.Add(new DeviceMap(controller.SqlConn, controller, address.Sio + 32 * address.Channel,
                    MercuryDeviceType.AUXILIARYCONTROLLER, address.Sio + 32 * address.Channel, address));
            }

            List<DeviceMap> found = new();
            foreach (var id in idlist)
            {
                DeviceMap mapFind = list.Find(item => id.Type == item.SioModel && id.Channel == item.Channel && id.Sio == item.Sio);
                // Contains compares references, so a board matched by several delete rows appears
                // once.
                if (mapFind != null && !found.Contains(mapFind))
                {
                    found.Add(mapFind);
                }
            }

            return found;
        }

        /// <summary>
        /// Numbers new boards first, then returns every stored board except those that
        /// GetToDeleteSio matches on model, channel and Sio.
        /// </summary>
        public static IList<DeviceMap> GetToDownloadSio(Controller controller)
        {
            List<DeviceMap> list = new();
            _AddNewSio(controller);

            foreach (var item in controller.SqlConn.MercuryDeviceMap_GetItem(controller.ID, MercuryDeviceType.AUXILIARYCONTROLLER, null, null))
            {
                // Here the row's own DeviceNumber is used as the object ID as well.
                list.Add(new DeviceMap(controller.SqlConn, controller, item.DeviceNumber,
                    MercuryDeviceType.AUXILIARYCONTROLLER, item.DeviceNumber, new DeviceAddress(item)));
            }

            IList<DeviceMap> maps = GetToDeleteSio(controller);
            foreach (var map in maps)
            {
                DeviceMap mapFind = list.Find(item => map.SioModel == item.SioModel && map.Channel == item.Channel && map.Sio == item.Sio);
                if (mapFind != null)
                {
                    // Only the first board with a matching model, channel and Sio is removed per
                    // delete match.
                    list.Remove(mapFind);
                }
            }

            return list;
        }

        #endregion
    }
}
