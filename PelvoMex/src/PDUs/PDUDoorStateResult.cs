/*
 * Adds nothing to PDUDoorState; it only gives door state results their own type.
 */
namespace PelvoMex.PDUs
{
    public class PDUDoorStateResult : PDUDoorState
    {
    }
}
