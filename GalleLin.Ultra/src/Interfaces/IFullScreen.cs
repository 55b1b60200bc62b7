namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс функции переключения элемента в полноэкранный режим.
    /// </summary>
    public interface IFullScreen
    {
        /// <summary>
        /// Метод переключения в полноэкранный режим.
        /// </summary>
        void SwitchToFullScreen();

        /// <summary>
        /// Метод выхода из полноэкранного режима.
        /// </summary>
        void SwitchFromFullScreen();
    }
}
