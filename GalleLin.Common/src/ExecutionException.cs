using System;

namespace GalleLin.Common
{
    /// <summary>
    /// An error raised while executing a request. IsVisibleToUser tells whether the message may
    /// be shown to the user as it is; ExecutionExceptionSerializer carries both across the wire.
    /// </summary>
    [Serializable]
    [ExceptionSerializer(typeof(ExecutionExceptionSerializer))]
    public class ExecutionException : Exception
    {
        public bool IsVisibleToUser { get; private set; }

        public ExecutionException(string message, bool isVisibleToUser = false, Exception innerException = null)
            : base(message, innerException)
        {
            this.IsVisibleToUser = isVisibleToUser;
        }
    }
}
