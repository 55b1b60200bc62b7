/*
 * Exposes a FrameworkElement; the operator command loaders take this as their window.
 */
using System.Windows;

namespace GalleLin.Ultra.Interfaces
{
    public interface ICacheConsumer
    {
        FrameworkElement FrameworkElement { get; }
    }
}
