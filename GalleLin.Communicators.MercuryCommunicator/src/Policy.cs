/*
 * Reads one region's anti-passback and occupancy policy from the database into read-only
 * properties at construction. Mode comes from the region's PolicyID, and the flags and timers come
 * from the matching columns. Nothing here sends a command to a controller.
 */
using Microsoft.Extensions.Logging;

using GalleLin.Common;
using GalleLin.Common.Mercury;
using DataProvider = GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Policy
    {
        /// <summary>
        /// Undefined is the first member, so it is the value Mode keeps when no region row is
        /// found.
        /// </summary>
        internal enum ModeType { Undefined, AntipassBack, OccupancyRestrictions, TimedAntipassBack, TwoManRule };

        private readonly int _regionID;
        private readonly MercuryMillenniumNet _sqlConn;

        #region Properties

        public ModeType Mode { get; private set; }
        public int TimedCardholderOutTimer { get; private set; }
        public int TwoManSecondCardTimer { get; private set; }
        public int MaximumOccupancy { get; private set; }
        public int UpperOccupancy { get; private set; }
        public int LowerOccupancy { get; private set; }
        public Flag AntiSoftPass { get; private set; }
        public Flag TimedAntiSoftPass { get; private set; }
        public Flag UpperOccupancyEvent { get; private set; }
        public Flag LowerOccupancyEvent { get; private set; }

        #endregion

        #region Interface IHardware implementations

        public int RegionID { get => _regionID; }

        #endregion
    
        public Policy(MercuryMillenniumNet sqlConn, int regionID)
        {
            _sqlConn = sqlConn;
            _regionID = regionID;

            _Load();
        }

        /// <summary>
        /// When no region matches the ID, the method returns without error and leaves every
        /// property at its default: Mode Undefined, numbers 0 and the flags at default(Flag). A
        /// missing region therefore shows as Mode Undefined, though a PolicyID that converts to
        /// Undefined looks the same.
        /// </summary>
        private void _Load()
        {
            var mercuryRegion = _sqlConn.MercuryRegions_GetList(_regionID).FirstOrDefault();

            if (mercuryRegion == null)
                return;

            Mode = Converter.ToEnum<ModeType>(mercuryRegion.PolicyID);
            AntiSoftPass = Converter.ToEnum<Flag>(mercuryRegion.IsSoftAntipassBack);
            TimedAntiSoftPass = Converter.ToEnum<Flag>(mercuryRegion.IsTimedSoftAntipassBack);
            TimedCardholderOutTimer = mercuryRegion.CardholderOutAfter;
            TwoManSecondCardTimer = mercuryRegion.TwoManSecondCard;
            MaximumOccupancy = mercuryRegion.OccupancyMax;
            UpperOccupancy = mercuryRegion.OccupancyUpper;
            LowerOccupancy = mercuryRegion.OccupancyLower;
            UpperOccupancyEvent = Converter.ToEnum<Flag>(mercuryRegion.IsUpperEvent);
            LowerOccupancyEvent = Converter.ToEnum<Flag>(mercuryRegion.IsLowerEvent);
        }
    }
}
