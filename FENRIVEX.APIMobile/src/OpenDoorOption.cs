/*
 * Door opening rule whose Description attributes supply display text for each value.
 */
using System.ComponentModel;

namespace FENRIVEX.APIMobile
{
    public enum OpenDoorOption
    {
        [Description("No Restriction")]
        NoRestriction = 0,
        [Description("Only by Tag")]
        RequeryNfcTag = 1
    }
}
