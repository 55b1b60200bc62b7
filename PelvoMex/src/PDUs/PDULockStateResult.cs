namespace PelvoMex.PDUs
{
    /// <summary>
    /// This notification sends the current state (unlocked/locked) of the lock.
    /// </summary>
    public class PDULockStateResult : PDULockState
    {
    }
}
