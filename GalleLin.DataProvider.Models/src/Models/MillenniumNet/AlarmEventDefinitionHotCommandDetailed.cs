using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Hot command linked to an alarm event definition, with the command's own settings.
    /// </summary>
    public class AlarmEventDefinitionHotCommandDetailed
    {
        public int HotCommandID { get; set; }
        public int TenantID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public GlobalHardwareType GlobalHardwareTypeID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public int ObjectID { get; set; }
        public HardwareCommands CommandID { get; set; }
    }
}
