/*
 * Moves cardholder images between the client and the operator's server. GetImage downloads one
 * image of a chosen type straight into a file the caller names. UpdateImage uploads one as a
 * multipart form holding the cardholder ID, image action, image type and the image bytes. Both log
 * before the request, swallow cancellation, and log and rethrow any other error.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.Cardholders
{
    public class CardholderImages: ICardholderImages
    {
        private readonly ILoggerAdapter<CardholderImages> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public CardholderImages(ILoggerAdapter<CardholderImages> logger,
                                IHttpClient client,
                                GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Writes the image for CardholderID into tempFileName rather than returning bytes. The
        /// image type travels as a query parameter holding the enum's integer value, so a member
        /// whose underlying number is 2 is sent as "2".
        /// </summary>
        public async Task GetImage(int CardholderID, string tempFileName, ImageType imageType, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({CardholderID},{tempFileName})");
                var parrams = new Dictionary<string, string>() { { "ImageType", ((int)imageType).ToString() } };
                await client.GetReadAsFileAsync(globalData.Operator.ServerUrl,
                                                               $"WebServices/CardholderImages/{CardholderID}",
                                                               tempFileName, parrams, true, token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({CardholderID},{tempFileName})");
                throw;
            }
        }

        /// <summary>
        /// Awaited, so cancellation during the upload is caught here and swallowed.
        /// </summary>
        public async Task UpdateImage(CardholderImage image, Stream stream, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({image.ToJson()})");
                // Disposing the form at the end of the method also disposes the StreamContent and,
                // through it, the caller's stream. The stream cannot be reused after this call
                // returns.
                using var formData = new MultipartFormDataContent();
                // The metadata parts are plain text. Both enums are cast to int, so the server
                // receives numbers, not names.
                formData.Add(new StringContent(image.CardholderID.ToString()), "CardholderID");
                formData.Add(new StringContent(((int)image.ImageAction).ToString()), "ImageAction");
                formData.Add(new StringContent(((int)image.ImageType).ToString()), "ImageType");
                var streamContent = new StreamContent(stream);
                // The form part is named Image, and its file name is always img.jpg, whatever
                // format the stream holds.
                formData.Add(streamContent, "Image", "img.jpg");
                await client.Post(globalData.Operator.ServerUrl, $"WebServices/CardholderImages", formData, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({image.ToJson()})");
                throw;
            }
        }
    }
}
