/*
 * Holds the address of a Mercury device as a model type plus channel, SIO and number. Each
 * constructor first resets the address through Clear. The record-based constructors then copy the
 * four values from the given record, or keep the reset state when it is null. The lookup
 * constructor maps the endpoint type to an object type, fetches the first record for the object ID
 * through the SQL connector and copies its values. When no record is found, or the type is a floor
 * or an elevator, the address stays cleared, and any other type throws ArgumentException.
 */
using System;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// This class defines addr of device in Mercury.
    /// </summary>
    internal sealed class DeviceAddress
    {
        #region Public properties
        /// <summary>
        /// Device type.
        /// </summary>
        public MRModel Type { get; private set; }

        /// <summary>
        /// Device address: channel (-1 - invalid).
        /// </summary>
        public short Channel { get; private set; }

        /// <summary>
        /// Device address: SIO (-1 - invalid).
        /// </summary>
        public short Sio { get; private set; }

        /// <summary>
        /// Device address: number (-1 - invalid).
        /// </summary>
        public short Number { get; private set; }
        #endregion


        #region Construction and destruction
        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceAddress()
        {
            // Clear is needed because the short properties would otherwise start at 0 rather than
            // the -1 that marks an invalid part.
            Clear();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="map">Record of DeviceMap.</param>
        public DeviceAddress(MercuryDeviceMap map)
        {
            Clear();

            // A null record raises no exception; the address keeps the cleared state set just
            // above.
            if (map != null)
                _Init(map.MRModelID, map.Channel, map.Sio, map.Number);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="door">Record of MercuryDoor.</param>
        public DeviceAddress(MercuryDoor door)
        {
            Clear();

            if (door != null)
                _Init(door.MRModelID, door.Channel, door.Sio, door.Number);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reader">Record of MercuryReader.</param>
        public DeviceAddress(MercuryReader reader)
        {
            Clear();

            if (reader != null)
                _Init(reader.MRModelID, reader.Channel, reader.Sio, reader.Number);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="input">Record of MercuryInput.</param>
        public DeviceAddress(MercuryInput input)
        {
            Clear();

            if (input != null)
                _Init(input.MRModelID, input.Channel, input.Sio, input.Number);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="output">Record of MercuryOutput.</param>
        public DeviceAddress(MercuryOutput output)
        {
            Clear();

            if (output != null)
                _Init(output.MRModelID, output.Channel, output.Sio, output.Number);
        }

        /// <summary>
        /// Run initialization of members.
        /// </summary>
        /// <param name="type">Device type.</param>
        /// <param name="channel">Device address: channel.</param>
        /// <param name="sio">Device address: SIO.</param>
        /// <param name="number">Device address: number.</param>
        private void _Init(MRModel type, short channel, short sio, short number)
        {
            // Values are taken as stored in the record, with no range check, so a stored -1 still
            // reads as invalid.
            Type = type;
            Channel = channel;
            Sio = sio;
            Number = number;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sqlConn">Mercury SQL Connector.</param>
        /// <param name="objectID">Address of device is an address of endpoint. It's an ObjectID of endpoint.</param>
        /// <param name="deviceType">Endpoint type.</param>
        public DeviceAddress(MercuryMillenniumNet sqlConn, int objectID, MercuryDeviceType deviceType)
        {
            // Clearing first means every path that breaks out of the switch ends with a cleared
            // address.
            Clear();

            // The object type returned here decides which connector list method is queried with
            // objectID.
            switch (DeviceMap.DeviceMapType2ObjectType(deviceType))
            {
                case ObjectType.MercuryInput:
                    {
                        // Only the first record is used if the list has several; an empty list
                        // gives null.
                        MercuryInput r = sqlConn.MercuryInputs_GetList(objectID).FirstOrDefault();
                        // Breaking leaves the switch and ends the constructor with the cleared
                        // address, while a found record is copied and returns.
                        if (r == null)
                            break;

                        Type = r.MRModelID;
                        Channel = r.Channel;
                        Sio = r.Sio;
                        Number = r.Number;

                        return;
                    }

                case ObjectType.MercuryOutput:
                    {
                        MercuryOutput r = sqlConn.MercuryOutputs_GetList(objectID).FirstOrDefault();
                        if (r == null)
                            break;

                        Type = r.MRModelID;
                        Channel = r.Channel;
                        Sio = r.Sio;
                        Number = r.Number;

                        return;
                    }

                case ObjectType.MercuryReader:
                    {
                        MercuryReader r = sqlConn.MercuryReaders_GetList(objectID).FirstOrDefault();
                        if (r == null)
                            break;

                        Type = r.MRModelID;
                        Channel = r.Channel;
                        Sio = r.Sio;
                        Number = r.Number;

                        return;
                    }

                case ObjectType.MercuryDoor:
                    {
                        MercuryDoor r = sqlConn.MercuryDoors_GetList(objectID).FirstOrDefault();
                        if (r == null)
                            break;

                        Type = r.MRModelID;
                        Channel = r.Channel;
                        Sio = r.Sio;
                        Number = r.Number;

                        return;
                    }

                // A floor record is looked up, but none of its values are copied, so the address
                // stays cleared whether or not one is found.
                case ObjectType.MercuryFloor:
                    {
                        MercuryFloor r = sqlConn.MercuryFloors_GetList(objectID).FirstOrDefault();
                        if (r == null)
                            break;

                        return;
                    }

                // Elevators return at once without any query, leaving the cleared address.
                case ObjectType.MercuryElevator:
                    {
                        return;
                    }

                default:
                    {
                        // Every object type not matched above ends here, and the message names the
                        // original device type.
                        throw new ArgumentException(string.Format(
                            "DeviceAddress._Load(): Cannot find stored procedure for DeviceType {0}",
                            deviceType));
                    }
            }
        }

        /// <summary>
        /// Clear an address.
        /// </summary>
        public void Clear()
        {
            // Type takes the default value of MRModel, while the three address parts get -1.
            Type = default(MRModel);
            // Because Clear is public, a caller can reset an existing address to the same state
            // the constructors start from.
            Channel = -1;
            Sio = -1;
            Number = -1;
        }
        #endregion
    }
}
