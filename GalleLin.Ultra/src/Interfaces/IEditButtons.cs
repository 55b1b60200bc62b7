/*
 * Exposes a form's Save, Delete, New and Copy buttons as WPF Button controls so outside code can
 * reach them.
 */
using System.Windows.Controls;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Формы с кнопками Save/New/Delete.
    /// </summary>
    public interface IEditButtons
    {
        Button SaveButtonControl { get; }
        Button DeleteButtonControl { get; }

        Button NewButtonControl { get; }
        Button CopyButtonControl { get; }
    }
}
