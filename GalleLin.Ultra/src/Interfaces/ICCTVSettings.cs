using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс доступа к менеджеру видеокамер.
    /// </summary>
    public interface ICCTVSettings
    {
        /// <summary>
        /// Тип задачи менеджера видеокамер.
        /// </summary>
        ExTaskType TaskType { get; }
        /// <summary>
        /// Доступная опциональная функция.
        /// </summary>
        OptionalFeatures Feature { get; }
    }
}
