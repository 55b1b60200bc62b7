using System.Threading;
using System.Threading.Tasks;

using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces;

/// <summary>
/// Распознавание пользователя по email адресу.
/// </summary>
public interface IDomainRecognition
{
    /// <summary>
    /// Асинхронное распознавание компании по email адресу пользователя.
    /// </summary>
    /// <param name="company">
    /// Экземпляр компании, значением Email адресом содержит email пользователя. 
    /// </param>
    /// <returns>
    /// Возвращает задачу распознавания компании.
    /// Если компания распознана. Задача возвращает адрес для подключения к серверу.
    /// В случае не распознавания компании, задача возвращает null.        
    /// </returns>
    Task<string> RecogniseDomain(DomainRecognise company, CancellationToken token = default);
}
