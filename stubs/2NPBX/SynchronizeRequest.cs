// Stand-in for _2NPBX.Common (the 2N PBX common library): the body of the PBX server's
// POST synchronize, as GalleLin.ExTasks.Intercom2N fills it: the company and its extensions.
namespace _2NPBX.Common
{
    public class SynchronizeRequest
    {
        public string CompanyName { get; set; } = string.Empty;
        public List<ExtentionData> Extentions { get; set; } = new List<ExtentionData>();
    }

    public class ExtentionData
    {
        public long Extension { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Secret { get; set; } = string.Empty;
        public string FollowMeList { get; set; } = string.Empty;
    }
}
