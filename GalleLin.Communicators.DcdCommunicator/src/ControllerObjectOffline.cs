/*
 * Exception raised when a DCD site is offline, always with the same base message and an optional
 * free-text detail.
 */
namespace GalleLin.Communicators.DcdCommunicator
{
    using GalleLin.Communicators.DcdCommunicator.Driver;

    internal class ControllerObjectOffline : DCDObjectException
	{
		public string Detail;
		public ControllerObjectOffline()
			: base("DCD Site is Offline")		 
		{
		}

		public ControllerObjectOffline(string detail) 
			: this()
		{
			Detail = detail;
		}
	}
}
