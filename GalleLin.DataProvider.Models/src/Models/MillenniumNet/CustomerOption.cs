/*
 * Pairs a customer option name with its text value.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CustomerOption
    {
        /// <summary>
        /// The type is fully qualified because the class shares the name CustomerOption; without
        /// the namespace, the name would resolve to this class.
        /// </summary>
        public GalleLin.Common.CustomerOption Name { get; set; }
        public String Value { get; set; }
    }
}
