/*
 * Message severities; Critical is 0, so default(Severity) is Critical.
 */
namespace GalleLin.Common {
    public enum Severity {
        Critical,
        Warning,
        Information
    }
}
