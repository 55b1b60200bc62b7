namespace FENRIVEX.APIModels
{
    public class AssignNfcTagResponse
    {
        /// <summary>
        /// Raw tag serial bytes; TagHash carries the same value as hex text.
        /// </summary>
        public byte[] SerialNumber { get; set; }

        public string TagHash { get; set; } // hexa representation of the SerialNumber
    }
}
