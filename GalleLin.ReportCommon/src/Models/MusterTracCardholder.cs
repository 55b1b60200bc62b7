/*
 * Cardholder row whose department defaults to "<Not set>"; ToString returns Name.
 */
namespace GalleLin.ReportCommon.Models
{
    public class MusterTracCardholder
    {
        public string Department { get; set; } = "<Not set>";
        public string EmployeeID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
