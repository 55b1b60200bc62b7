using PelvoMex;
using PelvoMex.PDUs;
using GalleLin.Communicators.LanlatoCommunicator.Common;

namespace GalleLin.Communicators.LanlatoCommunicator;

internal partial class ClientHolder
{
    /// <summary>
    /// A card shown at a lock: the notification becomes an event, then the access decision is made
    /// here and a granted card opens the door.
    /// </summary>
    private async Task _ProcessCredentialNotification(PDU pdu)
    {
        if (PDUFactory.Instance.Parse(pdu) is not PDUCredentialNotification notification)
            return;

        CompanyLog.Instance.Log.Debug($"{RemoteAddr} | {notification}");

        await LanlatoCommunicator.Instance!.EventSender!.SendLockCredentialNotification(notification);

        DeviceGroupID devGroupID = DeviceGroupID.Parse(notification.DeviceGroupID);
        if (await CardProcessor.MakeAccessDecision(notification.GetUID(), devGroupID.ID))
            SendUnlock(devGroupID.ID);
    }
}
