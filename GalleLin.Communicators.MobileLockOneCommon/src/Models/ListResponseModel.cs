/*
 * The shared base for paged list results; list starts as an empty array.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public abstract class ListResponseModel<T> : PagesModel
    {
        public T[] list { get; set; } = new T[0];

        public override string ToString() => $"{total} - {pageNo} of {pages}";
    }
}
