namespace GalleLin.Communicators.LanlatoCommunicator.Common.Utils
{
    /// <summary>
    /// Database look-ups the TLS server's commands need for their event texts.
    /// </summary>
    internal static class DB
    {
        /// <summary>
        /// The operator's login, or an empty string when no operator has this ID.
        /// </summary>
        public static async Task<string> GetOperatorName(int id) =>
            (await LanlatoCommunicator.Instance.SqlAccess.Operators_GetListAsync(id)).FirstOrDefault()?.Login ?? "";
    }
}
