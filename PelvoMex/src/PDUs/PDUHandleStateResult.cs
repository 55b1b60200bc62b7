namespace PelvoMex.PDUs
{
    /// <summary>
    /// This command sends the current state (pressed / not pressed) of the handle switch.
    /// </summary>
    public class PDUHandleStateResult : PDUHandleState
    {
    }
}
