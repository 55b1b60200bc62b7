/*
 * Holds one gateway record. The raw integers are kept as sent and are read through typed views.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways
{
    public class Gateway
    {
        public int gatewayId { get; set; }
        public string? gatewayMac { get; set; }
        public string? gatewayName { get; set; }
        public int gatewayVersion { get; set; }
        /// <summary>
        /// The byte cast keeps only the low 8 bits, so gatewayVersion 257 maps to value 1.
        /// </summary>
        public GatewayType gatewayType => (GatewayType)(byte)gatewayVersion;
        public string? networkName { get; set; }
        public int lockNum { get; set; }
        public int isOnline { get; set; }
        /// <summary>
        /// Only exactly 1 counts as online; any other value is false.
        /// </summary>
        public bool IsOnline => isOnline == 1;

        public override string ToString()=> $"{gatewayId} - {gatewayName}";
    }
}
