/*
 * Holds a credential notification for a device group and door side, as a list of credential
 * blocks. GetUID joins the bytes of UID-type blocks into one big-endian number, and CardType reads
 * the card type from the first SOURCE_DETAILS block.
 */
using System;
using System.Numerics;
using System.Text;

namespace PelvoMex.PDUs
{
    public class PDUCredentialNotification : PDU
    {
        public String DeviceGroupID { get; set; }
        public LanlatoDoorSide DoorSide { get; set; }

        public CredentialBlock[] Credential { get; set; } = new CredentialBlock[0];

        /// <summary>
        /// Returns 0 when there are no blocks or no UID-type block; when several match, the last
        /// one wins, because each match overwrites result.
        /// </summary>
        public BigInteger GetUID()
        {
            if (Credential == null || Credential.Length == 0) { return 0; }

            var result = (BigInteger)0;

            for (int i = 0; i < Credential.Length; i++)
            {
                switch (Credential[i].Type)
                {
                    case CredentialBlockType.UNKNOWN:
                    case CredentialBlockType.MIFARE_UID:
                    case CredentialBlockType.ISO14443B_UID:
                    case CredentialBlockType.ISO15693_UID:
                    case CredentialBlockType.LEGIC_UID:
                        // Each matching block needs at least one data byte, since Data[0] is read
                        // without a check.
                        result = Credential[i].Data[0];
                        for (int y = 1; y < Credential[i].Data.Length; y++)
                        {
                            result <<= 8;
                            result |= Credential[i].Data[y];
                        }

                        // ValidBits is the number of used bits in the last byte; Data 0x12 0x34
                        // with ValidBits 4 gives 0x1234 >> 4 = 0x123.
                        if (Credential[i].ValidBits != 8)
                        {
                            result >>= 8 - Credential[i].ValidBits;
                        }
                        break;
                }
            }

            return result;
        }

        public CardTypeAndDetails CardType()
        {
            if (Credential == null || Credential.Length == 0) { return CardTypeAndDetails.UNKNOWN; }

            for (int i = 0; i < Credential.Length; i++)
            {
                if (Credential[i].Type == CredentialBlockType.SOURCE_DETAILS)
                {
                    // A block shorter than two bytes yields UNKNOWN through ReadEnum2Bytes'
                    // default.
                    return ReadEnum2Bytes(Credential[i].Data, 0, out var _, CardTypeAndDetails.UNKNOWN);
                }
            }

            return CardTypeAndDetails.UNKNOWN;
        }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}├ DoorSide.......: {DoorSide}");
            sb.AppendLine($"{Indent}└ Credential.....: {Credential?.Length ?? 0}");

            if (Credential != null && Credential.Length != 0)
            {
                for (int i = 0; i < Credential.Length; i++)
                {
                    sb.AppendLine(Credential[i].ToString());
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
