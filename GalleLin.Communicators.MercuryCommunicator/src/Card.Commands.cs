/*
 * Builds, without sending, the card record command for one controller. _GetTimeCmnd carries
 * activation and deactivation as seconds in controller time; _GetDateCmnd carries them as whole
 * days. Both share the same flags, the PIN copy and the access level numbers from
 * _GetAccessLevelNumbers. A MinValue or MaxValue date becomes 0. Any other date is clamped to the
 * range 0 to int.MaxValue, with the fraction dropped.
 */
using System;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed partial class Card
    {
        /// <summary>
        /// Card record with activation and deactivation times (seconds since 1970 in controller
        /// time), for controllers with card time expiration.
        /// </summary>
        private unsafe SCP_CMND _GetTimeCmnd(Controller controller)
        {
            // The command starts zeroed, so any PIN or access level slot not filled below stays 0.
            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.CardholderAddI64DT;
            cmd.cu.adbcI64dt.scp_number = controller.Scp;
            cmd.cu.adbcI64dt.card_number = CardNumber;
            cmd.cu.adbcI64dt.flags = _GetFlags();
            cmd.cu.adbcI64dt.act_time = _GetTime(controller, ActivationDate);
            cmd.cu.adbcI64dt.dact_time = _GetTime(controller, ExpirationDate);
            if (Pin > 0)
            {
                // The PIN is copied as decimal text, so 1234 becomes "1234".
                // Settings.CardHolder.MaxPinExtd is passed as the size. A PIN of 0 or less leaves
                // the field zeroed.
                UnsafeConvert.MemoryCopy(cmd.cu.adbcI64dt.pin, Pin.ToString(), (uint)Settings.CardHolder.MaxPinExtd);
            }

            // The number list is capped at MaxAccessLevelExtd, so i stays within that many slots.
            int i = 0;
            foreach (short number in _GetAccessLevelNumbers(controller))
            {
                cmd.cu.adbcI64dt.alvl[i++] = number;
            }

            return cmd;
        }

        /// <summary>
        /// Card record with activation and deactivation dates (days since 1900-01-01).
        /// </summary>
        private unsafe SCP_CMND _GetDateCmnd(Controller controller)
        {
            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.CardholderAddI64;
            cmd.cu.adbcI64.scp_number = controller.Scp;
            cmd.cu.adbcI64.card_number = CardNumber;
            cmd.cu.adbcI64.flags = _GetFlags();
            cmd.cu.adbcI64.act_date = _GetDate(ActivationDate);
            cmd.cu.adbcI64.dact_date = _GetDate(ExpirationDate);
            if (Pin > 0)
            {
                UnsafeConvert.MemoryCopy(cmd.cu.adbcI64.pin, Pin.ToString(), (uint)Settings.CardHolder.MaxPinExtd);
            }

            int i = 0;
            foreach (short number in _GetAccessLevelNumbers(controller))
            {
                cmd.cu.adbcI64.alvl[i++] = number;
            }

            return cmd;
        }

        private CardHolderState _GetFlags()
        {
            // An active card gets Active and OneFree; any other value of Active gives no flags.
            return Active == Flag.On ? CardHolderState.Active | CardHolderState.OneFree : CardHolderState.None;
        }

        /// <summary>
        /// Controller access level numbers of the card's access levels that are mapped on this
        /// controller, at most Settings.CardHolder.MaxAccessLevelExtd.
        /// </summary>
        private System.Collections.Generic.List<short> _GetAccessLevelNumbers(Controller controller)
        {
            var numbers = new System.Collections.Generic.List<short>();
            // Reload is asked for only on the first lookup of a call; later lookups in the same
            // call pass false.
            bool reload = true;
            // A null AccessLevels list gives no numbers.
            foreach (int accessLevelID in AccessLevels ?? new System.Collections.Generic.List<int>())
            {
                DeviceMap map = DeviceMap.GetItem(controller, accessLevelID, MercuryDeviceType.AccessLevel, reload);
                reload = false;
                // Access levels with no mapping on this controller are skipped. Once the cap is
                // reached, later mapped levels are dropped.
                if (map.IsExist && numbers.Count < Settings.CardHolder.MaxAccessLevelExtd)
                {
                    numbers.Add((short)map.DeviceNumber);
                }
            }

            return numbers;
        }

        /// <summary>
        /// 0 when the date is unbounded (MinValue or MaxValue).
        /// </summary>
        private int _GetTime(Controller controller, DateTime date)
        {
            if (date == DateTime.MinValue || date == DateTime.MaxValue)
            {
                return 0;
            }

            // Example: controller time 100.9 seconds after BaseTime gives 100. A time before
            // BaseTime gives 0.
            return (int)Math.Clamp((controller.LocalTimeToControllerTime(date) - BaseTime).TotalSeconds, 0, int.MaxValue);
        }

        private int _GetDate(DateTime date)
        {
            if (date == DateTime.MinValue || date == DateTime.MaxValue)
            {
                return 0;
            }

            // Unlike _GetTime, the date is not converted to controller time. Example: 2.5 days
            // after BaseDate gives 2, and a date before BaseDate gives 0.
            return (int)Math.Clamp((date - BaseDate).TotalDays, 0, int.MaxValue);
        }
    }
}
