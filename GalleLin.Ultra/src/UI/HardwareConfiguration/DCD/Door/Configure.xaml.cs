/*
 * Places the given SCUConfigure control in ChildControlHolder and keeps a reference to it. The two
 * internal methods later give that control this window's own LongTaskHelper or a tree form as its
 * parent window.
 */
using System.Windows;
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;

public partial class Configure
{
    public SCUConfigure scuConfigure { get; private set; }

    public LongTaskHelper LongTask { get; private set; }

    public Configure(SCUConfigure scuConfigure)
    {
        LongTask = new LongTaskHelper();
        InitializeComponent();
        ChildControlHolder.Content = scuConfigure;
        this.scuConfigure = scuConfigure;
    }

    internal void AssignOwnLongTask()
    {
        scuConfigure.LongTaskControl = LongTask;
    }

    internal void AssignTreeForm(Interfaces.ITreeForm treeForm)
    {
        scuConfigure.ParentWindow = treeForm;
    }
}
