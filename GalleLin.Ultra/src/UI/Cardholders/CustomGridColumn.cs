using System.Windows.Controls;
using System.Windows;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// This class creates datagrid column based on a data template
    /// In doing so we have loose control over eventing etc.
    /// </summary>
    public class CustomGridColumn : DataGridBoundColumn
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the CellTemplate
        /// Remember only when working with templates should this component be used
        /// </summary>
        public DataTemplate CellTemplate
        {
            get
            {
                return (DataTemplate)GetValue(CellTemplateProperty);
            }
            set
            {
                SetValue(CellTemplateProperty, value);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Cells are shown through a ContentPresenter whose content is the column's Binding and
        /// whose look comes from CellTemplate; with no CellTemplate set the bound value is shown
        /// with default content presentation.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var presenter = new ContentPresenter();
            // The column's Binding is applied to Content, so the template's DataContext is the
            // bound value rather than the whole row.
            presenter.SetBinding(ContentPresenter.ContentProperty, Binding);
            presenter.ContentTemplate = CellTemplate;
            return presenter;
        }

        /// <summary>
        /// Editing reuses the display element, so the template alone decides whether a cell can be
        /// edited; the grid gets no separate editor.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }

        #endregion

        #region Public Static Dependecy Properties

        /// <summary>
        /// Dependency property.  
        /// Used to define in XAML the template name defined in our resources
        /// </summary>
        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GalleLin.Ultra.UI.Cardholders.CustomGridColumn), null);

        #endregion
    }
}
