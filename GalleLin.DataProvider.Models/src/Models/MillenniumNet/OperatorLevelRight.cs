using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Right an operator level has on one UI page, and the report rights that go with it.
    /// </summary>
    public class OperatorLevelRight
    {
        public int OperatorLevelID { get; set; }
        public UIInterface UIInterfaceID { get; set; }
        public Rights RightID { get; set; }
        public int ReportID { get; set; }
        public bool Allowed { get; set; }
        public bool Selected { get; set; }
        public bool Active { get; set; }
    }
}
