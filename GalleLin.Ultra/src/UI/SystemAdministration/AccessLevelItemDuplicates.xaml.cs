/*
 * Holds two unrelated pieces: a yes/no dialog whose buttons set DialogResult and close, and an
 * IComparer that sorts AccessLevelObject items by a label built from their type and name.
 */
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class AccessLevelItemDuplicates : ThemedWindow
    {
        public AccessLevelItemDuplicates()
        {
            InitializeComponent();
        }

        void YesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult lets the caller of ShowDialog read true; WPF allows this only
            // on a window opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        void NoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

    public class AccessLevelObjectSorter : System.Collections.IComparer
    {
        public int Compare( object x, object y )
        {
            var objA = x as AccessLevelObject;
            var objB = y as AccessLevelObject;

            var textA = GetObjectName(objA);
            var textB = GetObjectName(objB);

            // string.Compare uses the current culture. Nulls, other types and unknown kinds all
            // get an empty label and so sort first. A door named B becomes "Door: B" and sorts
            // before floor A ("Floor: A"), because the prefix is compared before the name.
            return string.Compare( textA, textB );
        }

        string GetObjectName( AccessLevelObject obj )
        {
            if ( obj == null )
                return string.Empty;

            switch ( obj.AccessLevelObjectType )
            {
                case Common.AccessLevelObjectType.Door:
                    return string.Format( "Door: {0}", obj.Name );
                case Common.AccessLevelObjectType.Floor:
                    return string.Format( "Floor: {0}", obj.Name );
                case Common.AccessLevelObjectType.Group:
                    // Any group whose GroupType is not Door is labelled as a floors group.
                    if ( obj.GroupType == Common.GlobalHardwareType.Door )
                        return string.Format( "Doors Group: {0}", obj.Name );
                    else
                        return string.Format( "Floors Group: {0}", obj.Name );
                default:
                    return string.Empty;
            }
        }
    }
}
