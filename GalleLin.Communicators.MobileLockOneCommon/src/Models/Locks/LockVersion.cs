/*
 * Plain property bag with no logic; EKey holds one and creates an empty instance by default, with
 * zeros, false and null.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public class LockVersion
    {
        public bool showAdminKbpwdFlag { get; set; }        
        public int groupId { get; set; }                    
        public int protocolVersion { get; set; }            
        public int protocolType { get; set; }               
        public int orgId { get; set; }                      
        public string? logoUrl { get; set; }                
        public int scene { get; set; }                      
    }
}
