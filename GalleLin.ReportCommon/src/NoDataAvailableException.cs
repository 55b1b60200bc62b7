/*
 * Exception type with no message or data, built by a parameterless constructor.
 */
using System;

namespace GalleLin.ReportCommon
{
    public class NoDataAvailableException : Exception
    {
        public NoDataAvailableException()
        { }
    }
}
