// Stand-in for DevExpress.Xpf.Core.Serialization.DXSerializer and EndDeserializingEventArgs: the event raised
// on an element after its layout has been restored (DockLayoutManager.RestoreLayoutFromXml raises it).
using System.Windows;

namespace DevExpress.Xpf.Core.Serialization
{
    public delegate void EndDeserializingEventHandler(object sender, EndDeserializingEventArgs e);

    public class EndDeserializingEventArgs : RoutedEventArgs
    {
        public EndDeserializingEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    public static class DXSerializer
    {
        public static readonly RoutedEvent EndDeserializingEvent =
            EventManager.RegisterRoutedEvent("EndDeserializing", RoutingStrategy.Direct, typeof(EndDeserializingEventHandler), typeof(DXSerializer));

        public static void AddEndDeserializingHandler(DependencyObject d, EndDeserializingEventHandler handler)
        {
            (d as UIElement)?.AddHandler(EndDeserializingEvent, handler);
        }
    }
}
