/*
 * Carries an API failure as an exception with a typed error code, taken either from a server error
 * model or given directly. A null model falls back to the unknown code.
 */
using System;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;

namespace GalleLin.Communicators.MobileLockOneCommon
{
    public class MLOException : Exception
    {
        public ErrorCode ErrorCode { get; set; } = ErrorCode.UnknownErrorCode;

        public MLOException(ErrorModel errorModel) : base(errorModel?.errmsg ?? string.Empty)
        {
            ErrorCode = errorModel?.ErrorCode ?? ErrorCode.UnknownErrorCode;
        }

        public MLOException(ErrorModel errorModel, Exception innerException) : base(errorModel?.errmsg, innerException)
        {
            ErrorCode = errorModel?.ErrorCode ?? ErrorCode.UnknownErrorCode;
        }

        public MLOException(ErrorCode errorCode, string message) : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public MLOException(ErrorCode errorCode, string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Yields only "code - message", with the code as its number; the stack trace and inner
        /// exception are left out of this string.
        /// </summary>
        public override string ToString() => $"{(int)ErrorCode} - {Message}";
    }
}
