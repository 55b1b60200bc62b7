/*
 * Keeps a shared in-memory map of card formats loaded from SQL, and downloads a card format to a
 * controller. CardFormatMap.Update rebuilds the map from the database and marks each reloaded
 * format that compares unequal to the one it replaces as changed. CardFormatObject handles
 * Initialize and Update commands. It downloads each door reader and elevator reader on the
 * controller that uses the format. It then starts a cardholder full download, passing the command
 * only if a matching reader was found and the format is marked changed.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using System.Collections.Generic;
using System.Linq;
using static GalleLin.Common.EventStateValue.DCDSite;
using GalleLin.DataProvider.Models.MillenniumNet;
using DCDMillenniumNet = GalleLin.Communicators.DcdCommunicator.DCDMillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
	/// <summary>
	/// CardFormats is static, so every instance reads and replaces the same map.
	/// </summary>
	internal class CardFormatMap
	{
		#region Private Member Variables
		/// <summary>
		/// The SQL access object used to get card format information from the SQL database.
		/// </summary>
		protected DCDMillenniumNet SqlAccess;
		/// <summary>
		/// Contains all the card formats indexed by their ID.
		/// </summary>
		protected static Dictionary<int, CardFormatItem> CardFormats = new Dictionary<int, CardFormatItem>();
		#endregion
		#region Public Properties
		public CardFormatItem this[int ID]
		{
			get
			{
				// TryGetValue leaves item null for an unknown ID, so callers get null rather than
				// an exception.
				CardFormats.TryGetValue(ID, out var item);
				return item;
			}
		}
		#endregion
		#region Public Methods
		public CardFormatMap(DCDMillenniumNet sqlAccess)
		{
			SqlAccess = sqlAccess;
		}

		public async Task Init()
		{
			await Update();
		}

		public async Task Update()
		{
			var formatList = new List<CardFormatItem>();
			foreach (var r in await SqlAccess.DCDCardFormats_GetListAsync())
			{
				var i = new CardFormatItem(r);
				formatList.Add(i);
				// This still reads the previous map, because CardFormats is replaced only after
				// the loop ends.
				var existingCardFormat = this[i.ID]; 
				if (existingCardFormat != null && i != existingCardFormat)
				{
					i.IsChanged = true;
				}
			}
			// The whole map is replaced, so formats no longer returned by SQL drop out; duplicate
			// IDs make ToDictionary throw.
			CardFormats = formatList.ToDictionary(f => f.ID);
		}
		#endregion
	}

	internal class CardFormatObject : DCDObject
	{
		#region Public Methods
		public CardFormatObject(ControllerObject controllerObject) : base(controllerObject)
		{
		}
		
		public override Task ProcessCommand(CommandMessageEx cmndMsg)
		{
			// Download reads and rewrites this stored message; other command IDs finish at once
			// without downloading.
			this.cmndMsg = cmndMsg;
			cmndMsg.eventMessage.Time = DateTime.Now;

			switch (cmndMsg.CommandID)
			{
				case HardwareCommands.Initialize:
				case HardwareCommands.Update:
					cmndMsg.eventMessage.StateValueID =
						new DownloadStatus(DownloadStatus.ValueIDs.Downloading);
					return Download();
			}
			return Task.FromResult(0);
		}
		#endregion

		#region Private Methods
		private async Task Download()
		{
			// Captured first because the loops below overwrite cmndMsg.ObjectID with door and
			// elevator IDs.
			var cardFormatID = cmndMsg.ObjectID;
			var downloadCards = false;

			// Download any doors that use this format.
			var doors = await sqlAccess.DCDDoors_GetListAsync(null, null, controllerObject.ID);
			var readerObject = new ReaderObject(controllerObject);
			foreach (var doorRow in doors)
			{
				cmndMsg.ObjectType = ObjectType.DCDDoor;
				cmndMsg.ObjectID = doorRow.ID;
				if (null != (
					await sqlAccess.DCDDoorCardFormats_GetListAsync(cmndMsg.ObjectID))
					.FirstOrDefault(item => item.CardFormatID == cardFormatID))
				{
					await readerObject.Download(cmndMsg, doorRow, ReaderObject.Mode.Door);
					// Once true, downloadCards stays true for the rest of the method.
					if (!downloadCards) downloadCards = DcdCommunicator.Instance.CardFormatMap[cardFormatID]?.IsChanged ?? false;
				}
			}

			// Download any elevators that use this format.
			var elevatorSet = await sqlAccess.DCDElevators_GetListAsync(null, null, controllerObject.ID);
			if (elevatorSet.Count > 0)
			{
				var elevatorFormatsDataSet = await sqlAccess.DCDSiteElevatorCardFormats_GetListAsync(controllerObject.ID);
				foreach (var elevatorRow in elevatorSet)
				{
					// This test does not depend on elevatorRow, so either every elevator on the
					// controller is downloaded or none is.
					if (null != elevatorFormatsDataSet
						.FirstOrDefault(item => item.CardFormatID == cardFormatID))
					{
						cmndMsg.ObjectType = ObjectType.DCDElevator;
						cmndMsg.ObjectID = elevatorRow.ID;
						await readerObject.Download(cmndMsg, elevatorRow, ReaderObject.Mode.Elevator);
						if (!downloadCards) downloadCards = DcdCommunicator.Instance.CardFormatMap[cardFormatID]?.IsChanged ?? false;
					}
				}
			}

			// Download all cards.
			cmndMsg.ObjectID = 0;
			cmndMsg.ObjectType = ObjectType.CardholderData;
			cmndMsg.CommandID = HardwareCommands.Update;
			// For example, a matching door with an unchanged format sends null here instead of the
			// Update message.
			await controllerObject.Cardholder.FullDownload(downloadCards ? cmndMsg : null, true);
		}
		#endregion
	}
}
