/*
 * Backs a WPF settings panel for a cards view and supplies the lists its XAML binds to. The
 * constructor fills those lists before InitializeComponent. Loading inside a parent tree form
 * saves that form's state and disables its vertical scrolling, and unloading restores both.
 * Validate checks two text bindings.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;


namespace GalleLin.Ultra.UI.Settings;


public partial class CardsViewConfig : UserControl, IValidateForm, IUIType
{
    private ITreeForm? form;

    private TreeFormState? state;

    private readonly GlobalData globalData;

    public List<UniversalItem<int>> CardsSource { get; private set; }

    public List<UniversalItem<int>> AccessLevelsSource { get; private set; }

    public CollectionViewSource TenantListSource { get; private set; }
    public CollectionViewSource CustomFieldSource { get; private set; }

    public CardsViewConfig(GlobalData globalData)
	{
        this.globalData = globalData;

        TenantListSource = new CollectionViewSource();
        CustomFieldSource = new CollectionViewSource();

        CardsSource = new List<UniversalItem<int>>();
        // Three fixed entries, values 1 to 3, labelled "Card 1" to "Card 3".
        for (var i = 1; i <= 3; i++)
        {
            CardsSource.Add(new UniversalItem<int>(i, $"Card {i}"));
        }

        AccessLevelsSource = new List<UniversalItem<int>>();

        // Values run 200 to 209; for i = 0 the value is 200 and the label ends with
        // "(_AccessLevel_1_)".
        for (var i = 0; i < 10; i++)
        {
            // Needs at least ten AccessLevel labels. An empty label makes RemoveLastSymbol throw.
            AccessLevelsSource.Add(new UniversalItem<int>(200 + i, RemoveLastSymbol(globalData.CardholderFormLabelFields.AccessLevel[i]) + $" (_AccessLevel_{i + 1}_)"));
        }

        // Runs after the lists are filled, so the XAML bindings see them complete.
        InitializeComponent();
    }
    private string RemoveLastSymbol(string input)
    {
        return input.Remove(input.Length - 1, 1);
    }
    public Visibility TenantVisibility
    {
        get
        {
            // A null license or feature list collapses the tenant UI, as does a missing or
            // disabled Multitenancy feature.
            return globalData.License?.OptionalFeatures?.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Multitenancy) == true ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public UIInterface UIType => UIInterface.CardsViewConfig;

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        this.form = this.FindParent<ITreeForm>();

        if (this.form == null)
        {
            // With no parent form, state stays null, so Unloaded restores nothing.
            return;
        }

        this.state = this.form.SaveAndSetFormState(Visibility.Visible);
        this.form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

        this.form.ShowHideButtons(this);
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        if (this.form != null && this.state != null)
        {
            this.form.RestoreFormState(this.state);
            this.form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
    }

    public bool Validate()
    {
        bool valid = true;

        var nameBoxExp = this.NameBox.GetBindingExpression(TextEdit.TextProperty);
        // Pushes the current text to the source so its validation runs now.
        nameBoxExp.UpdateSource();
        if (nameBoxExp.HasError)
        {
            valid = false;
        }

        // Both boxes are always checked, so both can show their errors at once.
        var viewBoxExp = this.ViewNameBox.GetBindingExpression(TextEdit.TextProperty);
        viewBoxExp.UpdateSource();
        if (viewBoxExp.HasError)
        {
            valid = false;
        }

        return valid;
    }

}
