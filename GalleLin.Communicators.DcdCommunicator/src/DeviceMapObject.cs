using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    ///     This class represents cache which contains information about controller devices.
    /// </summary>
    internal class DeviceMapObject
    {
        #region Members

        protected DCDMillenniumNet sqlAccess;
        protected ILogger<DeviceMapObject> logger;
        /// <summary>
        /// Both indexes are Lookup objects keyed by (id, type), so a key with no items returns an
        /// empty sequence rather than throwing. They stay null until the first Refresh builds them.
        /// </summary>
        protected Lookup<Tuple<int, ObjectType>, DeviceMapItem> indexByObjectID;
        protected Lookup<Tuple<int, ObjectType>, DeviceMapItem> indexByControllerID;

        protected List<DeviceMapItem> itemList = new List<DeviceMapItem>();
        protected AsyncReaderWriterLock initLock = new AsyncReaderWriterLock();
        /// <summary>
        /// This field is static, so every instance shares one refresh stamp. A Refresh on one
        /// instance with the same time makes the same call on another instance return early.
        /// </summary>
        protected static DateTime refreshTime = DateTime.MinValue;

        #endregion Members

        #region Initialization

        public DeviceMapObject()
        {
            sqlAccess = DcdCommunicator.Instance.SqlAccess;
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<DeviceMapObject>>();
        }

        public async Task Refresh(DateTime time)
        {
            // Refresh reloads only when the stamp differs from the last one. Calling it twice with
            // the same time leaves the cache as it is and runs no database query.
            if (refreshTime == time)
            {
                return;
            }

            // The stamp is set only after a successful load, so a later call with the same time
            // reloads if this load throws.
            try
            {
                await initLock.EnterWriteLockAsync();
                // The clear, the reload and the index rebuild all happen under the write lock.
                // Because of this, readers never see the list and the indexes out of step.
                itemList.Clear();

                foreach (GalleLin.DataProvider.Models.MillenniumNet.DCDDeviceMap data in await sqlAccess.DCDDeviceMap_GetListAsync())
                {
                    itemList.Add(new DeviceMapItem(data));
                }

                // Build indexes
                BuildIndex();
                refreshTime = time;
            }
            finally
            {
                initLock.ExitWriteLock();
            }
        }

        #endregion Initialization

        #region Public methods

        /// <summary>
        ///     Translate iAccess deviceId to Millennium address.
        /// </summary>
        /// <param name="ObjectID">Device ID</param>
        /// <param name="ObjectTypeID">Device type</param>
        /// <returns>Device address in Millennium</returns>
        public int iAccess2Millennium(int ObjectID, ObjectType ObjectTypeID)
        {
            // Only items whose state ranks below NotExist count as present here. An item in the
            // NotExist state or any later state is ignored.
            DeviceMapItem item = SafeFind(Tuple.Create(ObjectID, ObjectTypeID),
                    indexByObjectID, obj => (int)(obj.State) < (int)DeviceMapItem.DeviceState.NotExist);
            // -1 is returned when the item is missing, when its controller is not found, or when
            // the translation itself returns -1.
            int retValue = -1;

            if (item != null)
            {
                ControllerObject controller;

                switch (item.ObjectTypeID)
                {
                    case ObjectType.DCDFloor:
                        controller = ControllerObject.ControllerFactory.FindController(item.ControllerID);

                        if (controller != null)
                        {
                            retValue = controller.EcuMap.GetFloorAddress(item.OwnerAddress, item.DeviceAddress);
                        }
                        break;

                    case ObjectType.DCDEcu:
                        controller = ControllerObject.ControllerFactory.FindController(item.ControllerID);

                        if (controller != null)
                        {
                            retValue = controller.EcuMap.EcuAddress2Number(item.DeviceAddress);
                        }
                        break;

                    case ObjectType.DCDRcd:
                        retValue = RCDObject.Address2Board(item.DeviceAddress);
                        break;

                    case ObjectType.DCDEcd:
                        // An ECD address is shifted by a fixed 190 offset. For example, device
                        // address 5 becomes 195.
                        retValue = item.DeviceAddress + 190;
                        break;

                    default:
                        // Any other type uses the stored device address unchanged.
                        retValue = item.DeviceAddress;
                        break;
                }
            }

            return retValue;
        }

        /// <summary>
        ///     Translate Millenium address to iAccess ID.
        /// </summary>
        /// <param name="TypeID">Device type</param>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="OwnerAddress">Device owner address</param>
        /// <param name="DeviceAddress">Device address</param>
        /// <returns>Device ID in iAccess</returns>
        public int Millennium2iAccess(ObjectType TypeID, int ControllerID, int OwnerAddress, int DeviceAddress, ObjectType OwnerType, bool ShowError = true)
        {
            // When the owner is an SCU, the address filter is skipped. In that case the first item
            // for this controller and type with a matching owner type is taken.
            bool isSCU = OwnerType == ObjectType.DCDScu;
            DeviceMapItem item = SafeFind(Tuple.Create(ControllerID, TypeID),
                        indexByControllerID, delegate (DeviceMapItem item)
                        {
                            if (isSCU || (item.DeviceAddress == DeviceAddress && item.OwnerAddress == OwnerAddress))
                            {
                                if (item.OwnerType == OwnerType)
                                {
                                    // This check uses <=, so NotExist items still map back to an
                                    // ObjectID. iAccess2Millennium excludes them.
                                    return (int)item.State <= (int)DeviceMapItem.DeviceState.NotExist;
                                }
                            }

                            // Not found
                            return false;
                        });

            if (item == null)
            {
                if (ShowError)
                {
                    logger.LogError("Error map DCD object(typeId={0}, ControllerID={1},DeviceAddr={2},OwnerId={3},OwnerName={4}) to iAccessObject",
                            TypeID, ControllerID, DeviceAddress, OwnerAddress, OwnerType);
                }
                // -1 signals that there is no mapping. The error is logged only when ShowError is
                // true.
                return -1;
            }

            return item.ObjectID;
        }

        /// <summary>
        ///     Check states of all devices from cache.</br>
        ///     If at least one of them needs to be updated.
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="TypeID">Device type</param>
        /// <returns>True if one of devices need to be updated.</returns>
        public bool IsAnyDeviceUpdated(int ControllerID, ObjectType TypeID)
        {
            return SafeFind(Tuple.Create(ControllerID, TypeID), indexByControllerID, delegate (DeviceMapItem item)
            {
                // This matches on the Updated flag alone, in any state, including NotExist and
                // later states.
                return item.Updated == true;
            }) != null;
        }

        /// <summary>
        ///     Check if device needs to be updated?
        /// </summary>
        /// <param name="ObjectID">Device ID</param>
        /// <param name="TypeID">Device type</param>
        /// <returns>True if device needs to be updated.</returns>
        public bool IsDeviceUpdated(int ObjectID, ObjectType TypeID)
        {
            return SafeFind(Tuple.Create(ObjectID, TypeID), indexByObjectID, delegate(DeviceMapItem item)
            {
                // Unlike IsAnyDeviceUpdated, this also requires the device to be present, meaning
                // its state ranks below NotExist.
                return item.Updated == true && (int)item.State < (int)DeviceMapItem.DeviceState.NotExist;
            }) != null;
        }

        public bool IsOwnerUpdated(int ControllerID, int OwnerAddress, ObjectType TypeID)
        {
            return SafeFind(Tuple.Create(ControllerID, TypeID), indexByControllerID, delegate (DeviceMapItem item)
            {
                return item.OwnerAddress == OwnerAddress && item.Updated == true;
            }) != null;
        }

        /// <summary>
        ///     Check if device exist on Controller
        /// </summary>
        /// <param name="TypeID">Device type</param>
        /// <param name="ControllerID">Controller Address</param>
        /// <param name="OwnerAddress">Device owner address</param>
        /// <param name="DeviceAddress">Device address</param>
        /// <returns></returns>
        public bool IsDeviceExist(ObjectType TypeID, int ControllerID, int DeviceAddress, int OwnerAddress)
        {
            return SafeFind(Tuple.Create(ControllerID, TypeID), indexByControllerID, delegate (DeviceMapItem item)
            {
                // The enum is compared directly here. This gives the same ordering as the int
                // casts used elsewhere.
                return (item.DeviceAddress == DeviceAddress && item.OwnerAddress == OwnerAddress && item.State < DeviceMapItem.DeviceState.NotExist);
            }) != null;
        }

        public bool IsDeviceExist(ObjectType TypeID, int ControllerID, int DeviceAddress)
        {
            return SafeFind(Tuple.Create(ControllerID, TypeID), indexByControllerID, delegate (DeviceMapItem item)
            {
                return (item.DeviceAddress == DeviceAddress && item.State < DeviceMapItem.DeviceState.NotExist);
            }) != null;
        }

        /// <summary>
        ///     Check if floor on ECU exists.
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="EcuAddress">Address of ECU</param>
        /// <param name="DeviceAddress">Floor address</param>
        /// <returns>True if floor exist.</returns>
        public bool IsFloorExist(int ControllerID, int EcuAddress, int DeviceAddress)
        {
            // For a floor, the owner address is the ECU address, which is why EcuAddress is passed
            // in the OwnerAddress slot.
            return IsDeviceExist(ObjectType.DCDFloor, ControllerID, DeviceAddress, EcuAddress);
        }

        /// <summary>
        ///     Get controllerId by device identifier.
        /// </summary>
        /// <param name="ObjectID">Device Id</param>
        /// <param name="type">Object type</param>
        /// <returns>Controller Id</returns>
        public int GetControllerIdByObjectId(int ObjectID, ObjectType type)
        {
            DeviceMapItem item;

            switch (type)
            {
                case ObjectType.DCDScu:
                {
                    // For an SCU, the ObjectID itself is the controller ID, so the cache is not
                    // consulted.
                    return ObjectID;
                }

                case ObjectType.DCDDoor:
                case ObjectType.DCDDCM:
                case ObjectType.DCDDCR:
                case ObjectType.DCDEcd:
                case ObjectType.DCDEcu:
                case ObjectType.DCDEcd_Card_Floors:
                case ObjectType.DCDFloor:
                case ObjectType.DCDRir:
                case ObjectType.DCDRcd:
                {
                    item = SafeFind(Tuple.Create(ObjectID, type), indexByObjectID,
                        delegate(DeviceMapItem item)
                        {
                            return item.ObjectTypeID == type;
                        });
                    break;
                }

                default:
                {
                    // 0 means there is no controller, both for types not listed above and for
                    // items not found in the cache.
                    return 0;
                }
            }

            if (item == null)
            {
                return 0;
            }

            return item.ControllerID;
        }

        /// <summary>
        /// Return address of SCU, ECU, Reader to witch device is connected.
        /// </summary>
        /// <param name="ObjectID">Device ID</param>
        /// <param name="type">Object type</param>
        /// <returns>Device address</returns>
        public DeviceMapItem GetOwnerItemByObjectId(int ObjectID, ObjectType type)
        {
            DeviceMapItem item = SafeFind(Tuple.Create(ObjectID, type), indexByObjectID,
                        delegate (DeviceMapItem item)
                        {
                            // Any item stored under this (ObjectID, type) key is accepted,
                            // whatever its state.
                            return true;
                        });

            if (item != null)
            {
                // Find object in Device Map table which represent Owner (SCU, ECU, Reader object)
                item = SafeFind(Tuple.Create(item.ControllerID, item.OwnerType), indexByControllerID,
                        delegate (DeviceMapItem ownerItem)
                        {
                            // The owner must have the owner's type, must not be the same type as
                            // the device, and must sit at the device's owner address. NotExist
                            // owners are still accepted.
                            return ownerItem.ObjectTypeID == item.OwnerType
                                && ownerItem.ObjectTypeID != item.ObjectTypeID
                                && ownerItem.DeviceAddress == item.OwnerAddress
                                && ownerItem.State <= DeviceMapItem.DeviceState.NotExist;
                        });
            }

            // This returns null if either the device or its owner is missing. It returns the owner
            // item, not the device item.
            return item;
        }

        /// <summary>
        ///     Update Device states for given controller.
        /// </summary>
        /// <param name="ControllerID">Controller ID</param> 
        /// <param name="type">Device type</param>
        public async Task Update(int ControllerID, ObjectType type)
        {
            bool updated = false;
            int updateCount = SafeRemoveAll(delegate (DeviceMapItem item)
            {
                if (item.ControllerID == ControllerID && item.ObjectTypeID == type)
                {
                    if (item.Updated == true)
                    {
                        updated = true;
                    }

                    // item.Update() runs on every matching item before the removal check. Items
                    // whose new state is Deleted are dropped from the list.
                    item.Update();
                    // Remove it from list?
                    return item.State == DeviceMapItem.DeviceState.Deleted;
                }

                return false;
            });

            if (updateCount > 0)
            {
                // The list has shrunk, so both indexes are rebuilt to drop the removed items. This
                // rebuild runs under the write lock.
                try
                {
                    initLock.EnterWriteLock();
                    BuildIndex();
                }
                finally
                {
                    initLock.ExitWriteLock();
                }
            }

            if (updated || updateCount > 0)
            {
                // The database is written only when something changed, either an item was flagged
                // Updated or an item was removed.
                await sqlAccess.DCDDeviceMap_UpdateAsync(controllerId: ControllerID, typeId: type);
            }
        }

        /// <summary>
        ///     Update Device states for given device.
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="ObjectID">Device identifier</param>
        /// <param name="type">Device type</param>
        public async Task Update(int ControllerID, int ObjectID, ObjectType type)
        {
            bool updated = false;
            int updateCount = SafeRemoveAll(delegate (DeviceMapItem item)
            {
                if (item.ObjectID == ObjectID && item.ControllerID == ControllerID && item.ObjectTypeID == type)
                {
                    if (item.Updated == true)
                    {
                        updated = true;
                    }

                    item.Update();
                    // Remove it from list?
                    return item.State == DeviceMapItem.DeviceState.Deleted;
                }

                return false;
            });

            if (updateCount > 0)
            {
                try
                {
                    initLock.EnterWriteLock();
                    BuildIndex();
                }
                finally
                {
                    initLock.ExitWriteLock();
                }
            }

            if (updated || updateCount > 0)
            {
                await sqlAccess.DCDDeviceMap_UpdateAsync(controllerId: ControllerID, objectId: ObjectID, typeId: type);
            }
        }

        /// <summary>
        ///     Get list of devices which HW state is deleted or offline.
        /// </summary>
        /// <param name="ControllerID">Controller Id</param>
        /// <param name="type">Device type</param>
        /// <returns>List of deleted or offline devices.</returns>
        public List<DeviceMapItem> GetRemovedDeviceList(int ControllerID, ObjectType type)
        {
            return SafeFindAll(Tuple.Create(ControllerID, type), indexByControllerID,
                delegate (DeviceMapItem item)
                {
                    // Deleted items are always reported. Offline items are reported only while
                    // still flagged Updated.
                    return item.State == DeviceMapItem.DeviceState.Deleted
                        || (item.State == DeviceMapItem.DeviceState.Offline && item.Updated == true);
                }).ToList();
        }

        /// <summary>
        ///     Get list of existed iAccess devices item.
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="type">Device type</param>
        /// <returns></returns>
        public List<DeviceMapItem> GetExistedDeviceList(int ControllerID, ObjectType type)
        {
            return SafeFindAll(Tuple.Create(ControllerID, type), indexByControllerID,
                delegate (DeviceMapItem item)
                {
                    // This uses <=, so NotExist items are included as existing entries.
                    return item.State <= DeviceMapItem.DeviceState.NotExist;
                }).ToList();
        }

        /// <summary>
        ///     Get board display name
        /// </summary>
        /// <param name="TypeID">Board object type</param>
        /// <returns>Board display name</returns>
        public string GetBoardName(ObjectType TypeID)
        {
            switch (TypeID)
            {
                case ObjectType.DCDScu:
                    return "SCU";
                case ObjectType.DCDDCM:
                    return "DCD";
                case ObjectType.DCDEcu:
                    return "ECU";
                case ObjectType.DCDRcd:
                    return "RCD";
                case ObjectType.DCDEcd:
                    return "ECD";
                default:
                    // Any type not listed here throws. Callers must pass only board types.
                    throw new Exception("Unknown board " + TypeID.ToString());
            }
        }

        /// <summary>
        ///     Get object DB display name.
        /// </summary>
        /// <param name="objectID">Object ID</param>
        /// <param name="typeID">Object type</param>
        /// <returns></returns>
        public string GetObjectName(int objectID, ObjectType typeID)
        {
            // The first item for the key is accepted whatever its state. A null Name falls back to
            // the generated label.
            DeviceMapItem item = SafeFind(Tuple.Create(objectID, typeID), indexByObjectID, (obj) => { return true; });
            if (item == null || item.Name == null)
            {
                return string.Format("Unknown {0} ID={1}", typeID, objectID);
            }

            return item.Name;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        ///     Thread safe search operation.
        /// </summary>
        /// <param name="ID">Object ID</param>
        /// <param name="match">Condition which item must meet</param>
        /// <returns>Device object</returns>
        protected DeviceMapItem SafeFind(Tuple<int, ObjectType> ID, Lookup<Tuple<int, ObjectType>, DeviceMapItem> index, Func<DeviceMapItem, bool> match)
        {
            try
            {
                // A synchronous read lock is taken while Refresh takes the async write lock. Both
                // rely on the same initLock.
                initLock.EnterReadLock();

                // Indexing a Lookup with a missing key gives an empty sequence, so a missing key
                // yields null instead of throwing.
                return index[ID].FirstOrDefault(match);
            }
            finally
            {
                initLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Thread safe search for all devices.
        /// </summary>
        /// <param name="ID">Object ID</param>
        /// <param name="index"></param>
        /// <param name="match">Condition which item must meet</param>
        /// <returns></returns>
        protected IEnumerable<DeviceMapItem> SafeFindAll(Tuple<int, ObjectType> ID, Lookup<Tuple<int, ObjectType>, DeviceMapItem> index, Func<DeviceMapItem, bool> match)
        {
            try
            {
                initLock.EnterReadLock();
                IEnumerable<DeviceMapItem> items = itemList;

                // A zero id means all items; this fallback ignores the type in the key. Any other
                // id restricts the search to the indexed group.
                if (ID.Item1 != 0)
                {
                    items = index[ID];
                }

                // The filter is materialized here, so it runs while the read lock is held.
                return items.Where(match).ToList();
            }
            catch
            {
                return new List<DeviceMapItem>();
            }
            finally
            {
                initLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Thread safe item remove from list operation.
        /// </summary>
        /// <param name="match">Condition which item must meet</param>
        /// <returns>Number of removed items.</returns>
        protected int SafeRemoveAll(Predicate<DeviceMapItem> match)
        {
            try
            {
                initLock.EnterWriteLock();

                // RemoveAll runs the predicate under the write lock. The Update predicates rely on
                // this to mutate items while they are checked.
                return itemList.RemoveAll(match);
            }
            finally
            {
                initLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Create lookup indexes for fast look up for devices.
        /// </summary>
        protected void BuildIndex()
        {
            // Controller ID index
            indexByControllerID = (Lookup<Tuple<int, ObjectType>, DeviceMapItem>)itemList.ToLookup(item => Tuple.Create(item.ControllerID, item.ObjectTypeID));

            // Object ID index
            indexByObjectID = (Lookup<Tuple<int, ObjectType>, DeviceMapItem>)itemList.ToLookup(item => Tuple.Create(item.ObjectID, item.ObjectTypeID));
        }

        #endregion Private methods
    }
}
