using System.Windows;

namespace GalleLin.Ultra.ViewModels
{
    /// <summary>
    /// The items list's visibility and width, kept by SaveAndSetFormState for RestoreFormState.
    /// </summary>
    public class TreeFormState
    {
        public Visibility ItemsVisibility { get; set; }
        public GridLength ItemsWidth { get; set; }
    }
}
