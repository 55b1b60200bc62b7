namespace GalleLin.ClientCommon;

/// <summary>
/// Recorded speech sent to the server for recognition (Sound is compressed).
/// </summary>
public class SpeechToTextRequest
{
    public int Seconds { get; set; }
    public int SamplesPerSecond { get; set; }
    public int BitsPerSample { get; set; }
    public int ChannelCount { get; set; }
    public byte[] Sound { get; set; }
}

/// <summary>
/// The recognised text.
/// </summary>
public class SpeechToTextResponse
{
    public bool IsSuccess { get; set; }
    public string Text { get; set; }
}
