/*
 * Holds one Bioentry template command (scan, enroll or delete) for a card, with TemplateNoEnum
 * choosing Finger1 or Finger2, and a ToString that lists every field on its own tab-indented line.
 */
using System;

namespace GalleLin.Common.BioEntry
{
    public class BioentryTemplateCommandParam
    {
        public enum CommandIDEnum
        {
            Scan = 0,
            Enroll = 1,
            Delete = 2,
        }
        public enum TemplateNoEnum
        {
            Finger1 = 1,
            Finger2 = 2
        }
        #region Public Fields

        public CommandIDEnum CommandID;
        public int ID; //Bioentry Reader ID
        public int CardID;
        /// <summary>
        /// TemplateNoEnum starts at 1, so a new object's TemplateNo is 0, which names no member and
        /// prints as 0.
        /// </summary>
        public TemplateNoEnum TemplateNo;
        public uint CardNumber;
        public byte Facility;

        #endregion //Public Fields

        #region Public Methods - Overrided

        public override string ToString()
        {
            return String.Format("BioentryTemplateMessage: \n\tCommandID  = {0} \n\tID         = {1} \n\tCardID     = {2} \n\tTemplateNo = {3} \n\tCardNumber = {4} \n\tFacility   = {5}\n",
                                                            this.CommandID, this.ID, this.CardID, this.TemplateNo, this.CardNumber, this.Facility);
        }

        #endregion //Public Methods - Overrided
    }
}
