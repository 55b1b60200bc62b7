namespace FENRIVEX.APIModels
{
    /// <summary>
    /// An unset status reads as Normal, because it is the enum's zero value.
    /// </summary>
    public class GetStatusMobileLockOnePassword
    {
        /// <summary>
        /// Password status: Normal, ChangeRequest
        /// </summary>
        public PasswordStatus PasswordStatus { get; set; }

        public string error { get; set; }
    }
}
