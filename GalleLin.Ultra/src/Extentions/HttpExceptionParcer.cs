/*
 * Turns an exception from a server request into an error dialog owned by the window of a given
 * element. The Exception overload forwards to the UIElement overload. That overload moves itself
 * onto the element's dispatcher thread, finds the owning window and picks the message by exception
 * type. A JSON error body is reduced to its first Error entry by ParseJsonMessage, and a
 * session-expired error runs the application's Logout command instead of showing a dialog.
 */
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Core;
using System;
using System.Net;
using System.Net.Http;
using System.Windows;
using GalleLin.Common;
using System.Windows.Input;

namespace GalleLin.Ultra.Extentions
{
    public static class HttpExceptionParcer
    {
        /// <summary>
        /// Generic text shown for an unrecognised exception type or an ExecutionException not
        /// marked visible to the user.
        /// </summary>
        private static String ServerErrorMessage = "Wrong server response." + Environment.NewLine + "Check server Url or see server logs";
        /// <summary>
        /// Appended to an HttpRequestException message when there is no WebException inner
        /// exception.
        /// </summary>
        private static String CheckUrl = Environment.NewLine + "Check server Url";
        /// <summary>
        /// The same, called on the exception with the owner element (some caches call it so).
        /// </summary>
        public static void RequestErrorParce(this Exception ex, UIElement owner, string Message = null)
        {
            owner.RequestErrorParce(ex, Message);
        }

        public static void RequestErrorParce(this UIElement owner, Exception ex, string Message = null)
        {
            // Cancelled requests, including TaskCanceledException, which derives from
            // OperationCanceledException, end here without any dialog.
            if (ex is OperationCanceledException)
            {
                return;
            }

            // When called off the UI thread, the method queues itself on the element's dispatcher
            // and returns at once, so the dialog appears later and the caller is not blocked.
            if (!owner.Dispatcher.CheckAccess())
            {
                owner.Dispatcher.BeginInvoke(() => { owner.RequestErrorParce(ex, Message); });
                return;
            }

            Window owner_window;
            if(owner is Window)
            {
                owner_window = (Window)owner;
            }
            else
            {
                // Window.GetWindow gives null for an element that is not inside a window, and then
                // nothing is shown at all.
                owner_window = Window.GetWindow(owner);
            }

            if (owner_window == null)
            {
                return;
            }

            if (ex is UriFormatException)
            {
                // A caller-supplied Message replaces ex.Message here and in the other branches
                // that show exception text; the dialogs that show ServerErrorMessage ignore it.
                ThemedMessageBox.Show(owner_window.Title, Message ?? ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = owner_window,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            }
            else if (ex is ExecutionException)
            {
                if(((ExecutionException)ex).IsVisibleToUser)
                {
                    // The match is exact and case-sensitive, and any other wording falls through
                    // to the dialog. The Logout command is looked up in application resources and
                    // run against the main window; if that resource is missing or is not a
                    // RoutedCommand, nothing is shown.
                    if(ex.Message.Equals("Your session has expired."))
                    {
                        (Application.Current.Resources["Logout"] as RoutedCommand)?.Execute(ex.Message, Application.Current.MainWindow);
                    }
                    else
                    {
                        // For example, {"Error":["Name is taken"]} is shown as Name is taken,
                        // while plain text is shown as given.
                        ThemedMessageBox.Show(owner_window.Title, ParseJsonMessage(Message ?? ex.Message), MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                        {
                            Owner = owner_window,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    }
                }
                else
                {
                    // An ExecutionException not marked visible shows only the generic text, not
                    // the server's own message.
                    ThemedMessageBox.Show(owner_window.Title, ServerErrorMessage, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = owner_window,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                }
            }
            else if (ex is HttpRequestException)
            {
                // When a WebException is inside, its message is added on a second line after the
                // main text.
                if (ex.InnerException is WebException)
                {
                    ThemedMessageBox.Show(owner_window.Title, (Message ?? ex.Message) + Environment.NewLine + ex.InnerException.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = owner_window,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                }
                else
                {
                    ThemedMessageBox.Show(owner_window.Title, (Message ?? ex.Message) + CheckUrl, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    {
                        Owner = owner_window,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                }
            }
            else
            {
                ThemedMessageBox.Show(owner_window.Title, ServerErrorMessage, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                {
                    Owner = owner_window,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            }
        }

        /// <summary>
        /// Returns the first element of a top-level Error array when Message is a JSON object
        /// holding one; otherwise returns Message, trimmed unless it is blank.
        /// </summary>
        static string ParseJsonMessage(string Message)
        {
            if(string.IsNullOrWhiteSpace(Message))
            {
                return Message;
            }
            Message = Message.Trim();
            if((Message.StartsWith("{") && Message.EndsWith("}")) || (Message.StartsWith("[") && Message.EndsWith("]")))
            {
                try
                {
                    // A missing Error key gives null and falls to the plain branch. A top-level
                    // JSON array throws on the string index, and that is caught below.
                    var json_message = JToken.Parse(Message)["Error"];
                    // An empty Error array throws on [0] and is caught below. A first element that
                    // is not a string, such as a number, makes the as cast null, and the whole
                    // trimmed message is returned.
                    if ((json_message is JArray) && (json_message as JArray)[0] is JValue)
                    {
                        return ((json_message as JArray)[0] as JValue).Value as string ?? Message;
                    }
                    else
                    {
                        return Message;
                    }
                }
                catch
                {
                    return Message;
                }
            }
            else
            {
                return Message;
            }
        }
    }
}
