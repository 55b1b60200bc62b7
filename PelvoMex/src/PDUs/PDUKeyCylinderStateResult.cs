namespace PelvoMex.PDUs
{
    /// <summary>
    /// As response to the client command GET_KEY_CYLINDER_STATE.
    ///
    /// This command sends the current state (activated / not activated) of the key cylinder.
    /// </summary>
    public class PDUKeyCylinderStateResult : PDUKeyCylinderState
    {
    }
}
