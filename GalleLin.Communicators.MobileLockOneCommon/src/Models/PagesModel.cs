/*
 * Adds paging data to ErrorModel; a total of 250 on page 2 of 3 prints "250 - 2 of 3".
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    public class PagesModel: ErrorModel
    {
        public int pageNo { get; set; }
        public int pageSize { get; set; }
        public int pages { get; set; }
        public int total { get; set; }

        public override string ToString() => $"{total} - {pageNo} of {pages}";
    }
}
