using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Marks an EventStateIDs member that reports a download status.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DownloadStatusAttribute : Attribute { }
}
