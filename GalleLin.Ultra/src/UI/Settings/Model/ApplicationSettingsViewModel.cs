/*
 * Holds two application settings, a theme name and a speech-control flag, as an editable view
 * model. It can copy values from another instance, clone itself, or roll edits back to its stored
 * original.
 */
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.Settings.Model
{
    public class ApplicationSettingsViewModel : BaseHardwareClass
    {
        private string currentTheme = "Win10Light";
        protected bool allowSpeechControl = false;
        public string CurrentTheme { get => currentTheme; set => Set(ref currentTheme, value); }
        public bool AllowSpeechControl { get => allowSpeechControl; set => Set(ref allowSpeechControl, value); }

        public override void Update(BaseClass source)
        {
            // Only instances of this same type have their value fields copied; any other source
            // just goes to the base update.
            if (source is ApplicationSettingsViewModel item)
                CommonMapper.ValueTypeMap(item, this);
            base.Update(source);
        }

        public override void CancelEdit()
        {
            // With no stored original, the edited values are kept and only the base cancel runs.
            if (Original != null)
                Update(Original);
            base.CancelEdit();
        }

        public override BaseClass Clone()
        {
            return CommonMapper.CloneValueType(this);
        }
    }
}
