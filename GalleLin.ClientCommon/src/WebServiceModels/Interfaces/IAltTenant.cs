/*
 * Lets a model expose and set its AltTenantID as an integer.
 */
namespace GalleLin.ClientCommon.WebServiceModels.Interfaces
{
  public interface IAltTenant
  {
    int AltTenantID { get; set; }
  }
}
