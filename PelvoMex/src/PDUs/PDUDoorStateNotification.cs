namespace PelvoMex.PDUs
{
    /// <summary>
    /// This notification sends the current state of the door opening device (open/closed) 
    /// as soon as its state changes (with inverted door, inverted also).
    /// </summary>
    public class PDUDoorStateNotification : PDUDoorState
    {
    }
}
