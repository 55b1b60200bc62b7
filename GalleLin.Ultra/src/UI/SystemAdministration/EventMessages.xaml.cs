using GalleLin.Common;
using System.Windows.Controls;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Edits one alarm message or acknowledge comment (an AlarmAckMessage); MainWindow opens it for
    /// both lists, AlarmAckMessagesCache loads and saves them.
    /// </summary>
    public partial class EventMessages : UserControl, IValidateForm, IUIType
    {
        public UIInterface UIType => UIInterface.EventAlarmMessages;

        public EventMessages()
        {
            InitializeComponent();
        }

        public bool Validate()
        {
            var nameBoxBindingExpression = MessageNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // Pushing the value forces the data-error check even when the field was never edited.
            nameBoxBindingExpression.UpdateSource();
            return !nameBoxBindingExpression.HasError;
        }
    }
}
