/*
 * Inherits every field and the text format from PDUTamperState unchanged.
 */
namespace PelvoMex.PDUs;

public class PDUTamperStateResult : PDUTamperState
{
}
