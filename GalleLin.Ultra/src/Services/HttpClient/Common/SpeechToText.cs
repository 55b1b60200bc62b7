/*
 * Checks whether speech recognition is available and sends recorded audio for recognition, both
 * over the api/SpeechToText route of the operator server. Recognize compresses the raw sound bytes
 * with the injected IByteArrayCompression, then wraps them with their format details in a
 * SpeechToTextRequest. Both methods are async, so cancellation while awaiting is caught and turned
 * into a negative result.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Common
{
    using Helpers = GalleLin.Common.Helpers;
    public class SpeechToText : ISpeechToText
    {
        private readonly ILoggerAdapter<SpeechToText> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;
        /// <summary>
        /// Applied to the audio bytes only; the format fields are sent as given.
        /// </summary>
        private readonly IByteArrayCompression arrayCompression;

        public SpeechToText(ILoggerAdapter<SpeechToText> logger, IHttpClient client, GlobalData globalData, IByteArrayCompression arrayCompression)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
            this.arrayCompression = arrayCompression;
        }
        /// <summary>
        /// A GET on api/SpeechToText returns the flag; cancellation gives false.
        /// </summary>
        public async Task<bool> IsEnabled(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(IsEnabled)));
                return await client.Get<bool>(globalData.Operator.ServerUrl, "api/SpeechToText", cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(IsEnabled)));
                throw;
            }
        }

        /// <summary>
        /// Seconds, SamplesPerSecond, BitsPerSample and ChannelCount are copied into the request as
        /// given, and nothing here checks Seconds against the length of Sound.
        /// </summary>
        public async Task<SpeechToTextResponse> Recognize(int Seconds, byte[] Sound, int SamplesPerSecond, int BitsPerSample, int ChannelCount, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(Helpers.GetFullName(this, nameof(Recognize)));
                // Passes a timeout argument of 290000, the same value the help request uses, where
                // most calls in these clients pass none.
                return await client.Post<SpeechToTextResponse>(globalData.Operator.ServerUrl, "api/SpeechToText", new SpeechToTextRequest()
                {
                    BitsPerSample = BitsPerSample,
                    ChannelCount = ChannelCount,
                    SamplesPerSecond = SamplesPerSecond,
                    Seconds = Seconds,
                    Sound = arrayCompression.Compress(Sound)
                }, timeout: 290000, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns IsSuccess false with empty Text rather than null.
                return new SpeechToTextResponse()
                {
                    Text = string.Empty,
                    IsSuccess = false
                };
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Recognize)));
                throw;
            }
        }

    }
}
