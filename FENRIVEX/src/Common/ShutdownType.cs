/*
 * Lists the reasons a connection gets shut down, each with a readable Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.Common
{
    public enum ShutdownType
    {
        [Display(Name = "Another connection received with this token")] AnotherConnectReceived,
        [Display(Name = "Company with this token not found")] CompanyTokenNotFound
    }
}
