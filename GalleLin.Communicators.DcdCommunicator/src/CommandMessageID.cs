/*
 * Wraps a CommandMessage with an ID drawn from a static counter that is incremented atomically, so
 * concurrent constructions get distinct numbers starting at 1. The copying constructor copies the
 * source's fields and gives it its own dictionary of additional parameters, so later edits do not
 * reach the source.
 */
using GalleLin.Common;
using System.Collections.Generic;
using System.Threading;

namespace GalleLin.Communicators.DcdCommunicator {
    class CommandMessageID : CommandMessage {
        protected static int UniqID;

        public int ID { get; protected set; }
        public IEnumerable<int> AffectedCardholders;

        public CommandMessageID() {
            ID = Interlocked.Increment(ref UniqID);
        }

        public CommandMessageID(CommandMessage cmnd) {
            initCmnd(cmnd);
            // A Time of exactly one tick is replaced with the current local time.
            if (Time.Ticks == 1) {
                Time = System.DateTime.Now;
            }
            // When the parameters already hold a CommandMessageID entry, no counter value is drawn
            // and ID keeps its default of 0.
            if (!AdditionalParameters.ContainsKey(AdditionalParametersEnum.CommandMessageID)) {
                ID = Interlocked.Increment(ref UniqID);
            }
        }
        protected void initCmnd(CommandMessage cmnd) {
            CompanyID = cmnd.CompanyID;
            CommandID = cmnd.CommandID;
            ObjectID = cmnd.ObjectID;
            ObjectType = cmnd.ObjectType;
            SenderID = cmnd.SenderID;
            GroupType = cmnd.GroupType;
            Time = cmnd.Time;
            AdditionalParameters = new Dictionary<AdditionalParametersEnum, object>(cmnd.AdditionalParameters);
            HardwareType = cmnd.HardwareType;
        }
    }
}
