// Stand-in for DevExpress.Xpf.Docking.Base.ItemCancelEventArgs and DockItemClosedEventArgs, and for
// DevExpress.Xpf.Layout.Core.DockType: the data of the panel closing events, and where a panel docks.
using System;
using System.ComponentModel;

namespace DevExpress.Xpf.Docking.Base
{
    public class ItemCancelEventArgs : CancelEventArgs
    {
        public ItemCancelEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }

    public class DockItemClosedEventArgs : EventArgs
    {
        public DockItemClosedEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }
}

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType
    {
        Right,
    }
}
