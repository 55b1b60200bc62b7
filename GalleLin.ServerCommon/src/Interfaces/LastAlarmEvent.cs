/*
 * Holds an event ID and alarm history ID pair, both defaulting to zero.
 */
namespace GalleLin.ServerCommon.Interfaces;

public struct LastAlarmEvent
{
    public int EventID { get; set; } = 0;

    public int AlarmHistoryID { get; set; } = 0;

    public LastAlarmEvent() { }
}
