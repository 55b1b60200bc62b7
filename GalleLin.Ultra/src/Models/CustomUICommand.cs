/*
 * A WPF routed UI command that also carries a SpeechCommand string, empty by default.
 */
using System.Windows.Input;

namespace GalleLin.Ultra.Models
{
    public class CustomUICommand : RoutedUICommand
    {
        public string SpeechCommand { get; set; } = string.Empty;
    }
}
