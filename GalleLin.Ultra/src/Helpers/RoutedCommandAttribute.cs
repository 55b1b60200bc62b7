namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// Names the application resource (a RoutedCommand) that opens the window an OpenedWindowTypes value
    /// stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RoutedCommandAttribute : Attribute
    {
        public RoutedCommandAttribute(string routedCommand)
        {
            RoutedCommand = routedCommand;
        }

        public string RoutedCommand { get; }
    }
}
