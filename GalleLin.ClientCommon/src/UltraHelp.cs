namespace GalleLin.ClientCommon;

/// <summary>
/// A question to the AI assistant, and its answer: both travel in Text.
/// </summary>
public class UltraHelp
{
    public string Text { get; set; }
}
