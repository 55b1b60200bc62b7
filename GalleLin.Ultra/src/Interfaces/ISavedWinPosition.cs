using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Вставить на форму/вкладку тогда, когда нужно перемещать данную форму/вкладку в разные места по переменным:
    /// - строка имен визуальных элементов разделенных '_'
    /// - Dock.Left,Dock.Top, (Dock.Left | Dock.Top)
    /// - Windows.Left, Windows.Top, Width, Height
    /// 
    /// </summary>
    public interface ISavedWinPosition
    {
        /// <summary>
        /// Holds the position that Load restores and Save stores.
        /// </summary>
        SavedWinPosition SavedPosition { get; }

        /// <summary>
        /// Applies the stored position to the form or tab.
        /// </summary>
        void Load();
        /// <summary>
        /// Records the current position into SavedPosition.
        /// </summary>
        void Save();
    }

}
