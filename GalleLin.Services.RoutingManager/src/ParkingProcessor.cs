/*
 * Handles card events for parking: a valid card is checked against the company's parking data, and
 * if that check passes, an allow-access command for the company is sent through the shared command
 * processor.
 */
using System;
using GalleLin.Common;
using GalleLin.ServerCommon;

namespace GalleLin.Services.RoutingManager
{
	class ParkingProcessor
	{
		protected readonly RMMillenniumNet MillenniumNet;
		protected readonly int CompanyID;

		protected readonly CustomerEventProcessor EventProcessor;

		public ParkingProcessor(CustomerEventProcessor customerEventProcessor)
		{
			EventProcessor = customerEventProcessor;
			MillenniumNet = customerEventProcessor.MillenniumNet;
			CompanyID = customerEventProcessor.CompanyID;
		}

		public void RegistryCardInfo(EventObject fullMessage)
		{
			if ((fullMessage.CardNumber > 0) && (fullMessage.ObjectTypeID == ObjectType.CardholderCard))
			{
				// Only card-validation events carrying the Valid value go on; other states, and
				// card numbers of zero or below, are ignored.
				if (fullMessage.StateValueID.StateID != EventStateIDs.CardValid)
				{
					return;
				}

				if (Convert.ToInt32(fullMessage.StateValueID.ValueID) == (int)EventStateValue.Validation.ValueIDs.Valid)
				{
					ProcessValidCard(fullMessage);
				}
			}
		}

		protected void ProcessValidCard(EventObject fullMessage)
		{
			if (MillenniumNet.CardholderParking_ValidCard(fullMessage.ObjectID, fullMessage.OriginID, fullMessage.OriginTypeID))
			{
				var commandMessage = new CommandMessage
				{
					CompanyID = CompanyID,
					CommandID = HardwareCommands.AllowAccess,
					ObjectID = 0,
					ObjectType = ObjectType.CardholderCard,
					SenderID = 0
				};
				CommandProcessor.Instance.SendCommandMessage(new CommandMessage[] { commandMessage });
			}
		}

	}
}
