using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels
{
    /// <summary>
    /// Parameter of the SendContextOperatorCommand command (the event monitor's context menu): a hardware
    /// command to send to the object, or, without one, the Action to take on it.
    /// </summary>
    public class ContextOperatorCommandParameter
    {
        public enum CustomAction
        {
            None,
            OpenRecord,
            OpenReport,
            FindCar,
        }

        public OperatorCommand Command { get; set; }
        public int ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public CustomAction Action { get; set; }
        public string AdditionalData { get; set; }
    }
}
