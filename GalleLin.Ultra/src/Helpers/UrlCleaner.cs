namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Puts server addresses in one form so two spellings of the same server compare equal.
    /// </summary>
    public static class UrlCleaner
    {
        /// <summary>
        /// Scheme and host in lower case, no default port, no query or fragment: " HTTP://Server:80/Ultra/?a=1 "
        /// gives "http://server/Ultra/". Text that is not an absolute URL comes back trimmed.
        /// </summary>
        public static string NormalizeUrl(string url)
        {
            url = url?.Trim() ?? string.Empty;
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.GetLeftPart(UriPartial.Path) : url;
        }
    }
}
