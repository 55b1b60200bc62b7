/*
 * Report row for one operator: ID, login, first, last and middle names, and the operator level
 * name.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class OperatorList
    {
        public int ID { get; set; }
        public string Login { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MidName { get; set; }
        public string OperatorLevelName { get; set; }
    }
}
