/*
 * Checks whether speech-to-text is enabled, and sends audio bytes with a duration in seconds, a
 * sample rate, a bit depth and a channel count for recognition.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface ISpeechToText
    {
        Task<bool> IsEnabled(CancellationToken token = default);
        Task<SpeechToTextResponse> Recognize(int Seconds, byte[] Sound, int SamplesPerSecond, int BitsPerSample, int ChannelCount, CancellationToken token = default);
    }
}
