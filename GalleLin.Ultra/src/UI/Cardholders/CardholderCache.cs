using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The cache of the cardholders screen, registered with the others. Nothing outside that
    /// screen calls it: its loading and saving members come with the screen.
    /// </summary>
    public class CardholderCache : CacheBase
    {
        public CardholderCache(GlobalData globalData) : base(globalData)
        {
        }
    }
}
