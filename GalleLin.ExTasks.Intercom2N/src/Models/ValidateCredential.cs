/*
 * Holds company ID, base address, login and password, matching
 * IIntercomAction.ValidateCredential's arguments.
 */
namespace GalleLin.ExTasks.Intercom2N.Models;

public class ValidateCredential
{
    public int CompanyID { get; set; }
    public string BaseAddress { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
