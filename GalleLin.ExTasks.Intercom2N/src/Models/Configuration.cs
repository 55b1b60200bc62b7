/*
 * Pairs the inherited success flag with configuration text held in XmlText.
 */
using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models
{
    public class Configuration : _2NResponse
    {
        public string XmlText { get; set; } = string.Empty;
    }
}
