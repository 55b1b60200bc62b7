using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using CompanyLog = GalleLin.Communicators.LanlatoCommunicator.Common.CompanyLog;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	class CardFormatMapItem
	{
		/// <summary>
		/// Id on table DCD-Format.
		/// Non nullable
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		/// 'CardFormatString' can be null or empty. In this case paramater 'FacilityIDSize' sets the exact bit size of the card format.
		/// Non nullable. [Optional, DF = 0]. [1...15], bit size of facility part.
		/// </summary>

		public byte FacilityIDSize { get; set; }
		/// <summary>
		/// 'CardFormatString' can be null or empty. In this case paramater 'UserIDSize' sets the exact bit size of the card format.
		/// Non nullable. [Mandatory]. [8...28], bit size of UserID part
		/// </summary>
		public byte UserIDSize { get; set; }

		/// <summary>
		/// If 'CardFormatString' is null or empty FacilityIDSize + UserIDSize = full wiegand sise in bits.
		/// If parity bits are used TotalBits = Length of CardFormatString.
		/// Cal read only
		/// </summary>
		public byte TotalBits => (byte)(string.IsNullOrEmpty(CardFormatString) ? (FacilityIDSize + UserIDSize) : CardFormatString.Length);

		/// <summary>
		/// 'CardFormatString' defines the format for parity bits. Character value meanings: 
		///		'E' - 'even' parity mask bit
		///		'e' - 'even' parity bit
		///		'O' - 'odd' parity mask bit
		///		'o' - 'odd' parity bit
		///	Every bit positioned at the same nuber of character as bit in number that should be set. 
		/// If CardFormatString is null or empty no parity bits are used.
		/// </summary>

		public string CardFormatString { get; set; } = string.Empty;

		/// <summary>
		/// Parity masks
		/// </summary>
		public BigInteger OddDataMask { get; set; } = BigInteger.Zero;
		public BigInteger OddParityMask { get; set; } = BigInteger.Zero;
		public BigInteger EvenDataMask { get; set; } = BigInteger.Zero;
		public BigInteger EvenParityMask { get; set; } = BigInteger.Zero;

		/// <summary>
		/// Parity is applied only when a format has both a data mask and a parity mask of the same
		/// kind.
		/// </summary>
		public bool NeedParityBits => (EvenDataMask > BigInteger.Zero && EvenParityMask > BigInteger.Zero)
				|| (OddDataMask > BigInteger.Zero && OddParityMask > BigInteger.Zero);


		/// <summary>
		/// Packs facility code above the user ID and adds parity bits. Example: facility 5,
		/// UserIDSize 16, card 100 gives 5&lt;&lt;16|100 = 327780, before parity.
		/// </summary>
		public BigInteger GetFullCardNumber(long encodedCardNumber, short facilityCode)
		{
			BigInteger fullCardNumber;

			fullCardNumber = BigInteger.Zero;
			if (FacilityIDSize > 0)
				fullCardNumber |= facilityCode;

			if (UserIDSize > 0)
			{
				fullCardNumber = fullCardNumber << UserIDSize;
				// The encoded number is ORed in unmasked, so bits above UserIDSize overlap the
				// facility code.
				fullCardNumber |= encodedCardNumber;
			}

			if (!NeedParityBits)
				return fullCardNumber;

			if (OddParityMask > BigInteger.Zero && OddParityMask > BigInteger.Zero)
			{
				// The shift equals the bit length of the normalised odd parity mask. For a single
				// low bit that is 1, which opens the lowest bit for that parity bit.
				fullCardNumber = fullCardNumber << (byte)OddParityMask.GetBitLength();

				if ((fullCardNumber & OddDataMask).IsOddParity())
					fullCardNumber = fullCardNumber | OddParityMask;
			}

			if (EvenDataMask > BigInteger.Zero && EvenParityMask > BigInteger.Zero)
			{
				// No shift here. The even parity bit is expected to be the top position of
				// CardFormatString, above the data bits.
				if ((fullCardNumber & EvenDataMask).IsEvenParity())
					fullCardNumber = fullCardNumber | EvenParityMask;
			}

			return fullCardNumber;
		}

		public override string ToString()
		{
			var sb = new StringBuilder($"Card Format: {ID}\n\r");
			sb.AppendLine($"  ├ FacilityIDSize......: {FacilityIDSize}");
			sb.AppendLine($"  ├ UserIDSize..........: {UserIDSize}");
			sb.AppendLine($"  ├ TotalBits...........: {TotalBits}");
			sb.AppendLine($"  ├ CardFormatString....: {CardFormatString}");
			sb.AppendLine($"  └ NeedParityBits......: {NeedParityBits}");
			sb.AppendLine($"    ├ Even Parity Mask..: {EvenParityMask.ToString("X")}");
			sb.AppendLine($"    ├ Even Data Mask....: {EvenDataMask.ToString("X")}");
			sb.AppendLine($"    ├ Odd Data Mask.....: {OddDataMask.ToString("X")}");
			sb.AppendLine($"    └ Odd Parity Mask...: {OddParityMask.ToString("X")}");

			return sb.ToString();
		}
	}

	class CardNumberMap
	{
		private LanlatoMillenniumNet _SqlAccess;
		/// <summary>
		/// Guarded by locking on itself, while _Cards uses lockObject.
		/// </summary>
		private Dictionary<int, CardFormatMapItem> _CardFormats = new Dictionary<int, CardFormatMapItem>();
		/// <summary>
		/// Keyed by full card number, parity included, as read at a lock. Only active cards are
		/// added.
		/// </summary>
		private Dictionary<BigInteger, Card> _Cards = new Dictionary<BigInteger, Card>();
		private object lockObject = new object();

		public CardNumberMap(LanlatoMillenniumNet sqlAccess)
		{
			_SqlAccess = sqlAccess;
		}

		public  void Clear()
		{
			lock (_CardFormats)
				_CardFormats.Clear();

			lock (lockObject)
				_Cards.Clear();
		}

		/// <summary>
		/// Rebuilds both maps from the database. On failure it logs, and the maps stay cleared or
		/// partly filled.
		/// </summary>
		public async Task Init()
		{
			Clear();
			using (new StopwatchUsing("Init CardNumberMap", true))
			{
				try
				{
					var cardFormats = await _SqlAccess.DCDCardFormats_GetListAsync();
					lock (_CardFormats)
					{
						_CardFormats.Clear();
						foreach (var cardFormat in cardFormats)
							_CardFormats[cardFormat.ID] = _GetCardFormatMap(cardFormat);
					}

					var cards = await _SqlAccess.Cards_GetListAsync();
					foreach (var card in cards)
					{
						if (!card.Active)
							continue;

						// When the format is unknown, the card is keyed by its raw encoded number
						// with no facility or parity bits.
						if (!_CardFormats.ContainsKey(card.CardFormat))
						{
							CompanyLog.Instance.Log.Warning($"Card (ID={card.ID}) doesn't have card format or it is unknown (CardFormatID={card.CardFormat})");
							_AddCard(card.EncodedCardNumber, card);
							continue;
						}

						BigInteger fullCardNumber = _CardFormats[card.CardFormat].GetFullCardNumber(card.EncodedCardNumber, card.FacilityCode);
						_AddCard(fullCardNumber, card);
					}

					lock (lockObject)
						CompanyLog.Instance.Log.Information($"CardNumber Map initialized. Active cards: {_Cards.Count}");
				}
				catch (Exception ex)
				{
					CommonLog.Instance.WriteError("Unhandled exception while CardNumber Map init", ex);
				}
			}
		}

		/// <summary>
		/// A duplicate full number keeps the first card and logs a warning.
		/// </summary>
		private void _AddCard(BigInteger fullCardNumber, Card card)
		{
			lock (lockObject)
				if (_Cards.ContainsKey(fullCardNumber))
				{
					CompanyLog.Instance.Log.Warning($"Card (ID={card.ID}, Full={fullCardNumber}) already added");
					return;
				}
			lock (lockObject)
				_Cards[fullCardNumber] = card;
		}

		/// <summary>
		/// Turns CardFormatString into bit masks. Its first character becomes the most significant
		/// bit. Example: "eEEOOo" gives EvenParity 100000, EvenData 011000, OddData 000110,
		/// OddParity 000001.
		/// </summary>
		private CardFormatMapItem _GetCardFormatMap(DCDCardFormat cf)
		{
			var mapcf = new CardFormatMapItem
			{
				ID = cf.ID,
				FacilityIDSize = cf.FacilityIDSize,
				UserIDSize = cf.UserIDSize
			};
			if (string.IsNullOrEmpty(cf.CardFormatString))
				// keep format parameters in minimum
				return mapcf;

			mapcf.CardFormatString = cf.CardFormatString;
			for (byte i = 0; i < cf.CardFormatString.Length; i++)
			{
				mapcf.OddDataMask = mapcf.OddDataMask << 1;
				mapcf.OddParityMask = mapcf.OddParityMask << 1;
				mapcf.EvenDataMask = mapcf.EvenDataMask << 1;
				mapcf.EvenParityMask = mapcf.EvenParityMask << 1;
				// Characters other than E, e, O and o leave that bit position empty in every mask.
				switch (cf.CardFormatString[i])
				{
					case 'E':
						mapcf.EvenDataMask |= BigInteger.One;
						continue;
					case 'e':
						mapcf.EvenParityMask |= BigInteger.One;
						continue;
					case 'O':
						mapcf.OddDataMask |= BigInteger.One;
						continue;
					case 'o':
						mapcf.OddParityMask |= BigInteger.One;
						continue;
				}
			}

			mapcf.EvenParityMask = _NormalizeParityMask(mapcf.EvenParityMask);
			mapcf.OddParityMask = _NormalizeParityMask(mapcf.OddParityMask);

			return mapcf;
		}

		/// <summary>
		/// Keeps a single parity bit. When several are set, only the lowest set bit is returned.
		/// </summary>
		private BigInteger _NormalizeParityMask(BigInteger parityMask)
		{
			if (parityMask.Get1BitsCount() <= 1)
				return parityMask;

			if (parityMask > BigInteger.One)
			{
				BigInteger mask = BigInteger.One; // first bit
				var eParityLen = parityMask.GetBitLength();
				for (int i = 0; i < eParityLen; i++)
				{
					if ((parityMask & mask) == mask)
						return mask;

					mask = mask << 1; // get next bit
				}
			}

			return parityMask;
		}

		#region Processing events

		/// <summary>
		/// Every cardholder or format change reloads both maps in full. objectID is not used.
		/// </summary>
		internal async Task CardholderAdded(int objectID)
		{
			await Init();
		}

		internal async Task CardholderRemoved(int objectID)
		{
			await Init();
		}

		internal async Task CardholderUpdated(int objectID)
		{
			await Init();
		}

		internal async Task CardFormatAdded(int objectID)
		{
			await Init();
		}

		internal async Task CardFormatRemoved(int objectID)
		{
			await Init();
		}

		internal async Task CardFormatUpdated(int objectID)
		{
			await Init();
		}

		#endregion

		#region Public

		internal Card GetCard(BigInteger uid)
		{
			lock (lockObject)
			{
				if (_Cards.TryGetValue(uid, out Card card))
					return card;
			}

			return null;
		}

		#endregion
	}
}
