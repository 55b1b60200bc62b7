using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    /// <summary>
    /// Edits one database backup schedule (a DatabaseBackupSchedule); BackupDatabaseCache loads,
    /// saves and deletes them.
    /// </summary>
    public partial class DatabaseBackup : UserControl, IValidateForm, IUIType
    {
        public UIInterface UIType => UIInterface.DatabaseBackup;

        public DatabaseBackup()
        {
            InitializeComponent();
        }

        public bool Validate()
        {
            bool retVal = true;

            BindingExpression textBinding = ScheduleNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Pushes the name now, so an untouched name is still validated.
            textBinding.UpdateSource();
            if (textBinding.HasError)
            {
                retVal = false;
            }

            retVal &= ScheduleCtl.Validate();
            return retVal;
        }
    }
}
