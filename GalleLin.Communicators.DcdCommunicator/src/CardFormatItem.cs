/*
 * Holds one card format row copied from a data model and gives it value equality: two items match
 * when ID, FacilityIDSize, UserIDSize and CardTypeID agree, while CardFormatString and IsChanged
 * play no part in either Equals or either hash.
 */
using System;
namespace GalleLin.Communicators.DcdCommunicator
{
	internal class CardFormatItem : IEquatable<CardFormatItem>
	{
		public int ID;

		public int UserIDSize;

		public int FacilityIDSize;

		public string CardFormatString;

		public GalleLin.Common.CardFormatType CardTypeID;

		public bool IsChanged;

		/// <summary>
		/// Copies the row's ID, both sizes, format string and card type; IsChanged is left false.
		/// </summary>
		public CardFormatItem(GalleLin.DataProvider.Models.MillenniumNet.DCDCardFormat cardFormatRow)
		{
			ID = cardFormatRow.ID;
			FacilityIDSize = cardFormatRow.FacilityIDSize;
			UserIDSize = cardFormatRow.UserIDSize;
			CardFormatString = cardFormatRow.CardFormatString;
			CardTypeID = cardFormatRow.CardTypeID;
		}

		public static bool operator ==(CardFormatItem x, CardFormatItem y)
		{
			// Casting to object keeps the null checks from calling this operator again, and null
			// equals only null.
			if ((object)x == null)
			{
				if ((object)y == null)
				{
					return true;
				}
				return false;
			}
			return x.Equals(y);
		}

		public static bool operator !=(CardFormatItem x, CardFormatItem y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Both arguments must be non-null, since their fields are read with no check.
		/// </summary>
		public bool Equals(CardFormatItem x, CardFormatItem y)
		{
			if (x.ID == y.ID && x.FacilityIDSize == y.FacilityIDSize && x.UserIDSize == y.UserIDSize)
			{
				return x.CardTypeID == y.CardTypeID;
			}
			return false;
		}

		public int GetHashCode(CardFormatItem obj)
		{
			return obj.ID.GetHashCode() ^ obj.UserIDSize.GetHashCode() ^ obj.FacilityIDSize.GetHashCode() ^ obj.CardTypeID.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CardFormatItem);
		}

		public bool Equals(CardFormatItem other)
		{
			if ((object)other == null)
			{
				return false;
			}
			if ((object)this == other)
			{
				return true;
			}
			// The type check keeps a derived instance from equaling a base one.
			if (GetType() != other.GetType())
			{
				return false;
			}
			if (ID == other.ID && FacilityIDSize == other.FacilityIDSize && UserIDSize == other.UserIDSize)
			{
				return CardTypeID == other.CardTypeID;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Folds the same four compared fields with a multiply-and-add chain, so items that are
			// equal always hash equal.
			return (((unchecked(184653912 * -1521134295) + ID.GetHashCode()) * -1521134295 + UserIDSize.GetHashCode()) * -1521134295 + FacilityIDSize.GetHashCode()) * -1521134295 + CardTypeID.GetHashCode();
		}
	}
}
