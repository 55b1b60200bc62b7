/*
 * Event data carrying the ClientHolder of a connection that has closed.
 */
namespace GalleLin.Communicators.LanlatoCommunicator
{
    internal class OnClosedEventArgs : EventArgs
    {
        public ClientHolder Client { get; }

        public OnClosedEventArgs(ClientHolder client)
        {
            Client = client;
        }
    }
}
