/*
 * Numbers the kinds of card reader hardware. The twelve members from Undefined to iClassMagCard
 * also carry a Description label to use as display text.
 */
namespace GalleLin.Common.AssaAbloy {
    using System.ComponentModel;

    /// <summary>
    /// Undefined is 0. Values follow declaration order, so KeypadProx is 2 and iClassMagCard is 11.
    /// Add new members only at the end to keep existing values.
    /// </summary>
    public enum ReaderType {
        /// <summary>
        /// Even the default value has a label of its own, "Undefined".
        /// </summary>
        [Description("Undefined")]
        Undefined,

        [Description("Keypad")]
        Keypad,

        [Description("Keypad and Prox")]
        KeypadProx,

        [Description("Keypad and iClass")]
        KeypadiClass,

        [Description("Keypad and MagCard")]
        KeypadMagCard,

        [Description("Mag, Prox and Keypad")]
        MagProxKeypad,

        [Description("Keypad, Prox and Biometrics")]
        KeypadProxBiometrics,

        [Description("Prox")]
        Prox,

        [Description("iClass")]
        iClass,

        [Description("MagCard")]
        MagCard,

        [Description("Biometrics")]
        Biometrics,

        [Description("iClass and MagCard")]
        iClassMagCard,
        /// <summary>
        /// Members from CLM onward have no Description attribute. CLM takes 12, and the list ends
        /// with workstation_readerWallCr80 at 26.
        /// </summary>
        CLM,
        LM,
        MAG_STRIPE_OFFLINE,
        MAG_STRIPE_ONLINE,
        MARKIIDESFireCard,
        MARKIIDESFireCard_Wiegand,
        MARKIIHIDProx,
        MARKIIIDESFireCard_HIDProx,
        MARKIIIOmnikey1011,
        /// <summary>
        /// MARKIINone is 21, a separate value from Undefined at 0, so it is not what an unset field
        /// holds.
        /// </summary>
        MARKIINone,
        MARKIIWiegand,
        workstation_readerUndercounterCr125,
        workstation_readerUndercounterCr80,
        workstation_readerWallCr125,
        workstation_readerWallCr80,
    }
}
