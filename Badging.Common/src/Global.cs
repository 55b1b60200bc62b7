using Badging.Common;
using Badging.Common.Helpers;

namespace Badging.DataProvider.Common
{
    /// <summary>
    /// State shared by the badge viewers: the loaded badge's properties, the helper owning its work
    /// folder, and the data provider the sides are bound to.
    /// </summary>
    public class Global
    {
        public static Global Static { get; } = new Global();

        public ContentHelper CommonHelper = new ContentHelper();

        public ProjectProperties ProjectProperties { get; set; } = new ProjectProperties();

        public IDataProvider DataProvider;
    }
}
