namespace GalleLin.ReportCommon
{
    /// <summary>
    /// RootPartitionableProperty
    /// </summary>
    public class RootPartitionableProperty
    {
        /// <summary>
        /// IsRoot
        /// </summary>
        public bool IsRoot { get; set; }

        /// <summary>
        /// Parts
        /// </summary>
        public int Parts { get; set; }
    }
}
