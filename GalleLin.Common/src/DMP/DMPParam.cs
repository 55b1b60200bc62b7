/*
 * Holds four public integer identifiers and gives a multi-line text form of them.
 */
namespace GalleLin.Common.DMP
{
    public class DMPParam
    {
        public int OperatorID;
        public int ObjectID;
        public int TenantID;
        public int PanelID;

        public override string ToString()
        {
            // Each listed value goes on its own tab-indented line under a header line.
            return string.Format("DMPParam: \n\tOperatorID = {0} \n\tObjectID = {1} \n\tPanelID = {2} \n\t", OperatorID, ObjectID, PanelID);
        }
    }
}
