/*
 * Static option callbacks for AutoMapper member configuration, covering event, alarm and DCD
 * equipment mappings from the data layer models to the client web service models. Each method
 * receives the options for one destination member and either binds it to a source property, binds
 * it to a fixed enum value, or calls Ignore so AutoMapper leaves it unassigned. The generic
 * arguments fix the source type, destination type and member type, so each callback fits only a
 * member of that exact type on that exact map. Methods with identical signatures are
 * interchangeable, and their names are the only thing telling them apart.
 */
using System.Collections.ObjectModel;
using AutoMapper;
using GalleLin.Common;
using DAL = GalleLin.DataProvider;
using RCClient = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.ReportServerCommon.Infrastructure;

/// <summary>
/// Automapper profile
/// </summary>
public partial class AutoMapperProfile : Profile
{
  #region Event Monitor
  /// <summary>
  /// Fills an ObjectType member of the event message from the event's OriginTypeID. AutoMapper's
  /// own conversion rules turn that value into ObjectType.
  /// </summary>
  private static void MapEventObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Event, RCClient.EventMonitor.EventMessage, ObjectType> o)
  {
    o.MapFrom(s => s.OriginTypeID);
  }

  /// <summary>
  /// Ignoring a DateTimeOffset member means AutoMapper never writes it. The member keeps whatever
  /// the EventMessage instance already holds, and configuration validation does not report it as
  /// unmapped.
  /// </summary>
  private static void IgnoreEventDateTimeOffset(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Event, RCClient.EventMonitor.EventMessage, DateTimeOffset> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// The tuple list has no source counterpart in this mapping, so it is skipped. It stays as the
  /// destination object sets it, which may be null.
  /// </summary>
  private static void IgnoreEventObjectTuples(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Event, RCClient.EventMonitor.EventMessage, List<Tuple<ObjectType, int>>> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Alarm counterpart of MapEventObjectType, reading ObjectTypeID instead of OriginTypeID.
  /// </summary>
  private static void MapAlarmObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, ObjectType> o)
  {
    o.MapFrom(s => s.ObjectTypeID);
  }

  /// <summary>
  /// HardwareTypeID is converted to HardwareType through AutoMapper's standard conversion, not
  /// through a custom lookup.
  /// </summary>
  private static void MapAlarmHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, HardwareType> o)
  {
    o.MapFrom(s => s.HardwareTypeID);
  }

  /// <summary>
  /// Binds a string member explicitly to Comments. This applies whatever the destination member's
  /// name, so it can feed a member whose name differs from the source property.
  /// </summary>
  private static void MapAlarmComments(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, string> o)
  {
    o.MapFrom(s => s.Comments);
  }

  /// <summary>
  /// Has the same signature as MapAlarmObjectType. An ObjectType member configured with this one is
  /// not copied from ObjectTypeID at all.
  /// </summary>
  private static void IgnoreAlarmObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, ObjectType> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Any bool member of AlarmMessage configured here is left out of mapping.
  /// </summary>
  private static void IgnoreAlarmFlag(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, bool> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Binds an int member to AlarmSettingsID, so the destination name does not need to match.
  /// </summary>
  private static void MapAlarmSettingsId(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, int> o)
  {
    o.MapFrom(s => s.AlarmSettingsID);
  }

  /// <summary>
  /// Alarm version of IgnoreEventDateTimeOffset, with the same effect on an AlarmMessage.
  /// </summary>
  private static void IgnoreAlarmDateTimeOffset(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, DateTimeOffset> o)
  {
    o.Ignore();
  }

  private static void IgnoreAlarmObjectTuples(IMemberConfigurationExpression<DAL.Models.MillenniumLog.Alarm, RCClient.EventMonitor.AlarmMessage, List<Tuple<ObjectType, int>>> o)
  {
    o.Ignore();
  }
  #endregion Event Monitor

  #region DCD
  /// <summary>
  /// The source elevator is never read. Every mapped DCDElevator gets HardwareType.DCD regardless
  /// of its data.
  /// </summary>
  private static void SetElevatorHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, HardwareType> o)
  {
    o.MapFrom(c => HardwareType.DCD);
  }

  private static void IgnoreElevatorFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, bool> o)
  {
    o.Ignore();
  }

  private static void IgnoreElevatorText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, string> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Stamps a constant ObjectType.DCDElevator so the client object identifies its own kind.
  /// </summary>
  private static void SetElevatorObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, ObjectType> o)
  {
    o.MapFrom(s => ObjectType.DCDElevator);
  }

  /// <summary>
  /// The parent reference is a client-side BaseClass with no source equivalent. Ignoring it stops
  /// AutoMapper from trying to build one from the data model.
  /// </summary>
  private static void IgnoreElevatorParent(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, RCClient.BaseClass> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreElevatorSecondFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, bool> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// The observable alarm collection is not populated by this map. It keeps the destination's
  /// initial value.
  /// </summary>
  private static void IgnoreElevatorAlarmCollection(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, ObservableCollection<RCClient.DCD.DCDElevatorAlarm>> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreElevatorSecondText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, string> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// The plain alarm list is ignored as well, so neither alarm collection on DCDElevator is filled
  /// from the source elevator.
  /// </summary>
  private static void IgnoreElevatorAlarmList(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, List<RCClient.DCD.DCDElevatorAlarm>> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// Leaves the ObservableCollection of ints unmapped.
  /// </summary>
  private static void IgnoreElevatorIdCollection(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, ObservableCollection<int>> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreElevatorObjectList(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevator, RCClient.DCD.DCDElevator, List<object>> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// Same constant-hardware rule as for elevators: every DCDElevatorAlarm maps to HardwareType.DCD.
  /// </summary>
  private static void SetElevatorAlarmHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, HardwareType> o)
  {
    o.MapFrom(c => HardwareType.DCD);
  }

  private static void IgnoreElevatorAlarmFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, bool> o)
  {
    o.Ignore();
  }

  private static void IgnoreElevatorAlarmText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, string> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Constant ObjectType.DCDElevatorAlarm, independent of the source alarm.
  /// </summary>
  private static void SetElevatorAlarmObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, ObjectType> o)
  {
    o.MapFrom(s => ObjectType.DCDElevatorAlarm);
  }

  private static void IgnoreElevatorAlarmParent(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, RCClient.BaseClass> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreElevatorAlarmSecondFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorAlarm, RCClient.DCD.DCDElevatorAlarm, bool> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// Floors are also tagged HardwareType.DCD without reading the source.
  /// </summary>
  private static void SetFloorHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, HardwareType> o)
  {
    o.MapFrom(c => HardwareType.DCD);
  }

  private static void IgnoreFloorFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, bool> o)
  {
    o.Ignore();
  }

  private static void IgnoreFloorText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, string> o)
  {
    o.Ignore();
  }

  private static void SetFloorObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, ObjectType> o)
  {
    o.MapFrom(s => ObjectType.DCDFloor);
  }

  private static void IgnoreFloorParent(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, RCClient.BaseClass> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreFloorSecondFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, bool> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreFloorSecondText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, string> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// Converts the nullable AltTenantID into the destination's non-nullable int.
  /// </summary>
  private static void MapFloorAltTenant(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, int> o)
  {
    // A missing tenant becomes -1 rather than 0. For example, null maps to -1 and 5 maps to 5.
    o.MapFrom(c => c.AltTenantID ?? -1);
  }

  private static void IgnoreFloorObjectList(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDFloor, RCClient.DCD.DCDFloor, List<object>> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// Elevator cars follow the same pattern: constant hardware type, constant object type, and
  /// ignored parent, flags, text and object list.
  /// </summary>
  private static void SetCarHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, HardwareType> o)
  {
    o.MapFrom(c => HardwareType.DCD);
  }

  private static void IgnoreCarFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, bool> o)
  {
    o.Ignore();
  }

  private static void IgnoreCarText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, string> o)
  {
    o.Ignore();
  }

  private static void SetCarObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, ObjectType> o)
  {
    o.MapFrom(s => ObjectType.DCDElevatorCar);
  }

  private static void IgnoreCarParent(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, RCClient.BaseClass> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreCarSecondFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, bool> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreCarSecondText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, string> opt)
  {
    opt.Ignore();
  }

  private static void IgnoreCarObjectList(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDElevatorCar, RCClient.DCD.DCDElevatorCar, List<object>> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// RCD devices get HardwareType.DCD as a constant like the other DCD objects.
  /// </summary>
  private static void SetRcdHardwareType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, HardwareType> o)
  {
    o.MapFrom(c => HardwareType.DCD);
  }

  private static void IgnoreRcdFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, bool> o)
  {
    o.Ignore();
  }

  private static void IgnoreRcdText(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, string> o)
  {
    o.Ignore();
  }

  /// <summary>
  /// Constant ObjectType.DCDRcd marks the mapped object as an RCD regardless of source values.
  /// </summary>
  private static void SetRcdObjectType(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, ObjectType> o)
  {
    o.MapFrom(s => ObjectType.DCDRcd);
  }

  private static void IgnoreRcdParent(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, RCClient.BaseClass> opt)
  {
    opt.Ignore();
  }

  /// <summary>
  /// The second bool member of DCDRcd is ignored, as with each other DCD type here.
  /// </summary>
  private static void IgnoreRcdSecondFlag(IMemberConfigurationExpression<DAL.Models.MillenniumNet.DCDRcd, RCClient.DCD.DCDRcd, bool> opt)
  {
    opt.Ignore();
  }
  #endregion DCD
}
