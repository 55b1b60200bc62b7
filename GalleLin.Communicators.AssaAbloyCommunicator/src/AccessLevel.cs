/*
 * Keeps the access levels held on one door controller in line with the access levels stored for
 * it. ProcessDownload reads the controller's authorizations, builds the list the device map says
 * is already downloaded (GetDownloadedList) and the list the SQL rows say should exist
 * (GetToDownloadList), and then removes, adds and modifies authorizations from the difference.
 * DeviceMap is updated after each item that succeeds. Items are matched by Address, the
 * controller's authorization id, and an empty-GUID Address marks an item that has no authorization
 * yet. Every error is gathered into one string that decides whether the final event reports
 * success or failure.
 */
namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class AccessLevel
    {
        #region Sub classes

        /// <summary>
        /// Compares the Address and full content of two items and ignores AccessLevel. The hash
        /// uses only TimePeriod, which keeps it consistent with Equals because equal items always
        /// share a time period.
        /// </summary>
        private class ModifyAccessLevel : IEqualityComparer<Item>
        {
            public bool Equals(Item x, Item y)
            {
                // SetEquals ignores order and duplicates, so an authorization that lists the same
                // doors, users or types in a different order counts as unchanged and is not
                // modified.
                return x.Address == y.Address && x.TimePeriod == y.TimePeriod && x.Type.SetEquals(y.Type) && x.Users.SetEquals(y.Users) &&
                       x.Doors.SetEquals(y.Doors);
            }

            public int GetHashCode(Item obj)
            {
                return obj.TimePeriod.GetHashCode();
            }
        }

        /// <summary>
        /// One SQL row. Door rows leave Card at 0 and card rows leave Door at 0, so each instance
        /// fills only one of the two fields.
        /// </summary>
        private class ToDownloadItem
        {
            public int AccessLevel;
            public GalleLin.Common.AssaAbloy.AccessLevelType Type;
            public int TimePeriod;
            public int Card;
            public int Door;
        }

        /// <summary>
        /// Address is the authorization id on the controller, or the empty-GUID string when none
        /// exists yet. TimePeriod holds the time period's address (the controller's scheduleId),
        /// not its SQL id.
        /// </summary>
        public class Item
        {
            public string Address;
            public HashSet<string> Doors = new HashSet<string>();
            public int AccessLevel;
            public string TimePeriod;
            public HashSet<string> Users = new HashSet<string>();
            public HashSet<AssaAbloyWrapper.AccessControl.AuthorizationType> Type = new HashSet<AssaAbloyWrapper.AccessControl.AuthorizationType>();

            /// <summary>
            /// Used for the added, modified and redownloaded lists that go into the info log.
            /// </summary>
            public override string ToString()
            {
                return
                    $"acl={this.AccessLevel}:{this.Address},tp={this.TimePeriod},{Environment.NewLine}\ttype={string.Join(",", this.Type)},{Environment.NewLine}\tdoors={string.Join(",", this.Doors)},{Environment.NewLine}\tusers={string.Join(",", this.Users)}";
            }
        }

        #endregion

        /// <summary>
        /// With full set to false, the method sends nothing and returns when there is nothing to
        /// add, remove or modify. With full set to true, it always runs and also pushes unchanged
        /// items to the controller again.
        /// </summary>
        public static void ProcessDownload(GalleLin.Common.CommandMessage cmd, Dsr dsr, bool full)
        {
            string strError = "";
            EventMessage eventMessage = dsr.Event;

            try
            {
                // Reads every authorization on the controller. These feed both the downloaded list
                // and the search for hardware ids that the map does not know.
                string[] ids = dsr.clientAccessControl.getAuthorizationIds();
                var mapHardwareAccessLevel = dsr.clientAccessControl.findAuthorizations(ids);

                var downloaded = GetDownloadedList(dsr, mapHardwareAccessLevel);
                var toDownload = GetToDownloadList(dsr, downloaded, ref strError);
                // The removal set has two parts: controller authorizations whose id matches no
                // Address in the downloaded list, and downloaded items whose Address is not wanted
                // by any to-download item.
                var toRemove = mapHardwareAccessLevel.Except(downloaded, a => a.id, b => b.Address).Select(v => v.id).Concat(
                    downloaded.Except(toDownload, a => a.Address, b => b.Address).Select(v => v.Address));

                // These items matched no stored access level, so they must be created. Add later
                // writes the controller's new id into their Address.
                var toAdd = toDownload.Where(v => v.Address == Guid.Empty.ToString());
                toDownload = toDownload.Where(v => v.Address != Guid.Empty.ToString());

                // toModifyUD holds the wanted items that already exist on the controller. toModify
                // keeps only those whose content differs under ModifyAccessLevel, and toRedownload
                // is the unchanged rest.
                var toModifyUD = toDownload.Intersect(downloaded, a => a.Address, b => b.Address);
                var toModify = toModifyUD.Except(downloaded, new ModifyAccessLevel());

                var toRedownload = toModifyUD.Except(toModify, a => a.Address, b => b.Address);

                // Because && binds tighter than ||, pending modifications only count while
                // strError is still empty. Errors raised while building the lists therefore stop a
                // non-full run that has only modifications to make.
                if (!(toAdd.Any() || toRemove.Any() || toModify.Any() && strError == "") && !full)
                    return;

                // The start event is sent only after the method has decided to do work, so a run
                // that returns early sends no status at all.
                eventMessage.Dsr.Send(cmd, GalleLin.Common.EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadStart, "", "");

                List<string> lstRemoved = new List<string>();
                List<string> lstAdded = new List<string>();
                List<string> lstModified = new List<string>();
                List<string> lstRedownloaded = new List<string>();

                #region Remove

                // The controller entry is removed before the map entry, so if the controller call
                // throws, the map still lists the address. Each failure is logged and the loop
                // moves on to the next address.
                foreach (string address in toRemove)
                {
                    try
                    {
                        Remove(dsr, address);
                        DeviceMap.Remove(dsr.ID, address, GalleLin.Common.ObjectType.AccessLevel);
                        lstRemoved.Add(address);
                    }
                    catch (Exception ex)
                    {
                        string error = $"AccessLevel.Remove(): Controller {dsr.ID}, TimePeriod {address}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                #endregion

                #region Add

                foreach (Item rItem in toAdd)
                {
                    try
                    {
                        Add(dsr, rItem);
                        // rItem.Address now holds the id returned by Add, and this is what links
                        // the access level to its new authorization in the map.
                        DeviceMap.Update(dsr.ID, rItem.AccessLevel, GalleLin.Common.ObjectType.AccessLevel, rItem.Address);
                        lstAdded.Add(rItem.ToString());
                    }
                    catch (Exception ex)
                    {
                        string error = $"AccessLevel.Add(): Controller {dsr.ID}, TimePeriod {rItem.Address}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                #endregion

                #region Modify

                foreach (var mItem in toModify)
                {
                    try
                    {
                        Modify(dsr, mItem);
                        DeviceMap.Update(dsr.ID, mItem.AccessLevel, GalleLin.Common.ObjectType.AccessLevel, mItem.Address);
                        lstModified.Add(mItem.ToString());
                    }
                    catch (Exception ex)
                    {
                        string error = $"AccessLevel.Modify(): Controller {dsr.ID}, TimePeriod {mItem.Address}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error, ex);
                    }
                }

                #endregion

                // Redownload sends unchanged items to the controller again through Modify. This
                // happens only on a full download.
                if (full)
                {
                    #region Redownload

                    foreach (var redItem in toRedownload)
                    {
                        try
                        {
                            Modify(dsr, redItem);
                            DeviceMap.Update(dsr.ID, redItem.AccessLevel, GalleLin.Common.ObjectType.AccessLevel, redItem.Address);
                            lstRedownloaded.Add(redItem.ToString());
                        }
                        catch (Exception ex)
                        {
                            string error = $"AccessLevel.Redownload(): Controller {dsr.ID}, TimePeriod {redItem.Address}";
                            strError = strError.AppenLine(error);
                            dsr.DebugLogger.WriteError(error, ex);
                        }
                    }

                    #endregion
                }

                // Only items that succeeded were added to these lists, so the summary shows what
                // actually changed on the controller.
                var strMessage = Util.GetDetail(lstRemoved, lstAdded, lstModified, lstRedownloaded);

                dsr.DebugLogger.WriteInfo($"AccessLevel.ProcessDownload(): {strMessage}");

                // Reloads the access-level map so that later address lookups see the entries
                // added, updated and removed above.
                dsr.mapDevice.Reload(GalleLin.Common.ObjectType.AccessLevel);

                // Success requires an empty strError, which also covers the missing time period,
                // door and card addresses found while building the lists.
                if (strError == "")
                {
                    eventMessage.Dsr.Send(cmd, GalleLin.Common.EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadSuccess, "", "");
                }
                else
                {
                    eventMessage.Dsr.Send(cmd, GalleLin.Common.EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadFail, strError, "");
                }
            }
            catch (System.Exception ex)
            {
                strError = strError.AppenLine(ex.Message);
                dsr.DebugLogger.WriteError($"AccessLevel.ProcessDownload():", ex);
                eventMessage.Dsr.Send(cmd, GalleLin.Common.EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadFail, strError, "");
            }
        }
        /// <summary>
        /// Groups the SQL rows into one Item per time period address, access level and type. For
        /// example, rows (level 5, period 2, type A, door 10) and (level 5, period 2, type A, door
        /// 11) become one item whose Doors hold the addresses of both doors. A row whose time
        /// period, door or card has no address is skipped and recorded in strError.
        /// </summary>
        private static IEnumerable<Item> GetToDownloadList(Dsr dsr, IEnumerable<Item> mapAccessLevel, ref string strError)
        {
            List<Item> items = new List<Item>();
            // The controller's card list, fetched once and used to turn each card row's CardID
            // into a card address.
            var mapCard = Card.Map.GetList(dsr.ID);

            using (var enumerator = GetToDownloadItemList(dsr).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var toDownload = enumerator.Current;

                    string addressTimePeriod = dsr.mapDevice.FindAddress(GalleLin.Common.ObjectType.TimePeriod, toDownload.TimePeriod);
                    if (addressTimePeriod == Guid.Empty.ToString())
                    {
                        string error = $"AccessLevel.GetToDownloadList(): Cannot find address for timeperiod. Controller {dsr.Name}:{dsr.ID}, ID {toDownload.TimePeriod}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error);
                        continue;
                    }

                    var mapAccessLevelType = new HashSet<AssaAbloyWrapper.AccessControl.AuthorizationType>(new[] 
                    { 
                        Util.ToAssaAccessLevelType(toDownload.Type)
                    });

                    // Reuses an item built from an earlier row with the same key, so that doors
                    // from several rows collect on one item.
                    Item find = items.FirstOrDefault(v => v.TimePeriod == addressTimePeriod &&
                                                          v.AccessLevel == toDownload.AccessLevel &&
                                                          v.Type.SetEquals(mapAccessLevelType));
                    if (find == null)
                    {
                        // The existing Address is looked up by time period and access level only,
                        // because downloaded items carry the controller's type set instead of the
                        // SQL type.
                        Item finded = mapAccessLevel.FirstOrDefault(v => v.TimePeriod == addressTimePeriod &&
                                                                         v.AccessLevel == toDownload.AccessLevel);

                        find = new Item()
                        {
                            Address = finded == null ? Guid.Empty.ToString() : finded.Address,
                            TimePeriod = addressTimePeriod,
                            Type = mapAccessLevelType,
                            AccessLevel = toDownload.AccessLevel
                        };

                        items.Add(find);
                    }

                    // The item is already in items at this point, so a row whose door has no
                    // address still leaves the item in place, possibly with no doors.
                    string addressDoor = dsr.mapDevice.FindAddress(GalleLin.Common.ObjectType.AssaAbloyDoor, toDownload.Door);
                    if (addressDoor != Guid.Empty.ToString())
                    {
                        find.Doors.Add(addressDoor);
                    }
                    else
                    {
                        string error = $"AccessLevel.GetToDownloadList(): Cannot find address for door. Controller {dsr.Name}:{dsr.ID}, CardID {toDownload.Door}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error);
                        continue;
                    }
                }
            }

            // This pass must run after the door pass, because it only adds users to items that the
            // door pass created.
            using (var enumerator = GetToDownloadCardList(dsr).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var toDownloadCard = enumerator.Current;
                    string addressCard = Card.Map.FindCardAddress(toDownloadCard.Card, mapCard);

                    if (addressCard != Guid.Empty.ToString())
                    {
                        string addressTimePeriod = dsr.mapDevice.FindAddress(GalleLin.Common.ObjectType.TimePeriod, toDownloadCard.TimePeriod);
                        if (addressTimePeriod == Guid.Empty.ToString())
                        {
                            string error = $"AccessLevel.GetToDownloadList(): Cannot find address for timeperiod. Controller {dsr.Name}:{dsr.ID}, ID {toDownloadCard.TimePeriod}";
                            strError = strError.AppenLine(error);
                            dsr.DebugLogger.WriteError(error);
                            continue;
                        }

                        var mapAccessLevelType = new HashSet<AssaAbloyWrapper.AccessControl.AuthorizationType>(new[] 
                        { 
                            Util.ToAssaAccessLevelType(toDownloadCard.Type)
                        });

                        // The card joins the item the door pass built. A card row whose access
                        // level, time period and type has no door row has no item here and is
                        // skipped, as that access level opens no door on this controller.
                        items.FirstOrDefault(v =>
                            v.TimePeriod == addressTimePeriod &&
                            v.AccessLevel == toDownloadCard.AccessLevel &&
                            v.Type.SetEquals(mapAccessLevelType))?.Users.Add(addressCard);
                    }
                    else
                    {
                        string error = $"AccessLevel.GetToDownloadList(): Cannot find address for card. Controller {dsr.Name}:{dsr.ID}, CardID {toDownloadCard.Card}";
                        strError = strError.AppenLine(error);
                        dsr.DebugLogger.WriteError(error);
                        continue;
                    }
                }
            }

            return items;
        }
        /// <summary>
        /// Builds the downloaded list from the device map entries for this controller, taking each
        /// entry's content from the matching controller authorization. A map entry with no
        /// authorization on the controller is deleted from the map and left out of the result.
        /// </summary>
        private static IEnumerable<Item> GetDownloadedList(Dsr dsr, IEnumerable<AssaAbloyWrapper.AccessControl.Authorization> mapHardwareAccessLevel)
        {
            List<Item> items = new List<Item>();

            using (var enumerator = DeviceMap.GetList(dsr.ID, GalleLin.Common.ObjectType.AccessLevel).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var dbItem = enumerator.Current;

                    var finded = mapHardwareAccessLevel.FirstOrDefault(v => v.id == dbItem.Address);
                    if (finded == null)
                    {
                        dsr.DebugLogger.WriteError("AccessLevel.GetDownloadedList(): Not downloaded access level. Controller {0}:{1}, ID {2}, Address {3}", dsr.Name, dsr.ID, dbItem.ID, dbItem.Address);
                        DeviceMap.Remove(dsr.ID, dbItem.Address, GalleLin.Common.ObjectType.AccessLevel);
                        continue;
                    }

                    Item item = new Item();
                    item.Address = dbItem.Address;
                    // AccessLevel comes from the map entry's ID, the same id the SQL rows use,
                    // which lets GetToDownloadList match items to it.
                    item.AccessLevel = dbItem.ID;
                    item.TimePeriod = finded.scheduleId;
                    item.Type = finded.authorizationType.ToHashSet();

                    // When the controller returns null users or doors, the item keeps its empty
                    // sets, so comparisons treat the result as "none".
                    if (finded.userId != null)
                        item.Users = new HashSet<string>(finded.userId.Select(v => v));

                    if (finded.accessPointId != null)
                        item.Doors = new HashSet<string>(finded.accessPointId.Select(v => v));

                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Sends the item's complete state under its existing Address, replacing the
        /// authorization's schedule, types, users and doors with the sets held in the item.
        /// </summary>
        private static void Modify(Dsr dsr, Item al)
        {
            AssaAbloyWrapper.AccessControl.Authorization authorization = new AssaAbloyWrapper.AccessControl.Authorization();
            authorization.id = al.Address;
            authorization.scheduleId = al.TimePeriod;
            authorization.authorizationType = al.Type.ToArray();
            authorization.userId = al.Users.ToArray();
            authorization.accessPointId = al.Doors.ToArray();

            dsr.clientAccessControl.modifyAuthorization(authorization, new AssaAbloyWrapper.AccessControl.DsrUUID());
        }
        /// <summary>
        /// A new GUID is proposed as the id, but the id the controller returns is the one written
        /// back into the item and later stored in the map.
        /// </summary>
        private static void Add(Dsr dsr, Item al)
        {
            AssaAbloyWrapper.AccessControl.Authorization authorization = new AssaAbloyWrapper.AccessControl.Authorization();
            authorization.id = Guid.NewGuid().ToString();
            authorization.scheduleId = al.TimePeriod;
            authorization.authorizationType = al.Type.ToArray();
            authorization.userId = al.Users.ToArray();
            authorization.accessPointId = al.Doors.ToArray();

            string id = dsr.clientAccessControl.addAuthorization(authorization, new AssaAbloyWrapper.AccessControl.DsrUUID());
            al.Address = authorization.id = id;
        }
        /// <summary>
        /// Deletes the controller authorization with the given id. The caller updates the map
        /// itself.
        /// </summary>
        private static void Remove(Dsr dsr, string address)
        {
            dsr.clientAccessControl.removeAuthorization(address, new AssaAbloyWrapper.AccessControl.DsrUUID());
        }

        /// <summary>
        /// A caller that already holds the controller's authorizations can pass them in to avoid
        /// fetching them again.
        /// </summary>
        public static void RemoveUserFromAllAccessLevels(Dsr dsr, string cardAddress, IEnumerable<AssaAbloyWrapper.AccessControl.Authorization> mapHardwareAccessLevel = null)
        {
            if (mapHardwareAccessLevel == null)
                mapHardwareAccessLevel = dsr.clientAccessControl.findAuthorizations(dsr.clientAccessControl.getAuthorizationIds());

            foreach (var acl in mapHardwareAccessLevel)
            {
                // userId may be null for an authorization with no users, and the null-conditional
                // operator skips such authorizations.
                var finded = acl.userId?.FirstOrDefault(val => val == cardAddress);
                if (finded != null)
                {
                    // Only authorizations that actually list the card are changed, one controller
                    // call for each.
                    dsr.clientAccessControl.removeUsersFromAuthorization(new[] { cardAddress }, acl.id, new AssaAbloyWrapper.AccessControl.DsrUUID());
                }
            }
        }

        /// <summary>
        /// Door rows for this controller. Each row carries one door for an access level, time
        /// period and type.
        /// </summary>
        private static IEnumerable<ToDownloadItem> GetToDownloadItemList(Dsr dsr)
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyAccessLevel_GetList(dsr.ID)
                   .Select(v => new ToDownloadItem()
                   {
                       AccessLevel = v.AccessLevelID,
                       Type = (GalleLin.Common.AssaAbloy.AccessLevelType)v.Type,
                       TimePeriod = v.TimePeriodID,
                       Door = v.DoorID,
                       Card = 0
                   });
        }

        /// <summary>
        /// Card rows for this controller. The integer type is cast to AccessLevelType just as in
        /// the door rows, so both passes build matching type sets.
        /// </summary>
        private static IEnumerable<ToDownloadItem> GetToDownloadCardList(Dsr dsr)
        {
            return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyAccessLevel_GetCards(dsr.ID)
                    .Select(v => new ToDownloadItem()
                    {
                        AccessLevel = v.AccessLevelID,
                        Type = (GalleLin.Common.AssaAbloy.AccessLevelType)v.Type,
                        TimePeriod = v.TimePeriodID,
                        Door = 0,
                        Card = v.CardID
                    });
        }
    }
}
