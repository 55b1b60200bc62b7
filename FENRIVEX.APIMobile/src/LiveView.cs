/*
 * Describes one camera entry with a name, an integer camera type and extra text.
 */
namespace FENRIVEX.APIMobile
{
    public class LiveView
    {
        public string Name { get; set; }
        public int CCTVType { get; set; }
        public string Extra { get; set; }
    }
}
