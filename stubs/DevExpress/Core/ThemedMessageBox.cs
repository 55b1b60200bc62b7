// Stand-in for DevExpress.Xpf.Core.ThemedMessageBox and ThemedMessageBoxParameters: shows the standard WPF
// message box (owner, icon and default button as given). Button glyphs and rich content are not drawn.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class ThemedMessageBoxParameters
    {
        public ThemedMessageBoxParameters(MessageBoxImage image = MessageBoxImage.None, bool showButtonGlyphs = true)
        {
            Image = image;
        }

        /// <summary>With initializeWithDefaultOwner the box is owned by the application's active window unless Owner is set.</summary>
        public ThemedMessageBoxParameters(MessageBoxImage? icon, bool initializeWithDefaultOwner = true, bool richContent = false)
        {
            Image = icon ?? MessageBoxImage.None;
            InitializeWithDefaultOwner = initializeWithDefaultOwner;
        }

        internal MessageBoxImage Image { get; }

        internal bool InitializeWithDefaultOwner { get; }

        public Window Owner { get; set; }

        public bool ShowActivated { get; set; }

        public bool AllowTextSelection { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }
    }

    /// <summary>
    /// The callers name the arguments in several ways (title or caption, text or messageBoxText, and so on);
    /// each overload takes one way of naming, and all show the same box.
    /// </summary>
    public static class ThemedMessageBox
    {
        public static MessageBoxResult Show(string title, string messageBoxText, MessageBoxButton button, MessageBoxResult defaultResult, ThemedMessageBoxParameters parameters)
        {
            return ShowBox(title, messageBoxText, button, defaultResult, parameters);
        }

        public static MessageBoxResult Show(string title, string text, MessageBoxButton messageBoxButtons, MessageBoxResult? defaultButton = null, ThemedMessageBoxParameters parameters = null, MessageBoxResult? defaultResult = null)
        {
            return ShowBox(title, text, messageBoxButtons, defaultButton ?? defaultResult ?? MessageBoxResult.None, parameters);
        }

        /// <summary>icon here is the default button's result.</summary>
        public static MessageBoxResult Show(string messageBoxText, MessageBoxButton button, ThemedMessageBoxParameters parameters, string caption = null, string title = null, MessageBoxResult? defaultResult = null, MessageBoxResult? icon = null)
        {
            return ShowBox(caption ?? title, messageBoxText, button, defaultResult ?? icon ?? MessageBoxResult.None, parameters);
        }

        private static MessageBoxResult ShowBox(string caption, string messageBoxText, MessageBoxButton button, MessageBoxResult defaultResult, ThemedMessageBoxParameters parameters)
        {
            MessageBoxImage image = parameters?.Image ?? MessageBoxImage.None;
            Window owner = parameters?.Owner;
            if (owner == null && parameters?.InitializeWithDefaultOwner == true)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.IsActive)
                        owner = window;
                }
            }
            return owner != null
                ? MessageBox.Show(owner, messageBoxText, caption, button, image, defaultResult)
                : MessageBox.Show(messageBoxText, caption, button, image, defaultResult);
        }
    }
}
