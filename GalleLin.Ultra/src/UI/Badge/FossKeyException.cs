/*
 * Carries a license error code from a throw in FossKey to its catch blocks, which return ErrorCode
 * as the method's int result. Each constructor takes one error enum and stores its integer value,
 * so ExplainErr can turn the code back into text.
 */
using System;
using GalleLin.ServerCommon.LicenseSDK;

namespace GalleLin.Ultra.UI.Badge
{
    class FossKeyException : Exception
    {
        public int ErrorCode { get; private set; }
        public FossKeyException(CKGeneralErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
        public FossKeyException(CKInitErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
        public FossKeyException(CKCodeErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
        public FossKeyException(CKKeyErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
        public FossKeyException(CKAuthErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
        public FossKeyException(CKKillErrorEnum ErrorEnum)
        {
            ErrorCode = (int)ErrorEnum;
        }
    }
}
