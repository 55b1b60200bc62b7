namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// The event senders of one controller (EventMessage), as the download steps hold them.
    /// </summary>
    internal interface IDsrEvents
    {
    }
}
