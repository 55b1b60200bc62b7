/*
 * Client for alarm sounds on the operator's server. It lists, adds, updates and deletes sound
 * records under WebServices/AlarmSounds, and moves the audio itself through
 * WebServices/AlarmSoundBlob, either downloading it to a file or uploading it as multipart form
 * data. Each method logs its call, meets OperationCanceledException with an empty or unchanged
 * result, and logs and rethrows any other exception. GetList and GetSoundFile add a SessionID
 * entry only when one is given.
 */
using GalleLin.Common;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.AlarmEventDefinition
{
    public class AlarmSounds : IAlarmSounds
    {
        private readonly ILoggerAdapter<AlarmSounds> logger;
        private readonly GalleLin.Common.Interfaces.IHttpClient client;
        private readonly GlobalData globalData;

        public AlarmSounds(ILoggerAdapter<AlarmSounds> logger, GalleLin.Common.Interfaces.IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// Returns the server's list of sounds. A null or empty session ID passes a null
        /// dictionary, so no SessionID entry is sent; a cancellation gives a new empty list rather
        /// than null.
        /// </summary>
        public async Task<IList<AlarmSound>> GetList(string SessionID = null, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({SessionID})");
                Dictionary<string, string> header = null;
                if (!string.IsNullOrEmpty(SessionID))
                {
                    header = new Dictionary<string, string>
                                        {
                                            { "SessionID", SessionID },
                                        };
                }
                // ConfigureAwait(false) lets the rest of this method, which only returns the
                // result, run off the caller's context.
                return await client.Get<IList<AlarmSound>>(globalData.Operator.ServerUrl, $"WebServices/AlarmSounds", header, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return new List<AlarmSound>();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({SessionID})");
                throw;
            }
        }

        /// <summary>
        /// Saves the blob of the sound with the given ID to the local path FileName. The session ID
        /// comes after the token, so a caller that passes it must name it or also pass a token. A
        /// cancellation returns without an error, and the caller gets no signal of it.
        /// </summary>
        public async Task GetSoundFile(string FileName, int AlarmSoundID, System.Threading.CancellationToken token = default, string SessionID = null)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({FileName},{AlarmSoundID})");
                // Here an empty dictionary is passed when there is no session ID, where GetList
                // passes null.
                Dictionary<string, string> header = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(SessionID))
                {
                    header.Add("SessionID", SessionID);
                }
                await client.GetReadAsFileAsync(globalData.Operator.ServerUrl, $"WebServices/AlarmSoundBlob/{AlarmSoundID}", FileName, header, cancellationToken: token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({FileName},{AlarmSoundID})");
                throw;
            }
        }

        /// <summary>
        /// Awaited, so a cancellation while the request runs completes quietly and a request error
        /// is logged and rethrown.
        /// </summary>
        public async Task Delete(int ID, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                await client.Delete(globalData.Operator.ServerUrl, $"WebServices/AlarmSounds/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Sent with PUT to the same address Add posts to. The result is whatever client.Put
        /// yields. It is awaited, so a cancellation returns the item unchanged and an error is logged.
        /// </summary>
        public async Task<AlarmSound> Update(AlarmSound alarmSound, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({alarmSound.ToJson()})");
                return await client.Put<AlarmSound>(globalData.Operator.ServerUrl, $"WebServices/AlarmSounds", alarmSound, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                //in case of cancel Update return input item without change
                return alarmSound;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({alarmSound.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Sent with POST. As with Update, the request is awaited.
        /// </summary>
        public async Task<AlarmSound> Add(AlarmSound alarmSound, System.Threading.CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({alarmSound.ToJson()})");
                return await client.Post<AlarmSound>(globalData.Operator.ServerUrl, $"WebServices/AlarmSounds", alarmSound, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                //in case of cancel Update return input item without change
                return alarmSound;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({alarmSound.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Uploads the audio file for a sound and returns the server's updated record. The file is
        /// read from the local path held in Description. The form carries ID, Name and Revision as
        /// text parts, plus a file part named AlarmSound.
        /// </summary>
        public async Task<AlarmSound> UploadSoundFile(AlarmSound alarmSound, System.Threading.CancellationToken token = default)
        {
            try
            {
                AlarmSound result = null;
                logger.LogInformation($"{this.GetFullName()}({alarmSound.ToJson()})");
                using (var formData = new MultipartFormDataContent())
                {
                    formData.Add(new StringContent(alarmSound.ID.ToString()), "ID");
                    // StringContent throws ArgumentNullException for a null Name, which reaches
                    // the general catch and is rethrown.
                    formData.Add(new StringContent(alarmSound.Name), "Name");
                    formData.Add(new StringContent(alarmSound.Revision.ToString()), "Revision");
                    // A missing or locked file makes FileStream throw here, before any request is
                    // sent; the error is logged and rethrown.
                    using (var fileStream = new FileStream(alarmSound.Description, FileMode.Open, FileAccess.Read))
                    {
                        using (var streamContent = new StreamContent(fileStream))
                        {
                            // The file part always carries the file name AlarmSound.mp3, whatever
                            // the source file is called.
                            formData.Add(streamContent, "AlarmSound", "AlarmSound.mp3");
                            // Awaited inside the using blocks, so the file stream stays open until
                            // the upload finishes and is disposed afterwards.
                            result = await client.Post<AlarmSound>(globalData.Operator.ServerUrl, $"WebServices/AlarmSoundBlob", formData);
                        }
                    }
                }
                // If the server reply deserializes to null, the input record is returned instead.
                return result ?? alarmSound;
            }
            catch (OperationCanceledException)
            {
                //in case of cancel Update return input item without change
                return alarmSound;
            }
            catch (Exception exc)
            {
                logger.LogError(exc, $"{this.GetFullName()}({alarmSound.ToJson()})");
                throw;
            }
        }
    }
}
