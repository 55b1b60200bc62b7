namespace FENRIVEX.APIModels
{
    public class OpenDoorRequest
    {
        /// <summary>
        /// Checked by no annotation here, unlike the Required 36-character tokens elsewhere.
        /// </summary>
        public string CompanyToken { get; set; }

        /// <summary>
        /// For the HID users use a CardID=0 with the nfc tag hash
        /// </summary>
        public int CardID { get; set; }

        /// <summary>
        /// Door ID
        /// </summary>
        public int DoorID { get; set; }

        /// <summary>
        /// Open door by tag action type ID
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// HID users requires sending the nfc tag hash to unlock the door
        /// </summary>
        public string TagHash { get; set; }
    }
}
