/*
 * Dialog for choosing one alarm event definition from a grid. The constructor wraps each lookup
 * list in a view sorted by ByNameWithParentSorter and, after InitializeComponent, adds these views
 * as containers to composite sources declared in XAML. Next to them it exposes one-row collections
 * holding blank-named placeholder items. When the dialog loads it selects the first visible row.
 * The View button or a row double-click stores the selected row in SelectedDefinition and sets
 * DialogResult. FindVisualChild is a static depth-first search through the visual tree.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;
using AlarmEventDefinitionModels = GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using Button = System.Windows.Controls.Button;

namespace GalleLin.Ultra.UI.SystemAdministration.AlarmEventDefinitions;

/// <summary>
/// Interaction logic for AlarmEventDevinitionList.xaml
/// </summary>
public partial class AlarmEventDevinitionList
{
    /// <summary>
    /// Created empty in the constructor; no Source is assigned here.
    /// </summary>
    public CollectionViewSource EventsSource { get; private set; }

    /// <summary>
    /// Holds a single placeholder with a blank name and ID -1.
    /// </summary>
    public ObservableCollection<BaseHardwareClass> PlaySoundEmptyRowSource { get; private set; }

    /// <summary>
    /// Its placeholder has ID int.MinValue, so it differs from the sound placeholder's ID.
    /// </summary>
    public ObservableCollection<BaseHardwareClass> AlarmTimePeriodEmptyRowSource { get; private set; }

    /// <summary>
    /// Выбраный тип события
    /// </summary>
    public AlarmEventDefinition SelectedDefinition { get; private set; }


    public AlarmEventDevinitionList(ObservableCollection<AlarmEventDefinitionModels.AlarmSound> soundList,
        ObservableCollection<AlarmEventDefinitionModels.AcknowledgementTemplate> acknowledgementList,
        ObservableCollection<TimePeriod> timePeriodList,
        ComboItem[] outputList,
        ObservableCollection<UniversalItem<HardwareCommands>> outputCommands,
        ComboItem[] inputList,
        ObservableCollection<UniversalItem<HardwareCommands>> inputCommands,
        ObservableCollection<AlarmEventDefinitionModels.RoutingTemplate> routingTemplatesList,
        ObservableCollection<HotCommand> hotCommandsList)
    {
        PlaySoundEmptyRowSource =
        [
            new BaseHardwareClass()
            {
                ID = -1,
                Name = " ",
                ObjectType = ObjectType.Unknown
            }
        ];

        AlarmTimePeriodEmptyRowSource =
        [
            new BaseHardwareClass()
            {
                ID = int.MinValue,
                Name = " ",
                ObjectType = ObjectType.Unknown
            }
        ];

        // Every lookup source below is an ObservableCollection or an array, so its default view is
        // a ListCollectionView, which makes the cast and the CustomSort assignment work.
        EventsSource = new CollectionViewSource();

        //Создаю вью параметров звуков
        var soundSource = new CollectionViewSource { Source = soundList };
        ((ListCollectionView)soundSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю вью шаблонов подтверждения
        var acknowledgementSource = new CollectionViewSource { Source = acknowledgementList };
        ((ListCollectionView)acknowledgementSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю вью перходов во времени
        var timePeriodSource = new CollectionViewSource { Source = timePeriodList };
        ((ListCollectionView)timePeriodSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю вью выходов
        var outputSource = new CollectionViewSource { Source = outputList };
        ((ListCollectionView)outputSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю вью входов
        var inputSource = new CollectionViewSource { Source = inputList };
        ((ListCollectionView)inputSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю вью шаблонов маршрутизации
        var routingTemplatesSource = new CollectionViewSource { Source = routingTemplatesList };
        ((ListCollectionView)routingTemplatesSource.View).CustomSort = new ByNameWithParentSorter();

        //Создаю команды телеметрии, которые можно выполнить
        var hotCommandsSource = new CollectionViewSource { Source = hotCommandsList };
        ((ListCollectionView)hotCommandsSource.View).CustomSort = new ByNameWithParentSorter();

        // Must run before the Add calls, because the composite collections they fill are created
        // by the XAML.
        InitializeComponent();

        AcknowledgementComboSource.Add(new CollectionContainer { Collection = acknowledgementSource.View });
        PlaySoundComboSource.Add(new CollectionContainer { Collection = soundSource.View });
        AlarmTimePeriodSource.Add(new CollectionContainer { Collection = timePeriodSource.View });
        OutputComboSource.Add(new CollectionContainer { Collection = outputSource.View });
        // The output and input command lists are added as they are, without a sorted view, so they
        // keep the order they were given in.
        OutputCommandComboSource.Add(new CollectionContainer { Collection = outputCommands });
        // One time-period view feeds the alarm, output and input period sources, so all three
        // share the same sorted view.
        OutputTimePeriodSource.Add(new CollectionContainer { Collection = timePeriodSource.View });
        InputComboSource.Add(new CollectionContainer { Collection = inputSource.View });
        InputTimePeriodSource.Add(new CollectionContainer { Collection = timePeriodSource.View });
        InputCommandComboSource.Add(new CollectionContainer { Collection = inputCommands });
        RoutingTemplateComboSource.Add(new CollectionContainer { Collection = routingTemplatesSource.View });
        HotCommandComboSource.Add(new CollectionContainer { Collection = hotCommandsSource.View });
    }

    private void ViewButton_Clicked(object? sender, RoutedEventArgs? e)
    {
        // The result is null when nothing is selected or the row is not an AlarmEventDefinition,
        // and DialogResult is then false.
        SelectedDefinition = ListGrid.SelectedItem as AlarmEventDefinition;

        DialogResult = SelectedDefinition != null;
        Close();
    }

    private void CloseButton_Clicked(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        // The View button is enabled only when the grid shows rows; selecting row 0 gives it a
        // target without a click.
        ViewButton.IsEnabled = ListGrid.VisibleItems.Count > 0;

        if (ViewButton.IsEnabled)
        {
            ListGrid.SelectItem(0);
        }
    }

    public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
    {
        // Each child is tested and, if it does not match, searched before its next sibling, so a
        // deep match under an earlier child wins over a later sibling. The result is null when
        // nothing matches.
        for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
        {
            DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
            if (child != null && child is T) return (T)child;

            if (child == null)
            {
                continue;
            }

            T childItem = FindVisualChild<T>(child);
            if (childItem != null) return childItem;
        }
        return null;
    }

    private void ListGrid_MouseDoubleClick(object? sender, RowDoubleClickEventArgs e)
    {
        // A double-click takes the same path as the View button, with null arguments, since those
        // are not read.
        ViewButton_Clicked(null, null);
    }
}
