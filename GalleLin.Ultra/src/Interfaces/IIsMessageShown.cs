using System.Collections.Generic;

using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Интерфейс отображения сообщений об ошибках отображения CCTV-плеера в обертке.
    /// </summary>
    public interface IIsMessageShown
    {
        /// <summary>
        /// Доступ к текущему значению словаря подключений.
        /// </summary>
        IList<CCTVType> IsMessageShown { get; }
    }
}
