/*
 * Returns a historical log row's object name, cut at the first " (" when the row is a card reader;
 * names of other object types pass through unchanged.
 */
using System;
using GalleLin.Common.HistoricalLog;

namespace GalleLin.DataProvider.Extentions
{
    internal static class HistoricalLogRowExtention
    {
        public static string CleanObjectName(this HistoricalLogRow row)
        {
            if (row.ObjectTypeID == Common.ObjectType.CardReader)
            {
                int indexOf = row.ObjectName.IndexOf(" (");
                // Index 0 is excluded, so "Gate (West)" gives "Gate", but " (West)" is returned
                // whole.
                if (indexOf > 0)
                {
                    return row.ObjectName.Substring(0, indexOf);
                }
                else
                {
                    return row.ObjectName;
                }
            }
            else
            {
                return row.ObjectName;
            }
        }
    }
}
