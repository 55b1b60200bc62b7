namespace FENRIVEX.APIModels
{
    /// <summary>
    /// Class that holds the password status options for the MobileLockOne password
    /// </summary>
    public enum PasswordStatus : byte
    {
        /// <summary>
        /// Normal status, MobileLockOne password remains unchanged
        /// </summary>
        Normal,
        /// <summary>
        /// Change request status, requires to change the password in the next login
        /// </summary>
        ChangeRequest
    }
}
