/*
 * Maps an enum member to a RoutedCommand: the member's RoutedCommandAttribute names an application
 * resource key, and the command stored under that key is returned.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalleLin.Ultra.Helpers;
using CommonHelp = GalleLin.Common.AttributeHelper;

namespace GalleLin.Ultra.Extentions
{
    public static class RoutedCommandHelper
    {
        public static RoutedCommand GetRoutedCommand(this Enum e)
        {
            // Each failing step returns null: no attribute, an empty key, a key missing from
            // Application.Current.Resources, or a resource that is not a RoutedCommand.
            if (CommonHelp.GetAttribute(typeof(RoutedCommandAttribute), e) is not RoutedCommandAttribute command)
            {
                return null;
            }
            string routedCommand = command.RoutedCommand;
            if (string.IsNullOrEmpty(routedCommand) || !Application.Current.Resources.Contains(routedCommand))
            {
                return null;
            }
            return Application.Current.Resources[routedCommand] as RoutedCommand;
        }
    }
}
