using System.Windows.Markup;

namespace GalleLin.Ultra.Media.Dictionaries
{
    /// <summary>
    /// {ultraDict:Language Key}: the text of a label by its key. No language dictionary stands in the
    /// project, so the text is the key itself with its underscores as spaces.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LanguageExtension : MarkupExtension
    {
        public LanguageExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Key?.Replace('_', ' ');
        }
    }
}
