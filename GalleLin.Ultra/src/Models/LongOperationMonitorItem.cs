using System.Windows;
using GalleLin.Common;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// A server operation the long task monitor polls until it ends, with what to do then.
    /// </summary>
    public class LongOperationMonitorItem
    {
        public LongOperationInfo.LongOperationType OperationType { get; set; }

        /// <summary>
        /// Called with the final state and Context when the operation ends.
        /// </summary>
        public Action<LongOperationInfo, object> CallBack { get; set; }

        public object Context { get; set; }

        public string SuccessMessage { get; set; }

        /// <summary>
        /// The operation stops all server calls (a restore): events are reloaded when it ends.
        /// </summary>
        public bool DisableAllCall { get; set; }

        /// <summary>
        /// Owner and caption of the messages; the main window when null.
        /// </summary>
        public Window Owner { get; set; }
    }
}
