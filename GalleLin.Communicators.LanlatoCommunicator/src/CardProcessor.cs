/*
 * Decides whether a card UID may open a lock. It finds the card in CardNumberMap, checks the
 * card's validity window, and looks up the lock and then its hub in DeviceMap. It grants only when
 * at least one ACL time period for that card and lock is active for the hub's tenant. Each failed
 * step logs and denies, and only a grant sends an Admitted event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common.Lanlato;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using CommonLog = GalleLin.Communicators.LanlatoCommunicator.Common.CommonLog;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	class CardProcessor
	{
		public static async Task<bool> MakeAccessDecision(System.Numerics.BigInteger uid, int lockId)
		{
			// A zero UID is denied before any lookup and without logging.
			if (uid == System.Numerics.BigInteger.Zero)
				return false;

			var logPrefix = $"AccessDecision(UID:{uid}, lockId:{lockId}):";
			var card = LanlatoCommunicator.Instance.CardNumberMap.GetCard(uid);
			if (null == card)
			{
				CompanyLog.Instance.Log.Verbose($"{logPrefix} DENIED (no card with card number {uid})");
				return false;
			}
			
			// One timestamp serves the validity check, the ACL query and the period test, so all
			// three judge the same instant.
			var now = DateTime.Now;
			// ActivationDate is inclusive and ExpirationDate is exclusive.
			if (!(card.Active && card.ActivationDate <= now && now < card.ExpirationDate))
			{
				CompanyLog.Instance.Log.Verbose(logPrefix + " DENIED (Card is not active)");
				return false;
			}

			var Lock = await LanlatoCommunicator.Instance.DeviceMap.GetLock(lockId);
			if (null == Lock)
			{
				CompanyLog.Instance.Log.Verbose($"{logPrefix} DENIED (no lock with lockId {lockId})");
				return false;
			}

			var hub = await LanlatoCommunicator.Instance.DeviceMap.GetHub(Lock.ControllerID);
			if (null == hub)
			{
				CompanyLog.Instance.Log.Verbose($"{logPrefix} DENIED (no hub with Id {Lock.ControllerID})");
				return false;
			}

			if ((await LanlatoCommunicator.Instance.SqlAccess.Cards_GetAclTimePeriodListAsync(card.ID, lockId, now))
				.Where(row => LanlatoCommunicator.Instance.TimePeriodManager.IsActive(row, GalleLin.Common.HardwareType.Lock, now, hub.TenantID))
				.Any())
			{
				CompanyLog.Instance.Log.Verbose($"{logPrefix} GRANTED (CardID: {card.ID}, CardNumber: {card.FacilityCode}-{card.EncodedCardNumber})");
				await LanlatoCommunicator.Instance.EventSender.Admitted(GalleLin.Common.EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted, Lock, card);
				return true;
			}

			CompanyLog.Instance.Log.Verbose(logPrefix + " DENIED (by access level and time period)");
			return false;
		}
	}
}
