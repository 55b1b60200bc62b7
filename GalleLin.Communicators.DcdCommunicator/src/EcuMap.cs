/*
 * Converts between floor numbers and ECU address/relay pairs, and between ECU addresses, ECU
 * numbers and ECD numbers used in packets; the ECD side depends on the UseEECU setting.
 */
namespace GalleLin.Communicators.DcdCommunicator
{
    class EcuMap
    {
        private ControllerObject controllerObject;

        public EcuMap(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
        }

        public bool UseEECU
        {
            get { return controllerObject.Config.UseEECU; }
        }
        public int NumEcu { get => 7; }
        public int NumEcuRelays { get => 16; }

        /// <summary>
        /// Counts floors down from 99 in blocks of 16: ECU 0 relay 0 gives 99-16+1 = 84, and ECU 5
        /// relay 0 gives 4. ECU 6 has only relays 0-3, which are shifted by 12 onto floors 0-3.
        /// Returns -1 for a relay out of range.
        /// </summary>
        public int GetFloorAddress(int ecuAddress, int relay)
        {
            if (relay >= NumEcuRelays) return -1;
            int res = 99 - (ecuAddress + 1) * NumEcuRelays + 1 + relay;
            if (ecuAddress == 6) 
            {
                if (relay >= 4) return -1;
                res += 12;
            }
            return res;
        }
        /// <summary>
        /// Inverse of GetFloorAddress: floor 84 gives 6-(96/16) = 0, and floor 2 gives 6-(14/16) =
        /// 6.
        /// </summary>
        public int GetEcuAddress(int floor)
        {
            return NumEcu - 1 - (floor + 12) / NumEcuRelays;
        }

        public int GetEcuRelay(int floor)
        {
            return floor < 4 ? floor : (floor + 12) % 16;
        }

        public byte EcuAddress2Number(int address)
        {
            return (byte)(address + 110);
        }
        public int EcuNumber2Address(int number)
        {
            return number - 110;
        }
        public int EcuNumber2EcdAddress(int number)
        {
            return EcuNumber2EcdNumber(number) - 190;
        }
        public byte EcdAddress2EcuNumber(int address)
        {
            return (byte)(UseEECU ? 90 + address : 190 + address);
        }
        public byte EcuNumber2EcdNumber(int number)
        {
            return (byte)(number >= 190 ? number : number - 90 + 190);
        }
        public int EcdNumber2EcuNumber(int number)
        {
            return UseEECU ? number - 190 + 90 : number;
        }
        }
}
