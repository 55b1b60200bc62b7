/*
 * Connection state; Online is value 0, so it is the default.
 */
namespace GalleLin.ClientCommon
{
  public enum OnlineStatus
  {
    Online,
    Offline,
    Unknown,
  }
}
