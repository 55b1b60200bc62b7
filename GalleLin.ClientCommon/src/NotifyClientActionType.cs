/*
 * Change kinds sent to clients; numbering starts at 1, so 0 names no member.
 */
namespace GalleLin.ClientCommon
{
  public enum NotifyClientActionType
  {
    Add = 1,
    Edit = 2,
    Delete = 3,
  }
}
