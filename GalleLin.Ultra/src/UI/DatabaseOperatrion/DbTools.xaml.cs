/*
 * Shows the page for the database tool picked in the tree. When the data context changes to an
 * item whose ID maps to a tool type, it swaps in that tool's control, resolved from the service
 * provider. On load it hides the editing buttons of the tree form that hosts it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.DatabaseOperatrion.DbToolControls;

namespace GalleLin.Ultra.UI.DatabaseOperatrion;

public partial class DbTools : UserControl
{
    private readonly GlobalData globalData;
    private readonly IServiceProvider serviceProvider;

    public DbTools(GlobalData globalData, IServiceProvider serviceProvider)
    {
        this.globalData = globalData;
        this.serviceProvider = serviceProvider;
        InitializeComponent();
    }
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Data context values that are not IBaseClass leave the current content untouched.
        if (e.NewValue is IBaseClass baseClass)
        {
            // The ID is converted to DbToolsCache.DbToolsType; only InActiveCardsDelete has a
            // control here, so any other ID clears the content.
            if (Converter.ToEnum<DbToolsCache.DbToolsType>(baseClass.ID) == DbToolsCache.DbToolsType.InActiveCardsDelete)
            {
                // Reselecting the same tool keeps the control already shown instead of resolving
                // it again from the container.
                if (Content is DeleteInActiveCards)
                {
                    return;
                }

                Content = serviceProvider.GetRequiredService<DeleteInActiveCards>();
            }
            else
            {
                Content = null;
            }
        }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // If no ITreeForm parent is found, the buttons are left as they are.
        var form = this.FindParent<Interfaces.ITreeForm>();
        if (form == null) return;
        form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        form.CancelButtonControl.Visibility = Visibility.Collapsed;
        form.NewButtonControl.Visibility = Visibility.Collapsed;
        form.SaveButtonControl.Visibility = Visibility.Collapsed;
    }
}
