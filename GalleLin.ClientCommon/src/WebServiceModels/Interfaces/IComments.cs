/*
 * Lets a model expose a single editable Comments string.
 */
namespace GalleLin.ClientCommon.WebServiceModels.Interfaces
{
  public interface IComments
  {
    string Comments { get; set; }
  }
}
