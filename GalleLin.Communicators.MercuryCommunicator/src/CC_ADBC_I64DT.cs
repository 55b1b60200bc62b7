using System;
using System.Text;
using System.Runtime.InteropServices;
using GalleLin.Common;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Читсит карт памяти в Mercury+
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CC_ADBC_I64DT
    {
        // Last modified time stamp
        public int lastModified;
        // SCP number
        [FieldName("Scp")]
        public Int16 scp_number;

        /// <summary>
        /// Marshalled as a two-byte integer so the struct layout matches the controller's card
        /// record; the attribute applies to the flags field that follows.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        // flags
        public CardHolderState flags;
        // card number
        public Int64 card_number;
        // issue code
        public Int16 issue_code;
        // card PIN
        public fixed byte pin[16];

        /// <summary>
        /// Fixed buffers keep the struct blittable, so its size and field offsets stay fixed under
        /// sequential layout with 4-byte packing.
        /// </summary>
        public fixed Int16 alvl[32];

        // APB zone (obsolete)
        public Int16 apb_loc;
        // number of times this card has been used
        public Int16 use_count;
        // card is active at this time (times of day)
        public int act_time;
        // card is inactive at this time
        public int dact_time;
        // vacation start date
        public Int16 vac_date;
        // number of days vacation is valid
        public Int16 vac_days;
        // temporary activation date to start card
        public Int16 tmp_date;
        // number of days card is valid
        public Int16 tmp_days;

        /// <summary>
        /// Fields below are not printed by ToString; they still count toward the struct size, so
        /// reordering them changes the layout.
        /// </summary>
        public fixed Int16 user_level[8];
        public fixed Int16 alvl_prec[64];
        public Int16 asset_group;

        public override string ToString()
        {
            // Only the first 15 of the 16 PIN bytes are copied here, and the resulting text is
            // never written out.
            byte[] res = new byte[15];
            string tpin = string.Empty;

            for (int i = 0; i < 15; i++)
            {
                fixed (byte* ppin = this.pin)
                {
                    res[i] = ppin[i];
                }
            }

            // Any unused PIN bytes come out as NUL characters in this string.
            tpin = Encoding.ASCII.GetString(res);
            string talvl = string.Empty;

            talvl += "(";
            for (int i = 0; i < 32; i++)
            {
                fixed (Int16* palvl = this.alvl)
                {
                    // Prints all 32 slots, zeros included, each followed by a comma, e.g.
                    // "(5,0,0,...,0,);".
                    talvl += string.Format("{0},", *(palvl + i));
                }
            }
            talvl += ");";

            // The PIN is always printed as "*", so the card PIN never reaches a log.
            return string.Format((@"LastModify:{0}, scp_number:{1}, flags:{2}, card_number:{3}, issue_code:{4}, pin:{5}, alvl:{6}  apb_loc:{7}, use_count:{8}, act_time:{9},dact_time:{10},vac_date:{11}, vac_days:{12}, tmp_date:{13}, tmp_days:{14}")
                , lastModified
                , scp_number
                , flags.ToString()
                , card_number
                , issue_code
                , "*"
                , talvl
                , apb_loc
                , use_count
                , act_time
                , dact_time
                , vac_date
                , vac_days
                , tmp_date
                , tmp_days
            );
        }
    }
}
