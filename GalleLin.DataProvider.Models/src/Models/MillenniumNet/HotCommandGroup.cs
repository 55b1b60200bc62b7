namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Named group of an operator's hot commands.
    /// </summary>
    public class HotCommandGroup
    {
        public int ID { get; set; }
        public int OperatorID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<HotCommand> HotCommand { get; set; }
    }
}
