namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy schedule of a controller; a null UserName is stored as the Name, a null OperatorID as
    /// the current operator.
    /// </summary>
    public class AssaAbloySchedule
    {
        public int ID { get; set; }
        public int ControllerID { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
        public int DeviceNumber { get; set; }
        public bool Enabled { get; set; }
        public int? OperatorID { get; set; }
        public int Priority { get; set; }
        public bool EnableAssaAbloyAdvanceSM1 { get; set; }
        public bool EnableAssaAbloyAdvanceSM2 { get; set; }
        public bool EnableAssaAbloyAdvanceSM3 { get; set; }
        public bool EnableAssaAbloyAdvanceSM4 { get; set; }
    }
}
