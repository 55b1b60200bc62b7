using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Extentions
{
    /// <summary>
    /// The main window's documents and child windows. A document panel is named after its window
    /// type (plus "__n" for a further category of a tree form), so an open one is found and brought
    /// forward instead of opened twice; a child window keeps its type in Tag.
    /// </summary>
    public static class WindowExtention
    {
        public static IMainWindow GetMainWindow(this DependencyObject element)
        {
            return (element is null ? null : Window.GetWindow(element) as IMainWindow) ?? Application.Current.MainWindow as IMainWindow;
        }

        /// <summary>
        /// The open panel of the window type, or null.
        /// </summary>
        public static LayoutPanel FindLayout(this IMainWindow mainWindow, OpenedWindowTypes windowType)
        {
            return mainWindow.DockManager.GetItems().OfType<LayoutPanel>()
                .FirstOrDefault(x => x.Name == windowType.ToString() || x.Name.StartsWith($"{windowType}__"));
        }

        /// <summary>
        /// Brings the open document of the window type forward and opens the object in it; null when
        /// no such document is open.
        /// </summary>
        public static async Task<LayoutPanel> ShowLayoutDocument(this IMainWindow mainWindow, OpenedWindowTypes windowType, ObjectToOpen openTo = null)
        {
            var panel = mainWindow.FindLayout(windowType);
            if (panel == null)
            {
                return null;
            }
            panel.IsActive = true;
            if (openTo != null && panel.Content is IOpenObject openObject)
            {
                await openObject.OpenObject(openTo);
            }
            return panel;
        }

        /// <summary>
        /// Opens a tree form document of one category.
        /// </summary>
        public static Task<LayoutPanel> ShowLayoutDocument(this IMainWindow mainWindow, TreeFormElement element, OpenedWindowTypes windowType, ObjectToOpen openTo = null)
        {
            return mainWindow.ShowLayoutDocument(new List<TreeFormElement>() { element }, windowType, openTo, 0);
        }

        /// <summary>
        /// Opens a tree form document of several categories, on the selected one.
        /// </summary>
        public static Task<LayoutPanel> ShowLayoutDocument(this IMainWindow mainWindow, List<TreeFormElement> elements, OpenedWindowTypes windowType, ObjectToOpen openTo, int selectedItem)
        {
            var treeForm = mainWindow.GetTreeForm(elements, windowType, selectedItem);
            var element = elements[Math.Clamp(selectedItem, 0, elements.Count - 1)];
            return mainWindow.ShowLayoutDocument((UIElement)treeForm, windowType, element.Image, openTo, false, element.WindowTitle ?? element.Name);
        }

        /// <summary>
        /// Adds a document with the content and makes it the active one.
        /// </summary>
        public static async Task<LayoutPanel> ShowLayoutDocument(this IMainWindow mainWindow, UIElement content, OpenedWindowTypes windowType, ImageSource captionImage, ObjectToOpen openTo = null, bool useCaptionImageStyle = false, string caption = null)
        {
            var panel = new DocumentPanel()
            {
                Name = windowType.ToString(),
                Caption = caption ?? AttributeHelper.GetDescriptionAttribute(windowType),
                CaptionImage = captionImage,
                Content = content,
            };
            if (useCaptionImageStyle)
            {
                panel.CaptionImageStyle = Application.Current.Resources["CaptionImage"] as Style;
            }
            mainWindow.DockManager.Items.Add(panel);
            panel.IsActive = true;
            if (openTo != null && content is IOpenObject openObject)
            {
                await openObject.OpenObject(openTo);
            }
            return panel;
        }

        /// <summary>
        /// Shows the content in a floating panel of its own.
        /// </summary>
        public static Task ShowAnchorableFloatDocument(this IMainWindow mainWindow, string title, UIElement content, string name, ImageSource captionImage)
        {
            var panel = new LayoutPanel()
            {
                Name = name,
                Caption = title,
                CaptionImage = captionImage,
                Content = content,
            };
            mainWindow.DockManager.Items.Add(panel);
            mainWindow.DockManager.DockController.Float(panel);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A tree form for the categories, showing the selected one; the category list is shown only
        /// when there is more than one.
        /// </summary>
        public static ITreeForm GetTreeForm(this IMainWindow mainWindow, TreeFormElement element, OpenedWindowTypes windowType)
        {
            return mainWindow.GetTreeForm(new List<TreeFormElement>() { element }, windowType, 0);
        }

        public static ITreeForm GetTreeForm(this IMainWindow mainWindow, List<TreeFormElement> elements, OpenedWindowTypes windowType, int selectedItem)
        {
            var treeForm = ((App)Application.Current).serviceProvider.GetRequiredService<ITreeForm>();
            treeForm.WindowType = windowType;
            treeForm.RootTreeFormListControl.ItemsSource = elements;
            treeForm.ChangeListControlVisibility(elements.Count > 1 ? Visibility.Visible : Visibility.Collapsed);
            treeForm.RootTreeSelectedItem = elements[Math.Clamp(selectedItem, 0, elements.Count - 1)];
            return treeForm;
        }

        /// <summary>
        /// The open child window of the type; null when there is none.
        /// </summary>
        public static Window FindWindow(this Window owner, OpenedWindowTypes windowType)
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(x => OpenedWindowType(x) == windowType);
        }

        /// <summary>
        /// Brings the open child window of the type forward; null when there is none.
        /// </summary>
        public static async Task<Window> ShowChildIfExists(this Window owner, OpenedWindowTypes windowType, ObjectToOpen openTo = null)
        {
            var window = owner.FindWindow(windowType);
            if (window == null)
            {
                return null;
            }
            window.Activate();
            if (openTo != null && window is IOpenObject openObject)
            {
                await openObject.OpenObject(openTo);
            }
            return window;
        }

        /// <summary>
        /// Shows a child window of the owner (the main window), marked with its type.
        /// </summary>
        public static async Task ShowChild(this Window owner, Window child, OpenedWindowTypes windowType, ObjectToOpen openTo = null)
        {
            child.Tag = windowType;
            child.Owner = owner;
            child.Show();
            if (openTo != null && child is IOpenObject openObject)
            {
                await openObject.OpenObject(openTo);
            }
        }

        /// <summary>
        /// Opens the address (a web page or file) with the program the system has for it.
        /// </summary>
        public static void ProcessStart(this object caller, string address)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address) { UseShellExecute = true });
        }

        /// <summary>
        /// Tells the operator why the record cannot be saved.
        /// </summary>
        public static void ShowValidationMessage(this FrameworkElement element, string title, string message)
        {
            var owner = Window.GetWindow(element);
            DevExpress.Xpf.Core.ThemedMessageBox.Show(title, message, MessageBoxButton.OK, MessageBoxResult.OK,
                new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = owner, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }

        /// <summary>
        /// Sends a hardware command from a screen; a failure is shown to the operator.
        /// </summary>
        public static async Task SendCommandAsync(this FrameworkElement element, CommandMessage message)
        {
            try
            {
                var operatorCommands = ((App)Application.Current).serviceProvider.GetRequiredService<Interfaces.ServerClient.Common.IOperatorCommands>();
                await operatorCommands.SendOperatorCommand(message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                element.RequestErrorParce(ex);
            }
        }

        public static bool? ShowChildModal(this Window owner, Window child)
        {
            child.Owner = owner;
            return child.ShowDialog();
        }

        /// <summary>
        /// The type a child window was shown as (Undefined for other windows).
        /// </summary>
        public static OpenedWindowTypes OpenedWindowType(this Window window)
        {
            return window.Tag is OpenedWindowTypes type ? type : OpenedWindowTypes.Undefined;
        }
    }
}
