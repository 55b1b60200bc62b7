/*
 * Requests historical log records for one object, of a given type and ID, inside a time range,
 * plus a web base path.
 */
using GalleLin.Common;

namespace GalleLin.ServerCommon.Models
{
    public class GetHistoricalByObjectLogRequest
    {
        public int CompanyID { get; set; }
        public int OperatorID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public ObjectType ObjectTypeID { get; set; }
        public int ObjectID { get; set; }
        
        public string WebBasePath { get; set; }
    }
}
