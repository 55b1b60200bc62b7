/*
 * Describes a camera live-view grid: a left-area width, the row and column counts, and a
 * slot-by-slot array of camera IDs.
 */
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Models
{
    public class CctvLiveViewLayout
    {
        // 摄像头显示区宽度
        public int LeftColWidth { get; set; }

        // 摄像头显示区网格行数
        public int Rows { get; set; }

        // 摄像头显示区网格列数
        public int Columns { get; set; }

        // 摄像头归属单元
        // 由数组下标确定具体位置，数组内容是摄像头ID（取值0-15），-1表示该位置留空
        public int[] Cameras { get; set; }
    }
}
