/*
 * Holds an optional response status and result array, plus a status string that defaults to empty.
 */
namespace GalleLin.TouchNetCommon.Models;

public class FullDetailsResponse
{
    public ResponseStatus? ResponseStatus { get; set; }
    public ResponseStatusResult[]? Result { get; set; }
    public string Status { get; set; } = string.Empty;

}
