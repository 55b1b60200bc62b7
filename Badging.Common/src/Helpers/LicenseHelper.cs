/*
 * Holds the license feature enums. PrintHelper.GetTracks encodes magnetic stripe tracks only when
 * OptionalFeature.MagStripeEncoding is present with a true value.
 */
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using Badging.DataProvider.Common;

namespace Badging.Common.Helpers
{
    public class LicenseHelper
    {
        public enum LicenseFeature
        {
            Support,
            Common,
            None,
        }

        public enum OptionalFeature
        {
            Undefined,
            [Description("Magnetic Stripe Encoding")]
            MagStripeEncoding,
        }
    }
}
