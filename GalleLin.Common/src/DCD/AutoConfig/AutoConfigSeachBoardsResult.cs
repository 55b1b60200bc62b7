/*
 * Collects the boards found by an auto-configuration search plus an error text; the constructor
 * starts both empty rather than null.
 */
using System.Collections.Generic;

namespace GalleLin.Common.DCD.AutoConfig
{
    public class AutoConfigSeachBoardsResult
    {
        public AutoConfigSeachBoardsResult()
        {
            this.Error = string.Empty;
            this.Boards = new List<BoardReadConfig>();
        }

        public string Error { get; set; }

        public List<BoardReadConfig> Boards { get; set; }
    }
}
