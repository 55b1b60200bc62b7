namespace FENRIVEX.APIModels
{
    /// <summary>
    /// No validation attributes, so an omitted token arrives as null and IDs as 0.
    /// </summary>
    public class GetLiveViewRequest
    {
        public string CompanyToken { get; set; }

        public int CardholderID { get; set; }

        public int DoorID { get; set; }

        /// <summary>
        /// Open door by tag action type ID
        /// </summary>
        public int TypeID { get; set; }
    }
}
