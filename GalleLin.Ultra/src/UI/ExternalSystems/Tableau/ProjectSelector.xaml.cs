using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau
{
    /// <summary>
    /// Picks one of the Tableau server's projects (the Tableau settings screen fills the list and
    /// preselects the first).
    /// </summary>
    public partial class ProjectSelector : ThemedWindow
    {
        public static readonly DependencyProperty SelectedProjectProperty =
            DependencyProperty.Register(nameof(SelectedProject), typeof(string), typeof(ProjectSelector), new PropertyMetadata(null));

        public CollectionViewSource ProjectsSource { get; } = new CollectionViewSource();

        public string SelectedProject
        {
            get { return (string)GetValue(SelectedProjectProperty); }
            set { SetValue(SelectedProjectProperty, value); }
        }

        public ProjectSelector()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
