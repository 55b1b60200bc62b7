namespace GalleLin.Communicators.MobileLockOneCommon.API.Models
{
    /// <summary>
    /// Ошибка запроса к серверу
    /// </summary>
    public class ErrorModel
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// Код ошибки в формате DalleLor
        /// </summary>
        public ErrorCode ErrorCode
        {
            get
            {
                // Any errcode value is cast, including ones the ErrorCode enum lacks. IsDefined
                // then maps those to UnknownErrorCode, e.g. an unmapped code such as 123456 reads
                // as UnknownErrorCode while errcode keeps 123456.
                var temp = (ErrorCode)errcode;
                return System.Enum.IsDefined(typeof(ErrorCode), temp) ? temp : ErrorCode.UnknownErrorCode;
            }
        }

        /// <summary>
        /// Сообщение об ошибке (если есть)
        /// </summary>
        public string errmsg { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string description { get; set; }
    }
}
