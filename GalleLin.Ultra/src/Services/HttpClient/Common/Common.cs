/*
 * Client-side wrappers that turn calls for event color schemes, task commands and file transfers
 * into requests on an injected HTTP client, aimed at the server address held in the shared
 * GlobalData operator. Each method logs the call, builds a relative WebServices route and a
 * parameter dictionary, hands them to the client and returns its task. A cancellation caught here
 * becomes a fixed fallback value instead of an exception: int.MaxValue, an empty collection, an
 * empty string, an empty result or stream, or a completed task. Any other caught exception is
 * logged and rethrown, and the classes share nothing beyond their injected dependencies.
 */
using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin
{
	namespace Ultra.Services.HttpClient.Common 
	{
		/// <summary>
		/// Create, list, fetch, update and delete event color schemes through the
		/// "WebServices/EventColorSchemes" route, picking the HTTP verb per operation.
		/// </summary>
		public  class EventColorSchemes : GalleLin.Ultra.Interfaces.ServerClient.Common.IEventColorSchemes
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<EventColorSchemes> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    /// <summary>
		    /// The operator's ServerUrl and SessionID are read from this object on every call, so a
		    /// change to the operator applies to the next request without rebuilding this class.
		    /// </summary>
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public EventColorSchemes(GalleLin.Common.Interfaces.ILoggerAdapter<EventColorSchemes> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public System.Threading.Tasks.Task<int> Add(GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme scheme, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        // Add is not async, so these catch blocks only see exceptions thrown while the
		        // request is being started; a failure or cancellation that happens inside the
		        // returned task reaches whoever awaits it instead.
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + scheme.ToJson() + ")");
		            return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/EventColorSchemes", scheme, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // On cancellation int.MaxValue comes back in place of a new scheme ID, so a
		            // caller can only tell this case apart from a real ID by that value.
		            return System.Threading.Tasks.Task.FromResult(int.MaxValue);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + scheme.ToJson() + ")");
		            throw;
		        }
		    }

		    public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme>> GetList(System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        // GetList is async and awaits the request inside the try, so a cancellation raised
		        // while the request runs is also caught and turned into an empty list.
		        try
		        {
		            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this));
		            // ConfigureAwait(false) lets the continuation run on any thread instead of
		            // returning to the caller's context.
		            return await client.Get<System.Collections.Generic.IEnumerable<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme>>(globalData.Operator.ServerUrl, $"WebServices/EventColorSchemes", null, token, 100).ConfigureAwait(continueOnCapturedContext: false);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Array.Empty<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme>();
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, GalleLin.Common.Helpers.GetFullName(this));
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme> Get(int ID, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        // Fills in the session of the current operator, so callers that have no session ID
		        // of their own can use this overload.
		        return Get(this.globalData.Operator.SessionID, ID, token);
		    }

		    public System.Threading.Tasks.Task<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme> Get(string SessionID, int ID, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this));
		            // The ID goes into the path and the session ID goes in as the "SessionID"
		            // parameter; for ID 7 the route is "WebServices/EventColorSchemes/7".
		            return client.Get<GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme>(globalData.Operator.ServerUrl, $"WebServices/EventColorSchemes/{ID}", new Dictionary<string, string>() { { "SessionID", SessionID } }, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // The fallback scheme carries int.MaxValue as its ID so that it can be
		            // recognised as not loaded from the server.
		            return System.Threading.Tasks.Task.FromResult(new GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme() { ID = int.MaxValue });
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, GalleLin.Common.Helpers.GetFullName(this));
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task Update(GalleLin.ClientCommon.WebServiceModels.EventMonitor.EventColorScheme scheme, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation("this.GetFullName(" + scheme.ToJson() + ")");
		            // Update uses PUT on the collection route with the whole scheme as the body,
		            // so the scheme's own fields, not the route, identify which one changes.
		            return client.Put(globalData.Operator.ServerUrl, $"WebServices/EventColorSchemes", scheme, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.CompletedTask;
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, "this.GetFullName(" + scheme.ToJson() + ")");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task Delete(int ID, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
		            // Delete puts the ID in the path like Get, but sends no session parameter.
		            return client.Delete(globalData.Operator.ServerUrl, $"WebServices/EventColorSchemes/{ID}", null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.CompletedTask;
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, $"{GalleLin.Common.Helpers.GetFullName(this)}({ID})");
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Sends one task command as a POST to "WebServices/ExTaskCommand" and returns the string
		/// the server replies with.
		/// </summary>
		public  class ExTaskCommands : GalleLin.Ultra.Interfaces.ServerClient.Common.IExTaskCommands
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<ExTaskCommands> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public ExTaskCommands(GalleLin.Common.Interfaces.ILoggerAdapter<ExTaskCommands> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public System.Threading.Tasks.Task<string> SendCommand(GalleLin.Common.ExTaskCommand command, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this) + "(" + command.ToJson() + ")");
		            return client.Post<string>(globalData.Operator.ServerUrl, $"WebServices/ExTaskCommand", command, null, token, 100);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // An empty string stands for a cancelled command.
		            return System.Threading.Tasks.Task.FromResult(string.Empty);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, GalleLin.Common.Helpers.GetFullName(this) + "(" + command.ToJson() + ")");
		            throw;
		        }
		    }
		}

		/// <summary>
		/// Moves files to and from the server, all through the "WebServices/FileDownload" route,
		/// with the HTTP verb and parameters choosing what happens.
		/// </summary>
		public  class FileUploader : GalleLin.Ultra.Interfaces.ServerClient.Common.IFileUploader
		{
		    private readonly GalleLin.Common.Interfaces.ILoggerAdapter<FileUploader> logger;
		    private readonly GalleLin.Common.Interfaces.IHttpClient client;
		    private readonly GalleLin.Ultra.Models.GlobalData globalData;

		    public FileUploader(GalleLin.Common.Interfaces.ILoggerAdapter<FileUploader> logger,
		        GalleLin.Common.Interfaces.IHttpClient client, GalleLin.Ultra.Models.GlobalData globalData)
		    {
		        this.logger = logger;
		        this.client = client;
		        this.globalData = globalData;
		    }

		    public async System.Threading.Tasks.Task<GalleLin.ClientCommon.WebServiceModels.BLOB.FileUploadResult> UploadFile(string FileName, GalleLin.ClientCommon.DownloadFileType FileType , Dictionary<string, string> AdditionalParameters = null, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({FileName}, {FileType})");
		            // Copying into a new dictionary leaves the caller's dictionary unchanged, and
		            // a null argument simply starts from an empty one.
		            Dictionary<string, string> parameters = new Dictionary<string, string>(AdditionalParameters ?? new Dictionary<string, string>());
		            // Any "FileType" key the caller supplied is overwritten, so the FileType
		            // argument always wins.
		            parameters["FileType"] = FileType.ToString();
		            return await client.PostFile<ClientCommon.WebServiceModels.BLOB.FileUploadResult>(globalData.Operator.ServerUrl, $"WebServices/FileDownload", FileName, parameters, token, 100).ConfigureAwait(false);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // A cancelled upload yields a new, unfilled FileUploadResult rather than an
		            // exception.
		            return new ClientCommon.WebServiceModels.BLOB.FileUploadResult();
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, $"{GalleLin.Common.Helpers.GetFullName(this)}(({FileName}, {FileType}))");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task DownloadFile(string FileName, GalleLin.ClientCommon.DownloadFileType FileType, string SavaAsFileName = null, bool Overwrite = true, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({FileName}, {FileType})");
		            // The local save path falls back to FileName when SavaAsFileName is null or
		            // empty, while only the name part of FileName is sent to the server; for
		            // "C:\temp\a.txt" the server sees "a.txt". The last argument works out to 600,
		            // ten minutes expressed in seconds, in the slot the other calls fill with 100.
		            return client.GetReadAsFileAsync(globalData.Operator.ServerUrl, $"WebServices/FileDownload",SavaAsFileName == null || SavaAsFileName.Length == 0 ? FileName : SavaAsFileName, new Dictionary<string, string>() { { "FileName",  System.IO.Path.GetFileName(FileName)}, { "FileType", FileType.ToString() } }, Overwrite, token, (int)System.TimeSpan.FromMinutes(10).TotalSeconds);
		        }
		        catch (System.OperationCanceledException)
		        {
		            return System.Threading.Tasks.Task.CompletedTask;
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, $"{GalleLin.Common.Helpers.GetFullName(this)}({FileName}, {FileType})");
		            throw;
		        }
		    }

		    public System.Threading.Tasks.Task<System.IO.Stream> DownloadFileAsStream(string FileName, ClientCommon.DownloadFileType FileType, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation($"{GalleLin.Common.Helpers.GetFullName(this)}({FileName}, {FileType})");
		            // Same parameters as DownloadFile, but the content is returned as a stream,
		            // which the caller then owns, instead of being written to disk.
		            return client.GetReadAsStreamAsync(globalData.Operator.ServerUrl, $"WebServices/FileDownload", new Dictionary<string, string>() { { "FileName",  System.IO.Path.GetFileName(FileName)}, { "FileType", FileType.ToString() } }, token, (int)System.TimeSpan.FromMinutes(10).TotalSeconds);
		        }
		        catch (System.OperationCanceledException)
		        {
		            // Stream.Null is an empty stream, so a caller reading it after cancellation
		            // gets zero bytes instead of a null reference.
		            return System.Threading.Tasks.Task.FromResult(System.IO.Stream.Null);
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, $"{GalleLin.Common.Helpers.GetFullName(this)}({FileName}, {FileType})");
		            throw;
		        }
		    }

		    public async System.Threading.Tasks.Task<int> UploadFloorMapItemImage(int FloorItemID, ClientCommon.WebServiceModels.Maps.FloorMapItemImage mapImage, System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
		    {
		        try
		        {
		            logger.LogInformation(GalleLin.Common.Helpers.GetFullName(this) + "(" + mapImage.ToJson() + ")");
		            // The form is awaited inside the using block so its parts, including the image
		            // stream, are disposed only after the post has completed.
		            using (System.Net.Http.MultipartFormDataContent formData = new System.Net.Http.MultipartFormDataContent())
		            {
		                // Each value travels as its own text field of the multipart form, keyed by
		                // the names the server reads: FileName, FileType, ID, FloorItemID and
		                // FloorImageType.
		                formData.Add(new System.Net.Http.StringContent(mapImage.ImageType.ToString()), "FileName");
		                formData.Add(new System.Net.Http.StringContent(ClientCommon.DownloadFileType.MapItemPicture.ToString()), "FileType");
		                formData.Add(new System.Net.Http.StringContent(mapImage.ID.ToString()), "ID");
		                formData.Add(new System.Net.Http.StringContent(FloorItemID.ToString()), "FloorItemID");
		                formData.Add(new System.Net.Http.StringContent(mapImage.ImageType.ToString()), "FloorImageType");
		                // If ImageSource is not a BitmapImage the as cast gives null, and the
		                // helper then supplies an empty stream, so the form still has an image
		                // part but with no bytes.
		                formData.Add(new System.Net.Http.StreamContent(BitmapImage2Stream(mapImage.ImageSource as System.Windows.Media.Imaging.BitmapImage)), "FloorMapItemImage", mapImage.ImageType.ToString());
		                // Only the id of the upload result is returned to the caller.
		                return (await client.Post<ClientCommon.WebServiceModels.BLOB.FileUploadResult>(globalData.Operator.ServerUrl, $"WebServices/FileDownload", formData, null, default(System.Threading.CancellationToken), (int)System.TimeSpan.FromMinutes(10).TotalSeconds)).id;
		            }
		        }
		        catch (System.OperationCanceledException)
		        {
		            // Unlike the other methods in this class, this one is async, so a cancellation
		            // during the awaited post also ends up here and returns int.MaxValue.
		            return int.MaxValue;
		        }
		        catch (System.Exception e)
		        {
		            logger.LogError(e, GalleLin.Common.Helpers.GetFullName(this) + "(" + mapImage.ToJson() + ")");
		            throw;
		        }
		    }

		    /// <summary>
		    /// Encodes a bitmap as a PNG held in memory; a null bitmap gives Stream.Null.
		    /// </summary>
		    System.IO.Stream BitmapImage2Stream(System.Windows.Media.Imaging.BitmapImage bitmapImage)
		    {
		        if (bitmapImage == null)
		        {
		            return System.IO.Stream.Null;
		        }

		        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
		        System.Windows.Media.Imaging.PngBitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
		        encoder.Interlace = System.Windows.Media.Imaging.PngInterlaceOption.On;
		        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapImage));
		        encoder.Save(memStream);
		        // Rewinding is needed because Save leaves the position at the end, and a reader
		        // starting there would see no data.
		        memStream.Position = 0;
		        return memStream;
		    }
		}
	}
}
