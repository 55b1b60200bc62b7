/*
 * Hosts the filter UI for a bound Tableau report, loading it from a plugin assembly named by the
 * report's FileName. When the DataContext changes, the control unloads any previous plugin context
 * and loads the new one, then either adds its FilterControl to ReportFilterHolder or shows
 * NoFilterFound. On load it hides the parent tree form's standard buttons and inserts a Run
 * button, which passes the bound report to the selected tree element's Save delegate. Validation
 * and filter values are gathered from every FilterControl child, and closing unloads the plugin.
 */
using System.ComponentModel;
using System.Runtime.Loader;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.ExTasks.Tableau.Common.UI;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau;

public partial class TableauReport : UserControl, IValidateForm, IUIType, IClosing
{
    private Button? RunButton;

    public TableauReport()
    {
        InitializeComponent();
    }

    public UIInterface UIType => UIInterface.ImportTasks;
    public bool Validate()
    {
        var valid = true;
        foreach (var c in ReportFilterHolder.Children)
        {
            if (c is not FilterControl filterControl)
            {
                continue;
            }

            // The non-short-circuit &= keeps calling Validate on later filters after one fails, so
            // every control can show its own errors while the result stays false.
            valid &= filterControl.Validate();
        }

        return valid;
    }

    public Dictionary<string, string> GetFilterValues()
    {
        var FilterDictionary = new Dictionary<string, string>();
        foreach (var c in ReportFilterHolder.Children)
        {
            if (c is not FilterControl filterControl)
            {
                continue;
            }

            // The dictionaries are merged in child order, e.g. {a:1} then {b:2} gives {a:1,b:2}; a
            // key repeated across controls makes ToDictionary throw.
            FilterDictionary = FilterDictionary.Concat(filterControl.GetModelFilter()).ToDictionary(x => x.Key, x => x.Value);
        }

        return FilterDictionary;
    }

    /// <summary>
    /// Held weakly so this control does not keep the plugin load context reachable, which would
    /// stop it from being collected after Unload.
    /// </summary>
    WeakReference? loader;
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A report as the old value means a plugin may still be loaded, so it is removed and
        // unloaded before the new one is loaded.
        if (e.OldValue is ClientCommon.WebServiceModels.ExternalSystems.TableauReport)
        {
            CleanChildren();
        }

        if (e.NewValue is not ClientCommon.WebServiceModels.ExternalSystems.TableauReport tableauReport)
        {
            return;
        }

        loader = PluginLoadContext.GetWeakContext(tableauReport.FileName, true, "");
        var wp = (loader.Target as PluginLoadContext)?.Load();
        // When nothing loads or the result is not a FilterControl, the new context is unloaded as
        // well and the no-filter message stays visible.
        if (wp == null || wp.Target is not FilterControl userControl)
        {
            CleanChildren();
            return;
        }

        ReportFilterHolder.Children.Add(userControl);
        NoFilterFound.Visibility = Visibility.Collapsed;
    }

    private void CleanChildren()
    {
        ReportFilterHolder.Children.Clear();
        if (loader != null)
        {
            (loader.Target as PluginLoadContext)?.Unload();
            loader.Target = null;
            // Unloading only completes once the context is garbage collected, so collection runs
            // up to 10 times and stops as soon as the reference is no longer alive.
            for (var i = 0; loader.IsAlive && i < 10; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        loader = null;
        NoFilterFound.Visibility = Visibility.Visible;
    }

    public Task OnClosing(CancelEventArgs e)
    {
        CleanChildren();
        return Task.CompletedTask;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        var topFormInterface = ContentExtention.FindParent<ITreeForm>(this);
        if (topFormInterface == null)
        {
            return;
        }

        topFormInterface.NewButtonControl.Visibility = Visibility.Collapsed;
        topFormInterface.DeleteButtonControl.Visibility = Visibility.Collapsed;
        topFormInterface.SaveButtonControl.Visibility = Visibility.Collapsed;
        topFormInterface.CancelButtonControl.Visibility = Visibility.Collapsed;
        topFormInterface.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Visible);
        // The Run button is created once per control and reused each time Loaded fires.
        if (RunButton == null)
        {
            RunButton = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                MinWidth = 80,
                Margin = new Thickness(0, 0, 5, 0),
                Content = "Run"
            };
            RunButton.Click += RunButton_Click;
        }

        // Loaded can fire again on the same control, so this check keeps the button from being
        // added twice; index 0 places it before the other bottom buttons.
        if (!topFormInterface.BottomButtonsStackPanel.Children.Contains(RunButton))
        {
            topFormInterface.BottomButtonsStackPanel.Children.Insert(0, RunButton);
        }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        // Cancel is forwarded to every FilterControl child and other children are ignored.
        foreach (var c in ReportFilterHolder.Children)
        {
            if (c is not FilterControl filterControl)
            {
                continue;
            }

            filterControl.Cancel();
        }
    }

    private async void RunButton_Click(object sender, RoutedEventArgs e)
    {
        var topFormInterface = ContentExtention.FindParent<ITreeForm>(this);
        if (topFormInterface == null)
        {
            return;
        }

        // Nothing runs unless the selected item is a TreeFormElement with a Save delegate and the
        // DataContext is a report.
        if (topFormInterface.RootTreeFormListControl.SelectedItem is TreeFormElement treeFormElement && treeFormElement.Save != null && DataContext is ClientCommon.WebServiceModels.ExternalSystems.TableauReport tbLeauReport)
        {
            await treeFormElement.Save(topFormInterface, tbLeauReport);
        }
    }
}
