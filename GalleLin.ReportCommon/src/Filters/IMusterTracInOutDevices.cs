/*
 * Describes the in and out devices: a source byte, one group ID for each direction, and lists
 * pairing device IDs with object types.
 */
using System;
using System.Collections.Generic;

using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface IMusterTracInOutDevices
    {
        byte DevicesSource { get; }
        int InDeviceGroup { get; }
        int OutDeviceGroup { get; }
        List<Tuple<int, ObjectType>> InDevices { get; }
        List<Tuple<int, ObjectType>> OutDevices { get; }
    }
}
