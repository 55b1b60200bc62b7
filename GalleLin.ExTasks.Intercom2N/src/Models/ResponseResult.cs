/*
 * Carries a 2N call outcome (availability, error text, raw body, parsed result), defaulting to
 * Available with empty text and an empty result.
 */
namespace GalleLin.ExTasks.Intercom2N.Models;

public class ResponseResult
{
    public ResponseAvailability IsAvailable { get; set; } = ResponseAvailability.Available;
    public string ErrorText { get; set; } = string.Empty;
    public string RawResponseText { get; set; } = string.Empty;
    public _2NResponse Result { get; set; } = new();

    public enum ResponseAvailability
    {
        Available,
        WrongCredential,
        NotAvailable
    }
}
