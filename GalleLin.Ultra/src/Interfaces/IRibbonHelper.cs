namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Sets up the main ribbon menu; PrepareRibbonBar is for the first setup and ReInitRibbonbar
    /// for later resets.
    /// </summary>
    public interface IRibbonHelper
    {
        /// <summary>
        /// Метод первоначальной подготовки и определения параметров основного меню программы.
        /// </summary>
        /// <param name="mainWindow">
        /// Контрол ленты верхнего меню.
        /// </param>
        void PrepareRibbonBar(IMainWindow mainWindow);
        /// <summary>
        /// Метод переустановки параметров основного меню программы.
        /// </summary>
        /// <param name="mainWindow">
        /// Контрол ленты верхнего меню.
        /// </param>
        void ReInitRibbonbar(IMainWindow mainWindow );
    }
}
