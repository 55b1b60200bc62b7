/*
 * Exposes one date value chosen in a report filter.
 */
using System;

namespace GalleLin.ReportCommon.Filters
{
    public interface IDateFilter
    {
        DateTime Date { get; }
    }
}
