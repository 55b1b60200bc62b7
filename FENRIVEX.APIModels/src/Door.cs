namespace FENRIVEX.APIModels
{
    /// <summary>
    /// Both IDs default to 0 when omitted from a request.
    /// </summary>
    public class Door
    {
        /// <summary>
        /// Door ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// removal or open or block car action type ID
        /// </summary>
        public int TypeID { get; set; }
    }
}
