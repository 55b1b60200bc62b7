/*
 * Contract for configuration packets that render themselves as a raw byte buffer.
 */
namespace SCUConfigurationUtility
{
    interface IConfigPacket
    {
        byte[] GetBuffer();
    }
}
