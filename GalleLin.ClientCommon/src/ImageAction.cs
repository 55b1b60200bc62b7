/*
 * Tells whether an image is left alone, added or updated, or deleted.
 */
namespace GalleLin.ClientCommon
{
  public enum ImageAction
  {
    None,
    AddUpdate,
    Delete,
  }
}
