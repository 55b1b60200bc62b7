using System.ComponentModel;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// интерфейс показывает что в потомке присутствует свойство  Closing что позволит открытым вкладкам проеырить нужно ли перехватывать главное закрытие или нет
    /// </summary>
    public interface IClosing
    {
        /// <summary>
        /// Когда приходит сигнал закрытия программы, закрываемая вкладка проверяет запостила она результат работы на сервер или нет 
        /// </summary>
        Task OnClosing(CancelEventArgs e);
    }
}
