/*
 * Schedule kinds; HistoricalLogArchiving is value 1, so 0 names no member.
 */
namespace GalleLin.ClientCommon
{
  public enum SystemSchedule
  {
    HistoricalLogArchiving = 1,
  }
}
