/*
 * Names the states a floor map item can show, covering doors, alarms, controllers, cameras,
 * panels, zones and floors.
 */
namespace GalleLin.ClientCommon
{
  public enum FloorMapItemState
  {
    DoorUndefined,
    DoorOpened,
    DoorClosed,
    DoorOpenedAndLocked,
    DoorClosedAndLocked,
    DoorOffline,
    AlarmInactive,
    AlarmActive,
    ControllerUndefined,
    ControllerOnline,
    ControllerOffline,
    CctvCamera,
    DmpPanel,
    DmpArea,
    DmpAreaArmed,
    DmpZone,
    Floor,
  }
}
