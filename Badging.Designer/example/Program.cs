using System;
using System.Windows;
using System.Windows.Controls;
using Badging.Common.Helpers;
using Badging.Designer.Controls;

namespace Badging.Designer.Example;

/// <summary>
/// Opens the designer's side on the layout file given (a saved side, XAML) or on the empty badge,
/// with buttons that save the badge as PNG or print it.
/// usage: Badging.Designer.Example [layout.xaml] [badge.png]
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        var designer = new SideViewer();
        if (args.Length > 0)
            designer.LoadFromFile(args[0]);

        var save = new Button { Content = "Save PNG" };
        save.Click += (_, _) => PrintHelper.SaveToPng(designer.RootBorder, args.Length > 1 ? args[1] : "badge.png");
        var print = new Button { Content = "Print" };
        print.Click += (_, _) => PrintHelper.Print(Array.Empty<string>(), designer.RootBorder);

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Children = { save, print } };
        var panel = new DockPanel();
        DockPanel.SetDock(buttons, Dock.Top);
        panel.Children.Add(buttons);
        panel.Children.Add(designer);
        new Application().Run(new Window { Title = "Badge", Width = 800, Height = 600, Content = panel });
    }
}
