/*
 * Turns a hexadecimal feature string into the set of FeatureValue members whose bits are set. A
 * null or empty input gives an empty set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public class FeatureValueTranslator
    {

        public static HashSet<FeatureValue> StringToFeatureValue(string value)
        {
            HashSet<FeatureValue> result = new HashSet<FeatureValue>();
            if (string.IsNullOrEmpty(value))
                return result;
            // Each hex digit becomes four bits, so "A3" gives "10100011"; a non-hex character
            // makes Convert.ToInt32 throw.
            string binary = string.Join(string.Empty,
                value.Select(c => Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0')));
            // After reversing, "A3" reads "11000101", so index 0 is the lowest bit.
            binary = new string(binary.Reverse().ToArray());

            foreach (int index in Enum.GetValues(typeof(FeatureValue)))
            {
                // GetValues yields ascending values, so every later member also lies beyond the
                // string.
                if(index>=binary.Length)
                    break;
                else if (binary[index] == '1')
                    result.Add((FeatureValue)index);
            }

            return result;
        }
    }
}
