using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    public interface IDomainRecognition
    {
        /// <summary>
        /// Recognize the domain
        /// </summary>
        /// <param name="token"></param>
        /// <returns>ComputerName.DomainName</returns>
        Task<string> RecogniseDomain(DomainRecognise company, CancellationToken token = default);
    }

}
