/*
 * Loads hardware group membership and resolves which controller an object belongs to, both from
 * the MercuryMillenniumNet data source. A Group reads its member object IDs once, in the
 * constructor, and afterwards answers membership checks from that in-memory list.
 * Objects.GetController picks the per-type list query that matches the object type and returns 0
 * when the type is not handled or no row is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using GalleLin.Common;

using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.IniFile;
using GalleLin.Common.Extensions;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Snapshot of one group's member object IDs; it is not refreshed after construction, so later
    /// changes to the group in the database are not seen.
    /// </summary>
    sealed class Group
    {
        public int GroupID { get; private set; }
        public GlobalHardwareType GroupType { get; private set; }

        /// <summary>
        /// Exposes the internal list directly; it enumerates IDs in the order the query returned
        /// them and can contain duplicates if the query does.
        /// </summary>
        public IEnumerable<int> Fields { get { return _list; } }

        private List<int> _list = new List<int>();       //IDы входов\выходов
        readonly MercuryMillenniumNet _sqlConn;

        public Group(MercuryMillenniumNet sqlConn, int groupID, GlobalHardwareType groupType)
        {
            _sqlConn = sqlConn;
            GroupID = groupID;
            GroupType = groupType;

            // Loading happens in the constructor, so every query error surfaces from new
            // Group(...).
            _Load();
        }

        /// <summary>
        /// Проверить, существует ли поле с заданным ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExsist(int id)
        {
            return _list.Contains(id);
        }

        /// <summary>
        /// Считать данные из sql
        /// </summary>
        private void _Load()
        {
            // Queries members with HardwareType.Mercury regardless of GroupType; each returned
            // object's ObjectID is appended.
            foreach (var obj in _sqlConn.GroupObjects_GetList(GroupID, HardwareType.Mercury))
                _list.Add(obj.ObjectID);
        }

    }

    static class Objects
    {
        /// <summary>
        /// Returns the controller ID of the first matching row for the object, or 0 both for
        /// unsupported types and for objects with no row, so 0 cannot distinguish the two cases.
        /// </summary>
        public static int GetController(MercuryMillenniumNet sqlConn, int objectID, ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.MercuryInput:
                    // FirstOrDefault with ?. and ?? turns an empty result into 0; if several rows
                    // match, only the first one's ControllerID is used.
                    return sqlConn.MercuryInputs_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                case ObjectType.MercuryOutput:
                    return sqlConn.MercuryOutputs_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                case ObjectType.MercuryReader:
                    return sqlConn.MercuryReaders_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                case ObjectType.MercuryDoor:
                    return sqlConn.MercuryDoors_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                case ObjectType.MercuryElevator:
                    return sqlConn.MercuryElevators_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                case ObjectType.MercuryFloor:
                    return sqlConn.MercuryFloors_GetList(objectID).FirstOrDefault()?.ControllerID ?? 0;
                default:
                    return 0;
            }
        }
    }

}
