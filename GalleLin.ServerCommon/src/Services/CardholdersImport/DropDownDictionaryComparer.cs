/*
 * Makes drop-down lookup keys equal when the fields match and the names differ only in case.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    class DropDownDictionaryComparer : IEqualityComparer<Tuple<CardholderField, string>>
    {
        public bool Equals(Tuple<CardholderField, string> x, Tuple<CardholderField, string> y)
        {
            return x.Item1 == y.Item1 && string.Compare(x.Item2, y.Item2, true) == 0;
        }

        public int GetHashCode(Tuple<CardholderField, string> obj)
        {
            // Hashing the lowercased name keeps equal keys in the same bucket.
            return obj.Item1.GetHashCode() ^ obj.Item2.ToLower().GetHashCode();
        }
    }
}
