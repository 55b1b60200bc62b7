/*
 * Holds an optional status, result text and login GUID, plus a status string that defaults to
 * empty.
 */
namespace GalleLin.TouchNetCommon.Models;

public class LoginResponse
{
    public ResponseStatus? ResponseStatus { get; set; }
    public string? Result { get; set; }
    public string? LoginGUID { get; set; }

    public string Status { get; set; } = string.Empty;

}
