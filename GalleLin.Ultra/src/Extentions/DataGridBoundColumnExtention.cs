/*
 * Attaches a BindInfo to a DataGrid column through an attached property, so code that handles the
 * column can recover which cardholder field and indexes it was built for.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.Extentions
{
    public static class DataGridBoundColumnExtention
    {
        public static readonly DependencyProperty ColumnBindInfoProperty = 
            DependencyProperty.RegisterAttached("ColumnBindInfo", typeof(BindInfo), typeof(DataGridColumn), null);

        public static BindInfo ColumnBindInfo(this DataGridColumn element)
        {
            // Returns null when the column carries no BindInfo.
            return element.GetValue(ColumnBindInfoProperty) as BindInfo;
        }

        public static void ColumnBindInfo(this DataGridColumn element, BindInfo value)
        {
            element.SetValue(ColumnBindInfoProperty, value);
        }
    }

    public class BindInfo
    {
        public Common.CardholderField FieldName { get; set; }

        public int Index { get; set; }

        public int AccessLevelIndex { get; set; }

        public int TenantID { get; set; }

        public int ArrayIndex { get; set; }

        /// <summary>
        /// Only the field is set here; Index, AccessLevelIndex, TenantID and ArrayIndex stay at
        /// zero until assigned.
        /// </summary>
        public BindInfo(Common.CardholderField FieldName)
        {
            this.FieldName = FieldName;
        }
    }
}
