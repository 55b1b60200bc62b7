/*
 * Attached properties and a class-wide Help command binding on every FrameworkElement open the
 * application's CHM help file. The static constructor registers the properties and the binding.
 * CanExecute enables Help for any FrameworkElement sender, because FindFilename falls back to a
 * default name. Executed launches hh.exe on the help file and jumps to the help topic of the tree
 * item selected in the active docked panel, when there is one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    public static class HelpProvider
    {
        public static readonly DependencyProperty FilenameProperty;
        public static readonly DependencyProperty KeywordProperty;
        public static readonly DependencyProperty TopicIdProperty;

        static HelpProvider()
        {
            FilenameProperty = DependencyProperty.RegisterAttached("Filename", typeof(string), typeof(HelpProvider), null);
            KeywordProperty = DependencyProperty.RegisterAttached("Keyword", typeof(string), typeof(HelpProvider), null);
            TopicIdProperty = DependencyProperty.RegisterAttached("TopicId", typeof(string), typeof(HelpProvider), null);
            
            // A class command binding applies to FrameworkElement and every derived type, so
            // ApplicationCommands.Help, bound to F1 by default, reaches these handlers from any
            // element.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new System.Windows.Input.CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        public static string GetFilename(DependencyObject d)
        {
            return (string)d.GetValue(FilenameProperty);
        }

        public static void SetFilename(DependencyObject d, string value)
        {            
            d.SetValue(FilenameProperty, value);
        }

        public static string GetKeyword(DependencyObject d)
        {
            // Returns an empty string, never null, when the object is null or the value is unset
            // or not a string.
            return (d == null ? null : d.GetValue(KeywordProperty) as string) ?? string.Empty;
        }

        public static void SetKeyword(DependencyObject d, string value)
        {
            d.SetValue(KeywordProperty, value);
        }

        /// <summary>
        /// Reads the topic from the UI rather than from TopicIdProperty, through the main window,
        /// its active dock item, and that panel's tree form; any missing step or exception gives an
        /// empty string.
        /// </summary>
        public static string GetTopicId()
        {
            try
            {
                IMainWindow mainWindow = System.Windows.Application.Current.MainWindow as IMainWindow;
                if (mainWindow != null)
                {
                    DevExpress.Xpf.Docking.LayoutPanel panel = mainWindow.DockManager.ActiveDockItem as DevExpress.Xpf.Docking.LayoutPanel;
                    if (panel != null)
                    {
                        ITreeForm treeForm2 = panel.Content as ITreeForm;
                        if (treeForm2 is ITreeForm treeForm)
                        {
                            TreeFormElement tfe = treeForm.RootTreeSelectedItem;
                            return tfe == null ? String.Empty : tfe.HelpTopicId ?? String.Empty;
                        }
                    }
                }
            }
            catch { }

            return String.Empty;
        }

        public static void SetTopicId(DependencyObject d, string value)
        {
            d.SetValue(TopicIdProperty, value);
        }

        private static void CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            FrameworkElement senderAsFE = sender as FrameworkElement;
            // FindFilename never returns an empty string for a non-null sender, so this
            // effectively checks only that the sender is a FrameworkElement.
            if (senderAsFE != null && !string.IsNullOrEmpty(FindFilename(senderAsFE)))
            {
                args.CanExecute = true;
            }
        }

        private static void Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            string keyword = GetKeyword(args.OriginalSource as DependencyObject);
            string topicId = GetTopicId();

            // Any failure to start the help viewer is swallowed, and nothing is shown to the user.
            try
            {
                //Added this to support Windows 10, without this search did not work
                string helpReader = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "hh.exe");
                // The file is always taken from the application base directory; the Filename found
                // by FindFilename does not affect which file opens.
                string helpFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Millennium Ultra.chm");

                // With topicId "42", the arguments become "-mapid 42 ms-its:" followed by the full
                // path, which opens that mapped topic; otherwise only the path is passed.
                if (!string.IsNullOrEmpty(topicId))
                    helpFile = "-mapid " + topicId + " ms-its:" + helpFile ;


                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = helpReader,
                    Arguments = helpFile
                };

                // Disposing the Process object releases only its handle; the started hh.exe keeps
                // running.
                using (Process process = new Process())
                {
                    process.StartInfo = psi;
                    process.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// Walks up the visual tree until an element has a non-empty Filename; past the root,
        /// GetParent yields null and the default file name is returned.
        /// </summary>
        private static string FindFilename(DependencyObject sender)
        {
            if (sender != null)
            {
                string filename = GetFilename(sender);
                if (!string.IsNullOrEmpty(filename))
                    return filename;

                return FindFilename(VisualTreeHelper.GetParent(sender));
            }
            return "Millennium Ultra.chm";
        }
    }
}
