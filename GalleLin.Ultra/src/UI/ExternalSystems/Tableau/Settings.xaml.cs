/*
 * A WPF settings panel for a Tableau connection, hosted inside an ITreeForm. When it loads, it
 * hides the host's delete button, new button and list controls. Validate and both network buttons
 * force each bound editor to push its text to the source, then read the binding errors. The
 * project and credential buttons build a TableauAccount from the DataContext and pass it to the
 * TableauSettingsCache of the tree element that is selected in the host. The results appear in
 * message boxes, and the values chosen in the URL-parser and project-selector dialogs are written
 * into TableauSettingsData.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Web;
using Serilog;
using GalleLin.ExTasks.Tableau;
using GalleLin.ExTasks.Tableau.Common;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : UserControl, IGetDataContext, IUIType, IValidateForm
    {
        /// <summary>
        /// Dialog results are written here. If it is null, those results are dropped, and
        /// GetDataContext returns a new empty TableauSettings instead.
        /// </summary>
        public TableauSettings TableauSettingsData { get; set; }

        public Common.UIInterface UIType => Common.UIInterface.TableauSettings;
        public Settings() => InitializeComponent();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The designer has no hosting form, so the lookup and button changes are skipped
            // there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            var tmpParent = this.FindParent<ITreeForm>();
            // Outside an ITreeForm the host buttons are left as they are.
            if (tmpParent == null)
                return;

            tmpParent.ShowHideButtons(this);
            // These assignments run after ShowHideButtons, so the delete and new buttons end up
            // collapsed whatever that call set.
            tmpParent.DeleteButtonControl.Visibility = Visibility.Collapsed;
            tmpParent.NewButtonControl.Visibility = Visibility.Collapsed;
            tmpParent.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
        }

        public BaseHardwareClass GetDataContext()
        {
            // Never returns null. When no settings were assigned, the caller gets a fresh
            // TableauSettings.
            return TableauSettingsData ?? new TableauSettings();
        }

        public bool Validate()
        {
            bool tmpResult = true;
            // UpdateSource pushes the typed text into the bound property right now, so HasError
            // reflects the current input rather than the last committed value.
            var tmpValidationResult = ServerAddress.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            // The result is combined with &= instead of returning early, so every editor still
            // gets its source updated and can show its own error.
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = SiteName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Login.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Password.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = ProjectName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            // Returns true only when none of the five editors reports a binding error.
            return tmpResult;
        }

        private void ParseButton_Click(object sender, RoutedEventArgs e)
        {
            var tmpOwner = Window.GetWindow(this);

            var tmpWindow = new UrlParser { Owner = tmpOwner, WindowStartupLocation = WindowStartupLocation.CenterOwner  };
            // Only an explicit true result applies the parsed values. Cancelling or closing the
            // dialog leaves the settings unchanged.
            if (WindowExtention.ShowChildModal(tmpOwner, tmpWindow) == true)
            {
                if (TableauSettingsData != null )
                {
                    // Only the server address and site name come from the parser. Login, password
                    // and project name are kept.
                    TableauSettingsData.ServerAddress = tmpWindow.ServerHost;
                    TableauSettingsData.SiteName = tmpWindow.SiteName;
                }
            }
        }

        /// <summary>
        /// Asks the server for its project list and lets the user pick one into ProjectName.
        /// </summary>
        private async void ProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // This check matches Validate but leaves out ProjectName, the field this button fills
            // in, so an empty project does not block the lookup.
            bool tmpResult = true;
            var tmpValidationResult = ServerAddress.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = SiteName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Login.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Password.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            if (tmpResult == false)
                return;

            var tmpParent = this.FindParent<ITreeForm>();
            if (tmpParent == null)
                return;

            // The cache belongs to the tree element selected in the host's list. Each null or
            // wrong-type case from here on ends the handler silently, with no message.
            var tmpListTreeObject = tmpParent.RootTreeFormListControl.SelectedItem as TreeFormElement;
            if (tmpListTreeObject == null || tmpListTreeObject.Cache == null)
                return;

            var tmpCache = tmpListTreeObject.Cache as TableauSettingsCache;
            if ( tmpCache == null)
                return;

            // The account values come from the DataContext, not from TableauSettingsData, although
            // the chosen project is written to the latter.
            var tmpData = this.DataContext as TableauSettings;
            if (tmpData == null)
                return;

            // Awaiting keeps the UI responsive, and execution resumes on the UI thread to show the
            // dialogs.
            var response = await tmpCache.GetProjectList(tmpParent, new TableauAccount { Login = tmpData.Login, Password = tmpData.Password, ServerAddress = tmpData.ServerAddress, SiteName = tmpData.SiteName });

            // A null response is reported as the server not answering.
            if (response == null)
            {
                ThemedMessageBox.Show(title: "tableau settings", messageBoxText: "Tableau server does not response", button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Stop) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // On failure, the response Message is shown to the user as the error text.
            if (response.IsSuccess == false)
            {
                ThemedMessageBox.Show(title: "tableau settings", messageBoxText: response.Message, button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Stop) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // On success, the same Message holds the project names joined by "##,##".
            // RemoveEmptyEntries drops blank pieces, so "Sales##,####,##HR" becomes ["Sales",
            // "HR"].
            var tmpProjectList = response.Message.Split("##,##", StringSplitOptions.RemoveEmptyEntries);
            // An empty Message, or one made only of separators, produces zero names.
            if (tmpProjectList.Length == 0)
            {
                ThemedMessageBox.Show(title: "tableau settings", messageBoxText: "Tableau server return empty project list", button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Stop) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            var tmpOwner = Window.GetWindow(this);

            var tmpWindow = new ProjectSelector();
            tmpWindow.ProjectsSource.Source = new ObservableCollection<string>(tmpProjectList);
            // The first project is preselected. Index 0 exists because of the length check above.
            tmpWindow.SelectedProject = tmpProjectList[0];

            tmpWindow.Owner = tmpOwner;
            tmpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            
            // Only a confirmed selection overwrites ProjectName. Cancelling keeps the previous
            // value.
            if (WindowExtention.ShowChildModal(tmpOwner, tmpWindow) == true)
            {
                if (TableauSettingsData != null )
                {
                    TableauSettingsData.ProjectName = tmpWindow.SelectedProject;
                }
            }
        }

        /// <summary>
        /// Checks the four connection fields and lookups the same way as the project button, then
        /// asks the cache to verify the credentials.
        /// </summary>
        private async void ValidateButton_Click(object sender, RoutedEventArgs e)
        {
            bool tmpResult = true;
            var tmpValidationResult = ServerAddress.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = SiteName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Login.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            tmpValidationResult = Password.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            tmpValidationResult.UpdateSource();
            tmpResult &= !tmpValidationResult.HasError;

            if (tmpResult == false)
                return;

            var tmpParent = this.FindParent<ITreeForm>();
            if (tmpParent == null)
                return;

            var tmpListTreeObject = tmpParent.RootTreeFormListControl.SelectedItem as TreeFormElement;
            if (tmpListTreeObject == null || tmpListTreeObject.Cache == null)
                return;

            var tmpCache = tmpListTreeObject.Cache as TableauSettingsCache;
            if (tmpCache == null)
                return;

            var tmpData = this.DataContext as TableauSettings;
            if (tmpData == null)
                return;

            // The account is built from the DataContext, so it reflects the text that UpdateSource
            // just pushed, provided the DataContext is the bound object.
            var response = await tmpCache.ValidateCredentional(tmpParent, new TableauAccount { Login = tmpData.Login, Password = tmpData.Password, ServerAddress = tmpData.ServerAddress, SiteName = tmpData.SiteName });

            if (response == null)
            {
                ThemedMessageBox.Show(title: "tableau settings", messageBoxText: "Tableau server does not response", button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Stop) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // Unlike the project path, a failure here shows fixed warning text instead of the
            // response Message.
            if (response.IsSuccess == false)
            {
                ThemedMessageBox.Show(title: "tableau settings", messageBoxText: "Credential verification failed.", button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Warning) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // Reached only for a non-null response with IsSuccess true. Nothing is written back to
            // the settings.
            ThemedMessageBox.Show(title: "tableau settings", messageBoxText: "Credential successfully passed.", button: MessageBoxButton.OK, defaultResult: MessageBoxResult.OK,
                parameters: new ThemedMessageBoxParameters(image: MessageBoxImage.Information) { Owner = Window.GetWindow(tmpParent.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });


        }
    }
}
