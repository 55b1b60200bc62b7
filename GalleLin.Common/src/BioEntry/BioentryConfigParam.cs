/*
 * Holds the settings of one Bioentry add or delete command in public fields, with CommandIDEnum
 * choosing which, and prints them one labelled line per field.
 */
using System;

namespace GalleLin.Common.BioEntry
{
    public class BioentryConfigParam
    {
        public enum CommandIDEnum
        {
            Add = 0,
            Delete = 1,
        }
        #region Public Fields

        public CommandIDEnum CommandID;
        public BioentryCommType CommType;
        public int ID;
        public string Address;
        public int TcpPort;
        public ComPort ComPort;
        public ComPortSpeed Baudrate;

        #endregion //Public Fields

        #region Public Methods - Overrided

        /// <summary>
        /// String.Format writes a null Address as empty text and each enum by its member name, or
        /// by its number if it matches no member.
        /// </summary>
        public override string ToString()
        {
            return String.Format("BioentrySetupMessage: \n\tCommandID = {0} \n\tCommType  = {1} \n\tID        = {2} \n\tAddress   = {3} \n\tTcpPort   = {4} \n\tComPort   = {5} \n\tBaudrare  = {6} \n",
                                                            this.CommandID, this.CommType, this.ID, this.Address, this.TcpPort, this.ComPort, this.Baudrate);
        }

        #endregion //Public Methods - Overrided

    }
}
