// Stand-in for DevExpress.Xpf.Docking.DockLayoutManager, DockController and DockLayoutManagerExtension: the
// docking area, shown as tabs (one per panel). Panels are added to Items or by DockController.AddPanel, closed
// by DockController.Close (DockItemClosing may cancel, then DockItemClosed), and floated into their own
// window. SaveLayoutToXml keeps the panels' names and captions; RestoreLayoutFromXml makes those panels again,
// empty, and raises DXSerializer's EndDeserializing so the application fills them.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : TabControl
    {
        internal readonly List<BaseLayoutItem> FloatingItems = new List<BaseLayoutItem>();

        public DockLayoutManager()
        {
            DockController = new DockController(this);
        }

        public DockController DockController { get; }

        /// <summary>The panel shown at the front.</summary>
        public BaseLayoutItem ActiveDockItem
        {
            get => SelectedItem as BaseLayoutItem;
            set => SelectedItem = value;
        }

        public event System.EventHandler<ItemCancelEventArgs> DockItemClosing;

        public event System.EventHandler<DockItemClosedEventArgs> DockItemClosed;

        public void SaveLayoutToXml(string path)
        {
            new XElement("Layout", this.GetItems().Select(item => new XElement("Item",
                new XAttribute("Type", item.GetType().Name),
                new XAttribute("Name", item.Name ?? string.Empty),
                new XAttribute("Caption", item.Caption?.ToString() ?? string.Empty),
                new XAttribute("IsActive", item == ActiveDockItem)))).Save(path);
        }

        public void RestoreLayoutFromXml(string path)
        {
            Items.Clear();
            foreach (XElement element in XElement.Load(path).Elements("Item"))
            {
                LayoutPanel panel = (string)element.Attribute("Type") == nameof(DocumentPanel) ? new DocumentPanel() : new LayoutPanel();
                panel.Name = (string)element.Attribute("Name");
                panel.Caption = (string)element.Attribute("Caption");
                Items.Add(panel);
                if ((bool?)element.Attribute("IsActive") == true)
                    ActiveDockItem = panel;
            }
            RaiseEvent(new EndDeserializingEventArgs(DXSerializer.EndDeserializingEvent, this));
        }

        internal bool OnClosing(BaseLayoutItem item)
        {
            var args = new ItemCancelEventArgs(item);
            DockItemClosing?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void OnClosed(BaseLayoutItem item)
        {
            DockItemClosed?.Invoke(this, new DockItemClosedEventArgs(item));
        }
    }

    public class DockController
    {
        private readonly DockLayoutManager manager;

        internal DockController(DockLayoutManager manager)
        {
            this.manager = manager;
        }

        /// <summary>Closes the panel unless a DockItemClosing handler cancels; true when it closed.</summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || !manager.OnClosing(item))
                return false;
            if (item.FloatWindow != null)
            {
                manager.FloatingItems.Remove(item);
                Window window = item.FloatWindow;
                item.FloatWindow = null;
                window.Close();
            }
            manager.Items.Remove(item);
            manager.OnClosed(item);
            return true;
        }

        /// <summary>Adds an empty panel; the stand-in shows it as one more tab wherever it is docked.</summary>
        public BaseLayoutItem AddPanel(DockType type)
        {
            var panel = new LayoutPanel();
            manager.Items.Add(panel);
            return panel;
        }

        /// <summary>Moves the panel into a window of its own, FloatSize big; closing the window closes the panel.</summary>
        public void Float(BaseLayoutItem item)
        {
            if (item == null || item.IsFloating)
                return;
            manager.Items.Remove(item);
            manager.FloatingItems.Add(item);
            var window = new Window
            {
                Title = item.Caption?.ToString(),
                Owner = Window.GetWindow(manager),
                Width = item.FloatSize.Width,
                Height = item.FloatSize.Height,
                Content = new ContentPresenter { Content = item.Content },
            };
            item.FloatWindow = window;
            window.Closing += (s, e) => e.Cancel = item.FloatWindow != null && !manager.OnClosing(item);
            window.Closed += (s, e) =>
            {
                if (item.FloatWindow == null)
                    return;
                item.FloatWindow = null;
                manager.FloatingItems.Remove(item);
                manager.OnClosed(item);
            };
            window.Show();
        }
    }

    public static class DockLayoutManagerExtension
    {
        /// <summary>Every panel of the manager, docked or floating.</summary>
        public static BaseLayoutItem[] GetItems(this DockLayoutManager manager)
        {
            return manager.Items.OfType<BaseLayoutItem>().Concat(manager.FloatingItems).ToArray();
        }
    }
}
