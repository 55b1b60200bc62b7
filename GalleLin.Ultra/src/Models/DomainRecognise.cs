namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// Recognised organisation. IsGalleLin stays false unless explicitly set.
    /// </summary>
    public class DomainRecognise
    {
        public bool IsGalleLin { get; set; } = false;
        public string CompanyName { get; set; } = string.Empty;
    }
}
