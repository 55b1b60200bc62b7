/*
 * Declares an asynchronous plugin load whose only input is a cancellation token, which defaults to
 * an uncancellable one.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
namespace GalleLin.Ultra.Business.Interfaces.ExternalSystems
{
    public interface ITableau
    {
        Task LoadThemeauPlugins(CancellationToken token = default);
    }
}
