/*
 * Pairs an access level ID with a flag that says whether the card holds it or has it pending
 * removal.
 */
namespace GalleLin.Communicators.DcdCommunicator {
    class CardAcl {
        public int AccessLevelID;
        public bool IsActive;

        public CardAcl(int accessLevel, bool isActive) {
            AccessLevelID = accessLevel;
            IsActive = isActive;
        }
    }
}
