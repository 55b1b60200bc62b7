/*
 * Builds a tabbed color editor from an EventGridColorViewModel, with one tab per entry in
 * EventsByHardware, each holding an EventGridColorByHardware resolved from the service provider. A
 * data context change queues the build at ContextIdle priority behind any earlier build.
 * RenderComplete then selects the tabs one by one before returning to the first. The parent
 * ITreeForm, found by walking up the tree, shows a BuildControl busy state that starts with the
 * build and finishes when that walk ends or the control loads. Validate lets the form check the
 * schema name binding.
 */
namespace GalleLin.Ultra.UI.Settings;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using ViewModels.Settings.EventColors;

public partial class EventGridColorControl : UserControl, IUIType, IValidateForm
{
    public Common.UIInterface UIType => Common.UIInterface.UC_EventGridColorControl;
    /// <summary>
    /// Holds the last queued build so that a later data context change awaits it and two builds
    /// never interleave.
    /// </summary>
    private Task prevTask = Task.CompletedTask;
    private ITreeForm? form;
    private readonly IServiceProvider serviceProvider;
    public EventGridColorControl(IServiceProvider serviceProvider)
    {
        this.InitializeComponent();
        this.serviceProvider = serviceProvider;
    }
    private async void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        object newValue = e.NewValue;
        if (newValue is EventGridColorViewModel currentContext)
        {
            await this.prevTask;
            prevTask = this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                form = ContentExtention.FindParent<ITreeForm>(this);
                if (form == null)
                {
                    return;
                }
                form.LongTask.Start(BusyTask.BuildControl);
                // Clearing first means a repeated data context change replaces the tabs instead of
                // appending to them.
                ColorsTabControl.Items.Clear();
                // Now build the tabs and their related controls
                foreach (var clrHW in currentContext.EventsByHardware)
                {
                    var tabItem = new TabItem
                    {
                        Header = clrHW.Name,
                        Content = serviceProvider.GetService<EventGridColorByHardware>(),
                    };
                    ColorsTabControl.Items.Add(tabItem);
                    tabItem.DataContext = clrHW;
                }
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.RenderComplete();
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
            })).Task;
        }
    }
    private void RenderComplete()
    {
        try
        {
            if (this.DataContext is EventGridColorViewModel currentContext)
            {
                // Advances one tab per idle pass so that each tab's content gets built. With three
                // entries the index goes 0, 1, 2; at 2 the test 3 < 3 fails, so it resets to 0 and
                // ends the busy state.
                if (this.ColorsTabControl.SelectedIndex + 1 < currentContext.EventsByHardware.Count)
                {
                    this.ColorsTabControl.SelectedIndex++;
                    base.Dispatcher.BeginInvoke(() =>
                    {
                        this.RenderComplete();
                    }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
                else
                {
                    this.ColorsTabControl.SelectedIndex = 0;
                    this.form?.LongTask?.Finish(BusyTask.BuildControl);
                }
            }
        }
        catch
        {
        }
    }
    public bool Validate()
    {
        var valid = true;
        // Force validation before we continue
        BindingExpression binding = this.SchemaNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
        // Pushes the current text into the source now, so any validation error is present before
        // HasError is read.
        binding.UpdateSource();
        if (binding.HasError)
        {
            valid = false;
        }
        return valid;
    }
    private void Control_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        form = this.FindParent<ITreeForm>();
        if (form == null)
        {
            return;
        }
        form.LongTask.Finish(BusyTask.BuildControl);
        form.ShowHideButtons(this);
        form.ContentHolder.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
        form.ContentHolder.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
    }

    private void Control_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // With form cleared, a RenderComplete still queued after unload skips finishing the busy
        // state.
        form = null;
    }

    private enum BusyTask
    {
        BuildControl,
    }
}
