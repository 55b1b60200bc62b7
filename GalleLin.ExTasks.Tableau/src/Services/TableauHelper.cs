using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.ExTasks.Tableau.Interfaces;
using GalleLin.ExTasks.Tableau.Models;
using GalleLin.ExTasks.Tableau.Models.API;

namespace GalleLin.ExTasks.Tableau.Services
{
    public class TableauHelper : ITableauHelper
    {
        /// <summary>
        /// The constructor assigns this to the injected client's ClientName, so every request this
        /// helper makes runs under that name.
        /// </summary>
        public const string TableauClienyName = "TableauClient";
        public readonly ILoggerAdapter<TableauHelper> logger;
        public readonly IHttpClient httpClient;
        /// <summary>
        /// Prefix for every request path; each method appends its endpoint, for example
        /// /auth/signin or /sites/{SiteID}/workbooks.
        /// </summary>
        public const string urlBasePath = "/api/3.23";
        public TableauHelper(ILoggerAdapter<TableauHelper> logger, IHttpClient httpClient)
        {
            this.logger = logger;
            this.httpClient = httpClient;
            this.httpClient.ClientName = TableauClienyName;
        }
        /// <summary>
        /// Signs in with the account's login, password and site name and returns the server's reply
        /// as received; it fills no AuthenticationData, so the caller takes the token, site id and
        /// user id from the returned credentials.
        /// </summary>
        public async Task<LoginResponse> LoginAsync(TableauAccount Account, CancellationToken cancellationToken = default)
        {
            try
            {
                string baseAddress = "https://" + Account.ServerAddress;
                string path = $"{urlBasePath}/auth/signin";
                LoginRequest requestData = new();
                requestData.credentials.name = Account.Login;
                requestData.credentials.password = Account.Password;
                requestData.credentials.site.contentUrl = Account.SiteName;
                // Cleared first so that headers left by an earlier call, such as an X-Tableau-Auth
                // token, are not sent with the sign-in request.
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("Accept", "application/json");
                // The fourth argument is the same slot that PublishWorbook fills with a dictionary
                // of parameters; sign-in passes null and sends none.
                LoginResponse response = await httpClient.Post<LoginResponse>(baseAddress, path, requestData, null!, cancellationToken).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                return response;
            }
            catch (Exception e)
            {
                // Logs under a name built from this instance and the method, then rethrows with a
                // bare throw so the caller gets the original exception and stack trace.
                logger.LogError(e, Helpers.GetFullName(this, nameof(LoginAsync)));
                throw;
            }
        }
        /// <summary>
        /// Signs out the session held in authenticationData and then blanks all five of its fields,
        /// so the same object afterwards fails the ServerAddress check of every other method here.
        /// Only ServerAddress is checked up front.
        /// </summary>
        public async Task Logout(AuthenticationData authenticationData, CancellationToken cancellationToken = default)
        {
            // This check and the other argument checks in this class run before the try block, so
            // their exceptions are thrown without being logged.
            if (string.IsNullOrEmpty(authenticationData.ServerAddress))
            {
                throw new ArgumentNullException("ServerAddress", "ServerAddress property is null");
            }
            try
            {
                string baseAddress = "https://" + authenticationData.ServerAddress;
                string path = $"{urlBasePath}/auth/signout";
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("Accept", "application/json");
                httpClient.RequestOptions.Add("X-Tableau-Auth", authenticationData.SecurityToken);
                // Posts with no body, and the reply is not read.
                await httpClient.Post(baseAddress, path, null, null!, cancellationToken).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                // Reached only if the post did not throw; on failure the data keeps its values and
                // the exception propagates.
                authenticationData.ServerAddress = string.Empty;
                authenticationData.SecurityToken = string.Empty;
                authenticationData.SiteContentUrl = string.Empty;
                authenticationData.SiteID = string.Empty;
                authenticationData.UserID = string.Empty;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Logout)));
                throw;
            }
        }
        /// <summary>
        /// Collects every workbook of the site by requesting pages of 100 that carry only the id,
        /// name and contentUrl fields, and returns them in one list in page order.
        /// </summary>
        public async Task<IEnumerable<WorkbooksListResponse.Workbook>> GetWorkbooks(AuthenticationData authenticationData, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(authenticationData.ServerAddress))
            {
                throw new ArgumentNullException("ServerAddress", "ServerAddress property is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SecurityToken))
            {
                throw new ArgumentNullException("SecurityToken", "SecurityToken is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SiteID))
            {
                throw new ArgumentNullException("SiteID", "SiteID is null");
            }
            // Page numbers start at 1 because the loop increments before its first request.
            int PageSize = 100;
            int PageNumber = 0;
            bool notLAstPage;
            List<WorkbooksListResponse.Workbook> result = new();
            try
            {
                string baseAddress = "https://" + authenticationData.ServerAddress;
                string path = $"{urlBasePath}/sites/{authenticationData.SiteID}/workbooks";
                // Each list call starts from empty RequestOptions and adds only the token header;
                // no Accept header is set here, unlike sign-in and sign-out.
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("X-Tableau-Auth", authenticationData.SecurityToken);
                do
                {
                    PageNumber++;
                    var response = await httpClient.Get<WorkbooksListResponse>(baseAddress,
                                                            path,
                                                            new Dictionary<string, string>() {
                                                                { "fields", "id,name,contentUrl" },
                                                                { "pageSize", PageSize.ToString() },
                                                                { "pageNumber", PageNumber.ToString() }
                                                            },
                                                            cancellationToken).ConfigureAwait(false);
                    // A page whose workbooks object or workbook list is null adds nothing instead
                    // of throwing.
                    result.AddRange(response!.workbooks?.workbook ?? Array.Empty<WorkbooksListResponse.Workbook>());
                    // The loop continues while items remain past this page. With totalAvailable
                    // 250, page 1 (250 > 100) and page 2 (250 > 200) continue, and page 3 (250 >
                    // 300) stops after three requests. With exactly 200 it stops after page 2, and
                    // with 0 after one request.
                    notLAstPage = response.pagination.totalAvailable > PageNumber * PageSize;
                }
                while (notLAstPage);
                httpClient.RequestOptions.Clear();
                return result;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetWorkbooks)));
                throw;
            }
        }
        /// <summary>
        /// Pages through the site's projects like GetWorkbooks does, but sends no fields parameter,
        /// only pageSize and pageNumber.
        /// </summary>
        public async Task<IEnumerable<ProjectsListResponse.Project>> GetProjects(AuthenticationData authenticationData, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(authenticationData.ServerAddress))
            {
                throw new ArgumentNullException("ServerAddress", "ServerAddress property is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SecurityToken))
            {
                throw new ArgumentNullException("SecurityToken", "SecurityToken is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SiteID))
            {
                throw new ArgumentNullException("SiteID", "SiteID is null");
            }
            int PageSize = 100;
            int PageNumber = 0;
            bool notLAstPage;
            List<ProjectsListResponse.Project> result = new();
            try
            {
                string baseAddress = "https://" + authenticationData.ServerAddress;
                string path = $"{urlBasePath}/sites/{authenticationData.SiteID}/projects";
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("X-Tableau-Auth", authenticationData.SecurityToken);
                do
                {
                    PageNumber++;
                    var response = await httpClient.Get<ProjectsListResponse>(baseAddress,
                                                            path,
                                                            new Dictionary<string, string>() {                                                                
                                                                { "pageSize", PageSize.ToString() },
                                                                { "pageNumber", PageNumber.ToString() }
                                                            },
                                                            cancellationToken).ConfigureAwait(false);
                    // Handles a null response as well as null lists, adding nothing for that page.
                    result.AddRange(response?.projects?.project ?? Array.Empty<ProjectsListResponse.Project>());
                    // A missing response or pagination counts as totalAvailable 0, which ends the
                    // loop after the current page; totalAvailable 150, for example, takes two
                    // pages (150 > 100, then 150 > 200 is false).
                    notLAstPage = (response?.pagination?.totalAvailable ?? 0) > PageNumber * PageSize;
                }
                while (notLAstPage);
                httpClient.RequestOptions.Clear();
                return result;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetProjects)));
                throw;
            }
        }
        /// <summary>
        /// Deletes one workbook by id with an HTTP DELETE to that workbook's path under the site;
        /// all four values must be non-empty before anything is sent.
        /// </summary>
        public async Task DeleteWorkbooks(AuthenticationData authenticationData,
                                                  string WorkBookID,
                                                  CancellationToken cancellationToken = default
                                                 )
        {
            if (string.IsNullOrEmpty(authenticationData.ServerAddress))
            {
                throw new ArgumentNullException("ServerAddress", "ServerAddress property is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SecurityToken))
            {
                throw new ArgumentNullException("SecurityToken", "SecurityToken is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SiteID))
            {
                throw new ArgumentNullException("SiteID", "SiteID is null");
            }
            if(string.IsNullOrEmpty(WorkBookID))
            {
                throw new ArgumentNullException("WorkBookID", "WorkBookID is null");
            }
            try
            {
                string baseAddress = "https://" + authenticationData.ServerAddress;
                string path = $"{urlBasePath}/sites/{authenticationData.SiteID}/workbooks/{WorkBookID}";
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("X-Tableau-Auth", authenticationData.SecurityToken);
                // Sends no body or parameters, and nothing from the reply is returned.
                await httpClient.Delete(baseAddress, path, null, cancellationToken).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(DeleteWorkbooks)));
                throw;
            }
        }
        /// <summary>
        /// Publishes a local file in three stages that share one upload session: a POST to
        /// fileUploads opens the session, one PUT per 10 MiB chunk appends the bytes in order, and
        /// a multipart POST to workbooks names the session, the workbook and the project. ProjectID
        /// gets no emptiness check here.
        /// </summary>
        public async Task<PublishWorkbookResponse> PublishWorbook(AuthenticationData authenticationData,
                                                                  string ProjectID,
                                                                   string WorkBookName,
                                                                   string FileName,
                                                  CancellationToken cancellationToken = default
                                                 )
        {
            if (string.IsNullOrEmpty(authenticationData.ServerAddress))
            {
                throw new ArgumentNullException("ServerAddress", "ServerAddress property is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SecurityToken))
            {
                throw new ArgumentNullException("SecurityToken", "SecurityToken is null");
            }
            if (string.IsNullOrEmpty(authenticationData.SiteID))
            {
                throw new ArgumentNullException("SiteID", "SiteID is null");
            }
            if(string.IsNullOrEmpty(WorkBookName))
            {
                throw new ArgumentNullException("WorkBookName", "WorkBookName is null");
            }
            // The existence check runs before the try, so a missing file raises
            // FileNotFoundException without being logged.
            if (!File.Exists(FileName))
            {
                throw new FileNotFoundException(FileName);
            }
            try
            {
                string baseAddress = "https://" + authenticationData.ServerAddress;
                string path = $"{urlBasePath}/sites/{authenticationData.SiteID}/fileUploads";
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions.Add("X-Tableau-Auth", authenticationData.SecurityToken);
                // Both headers stay set for the session request, every chunk and the final
                // publish, because RequestOptions is cleared only at the end.
                httpClient.RequestOptions.Add("Accept", "application/json");

                // Opens the upload session with an empty body; the reply's uploadSessionId links
                // the chunks to the final publish.
                var resp = await httpClient.Post<FileUploadResponse>(baseAddress, path, null, null!, cancellationToken).ConfigureAwait(false);
                string sessionID = resp.fileUpload?.uploadSessionId;
                // Without a session id no chunk can be addressed, so the method stops here; this
                // exception is thrown inside the try and is therefore logged.
                if(string.IsNullOrEmpty(sessionID))
                {
                    throw new Exception("SessionID not returned by fileUploads method");
                }
                using (var fileStream = File.OpenRead(FileName))
                {
                    // Chunks are 10 MiB (10,485,760 bytes) and the count rounds up: a 25 MiB file
                    // (26,214,400 bytes) gives 2 full chunks plus 1 for the 5,242,880-byte
                    // remainder, 3 in all, while an empty file gives 0 chunks and no PUT.
                    int chunk_size = 1024 * 1024 * 10;
                    int totalChunks = (int)(fileStream.Length / chunk_size);
                    if (fileStream.Length % chunk_size != 0)
                        totalChunks += 1;
                    // Each PUT appends to the session, so chunks must go in file order, which the
                    // sequential reads below provide.
                    path =  $"{urlBasePath}/sites/{authenticationData.SiteID}/fileUploads/{sessionID}";
                    for (int i = 0; i < totalChunks; i++)
                    {
                        // A new MultipartContent defaults to multipart/mixed with its own
                        // boundary; each chunk gets a fresh body with an empty JSON
                        // request_payload part followed by the file part.
                        var multipartContent = new MultipartContent();

                        var emptyPayload = new StringContent(string.Empty);
                        emptyPayload.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                        emptyPayload.Headers.TryAddWithoutValidation("Content-Disposition", "name=\"request_payload\"");
                        multipartContent.Add(emptyPayload);


                        // startPos only sizes the buffer, because each read advances the stream
                        // position itself. The long cast keeps i * chunk_size from overflowing int
                        // from chunk 205 on (205 × 10,485,760 = 2,149,580,800). In the 25 MiB
                        // example the last chunk starts at 20,971,520.
                        long startPos = (long)i * chunk_size;
                        long remainedBytes = fileStream.Length - startPos;
                        // The cast back to int stays in range because the value is at most
                        // chunk_size; in the 25 MiB example the last length is min(5,242,880,
                        // 10,485,760) = 5,242,880.
                        int length = (int)Math.Min(remainedBytes, chunk_size);


                        var buff = new byte[length];
                        await fileStream.ReadAsync(buff, 0, buff.Length, cancellationToken).ConfigureAwait(false);

                        var fileContent = new ByteArrayContent(buff);
                        // The file part is named tableau_file; its Content-Type is removed and set
                        // to application/octet-stream through TryAddWithoutValidation.
                        fileContent.Headers.TryAddWithoutValidation("Content-Disposition", "name=\"tableau_file\"; filename=\"FILE-NAME\"");
                        fileContent.Headers.Remove("Content-Type");
                        fileContent.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
                        multipartContent.Add(fileContent);
                        // Sends this chunk to the session path with no parameters; a failure here
                        // leaves the loop and skips publishing.
                        resp = await httpClient.Put<FileUploadResponse>(baseAddress, path, multipartContent, null!, cancellationToken).ConfigureAwait(false);
                    }
                    fileStream.Close();
                }
                // The publish body reuses the request_payload part name but now carries the
                // serialized request; showTabs is set to true, overriding its false default.
                var requestData2 = new PublishWorkbookRequest();
                requestData2.workbook.name = WorkBookName;
                requestData2.workbook.showTabs = true;
                requestData2.workbook.project.id = ProjectID;                
                path = $"{urlBasePath}/sites/{authenticationData.SiteID}/workbooks";
                var multipart2Content = new MultipartContent();                
                // Newtonsoft keeps the property names as written by default, so the lower-case
                // names become the JSON keys.
                var emptyPayload2 = new StringContent(JsonConvert.SerializeObject(requestData2));
                emptyPayload2.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                emptyPayload2.Headers.TryAddWithoutValidation("Content-Disposition", "name=\"request_payload\"");
                multipart2Content.Add(emptyPayload2);

                // The dictionary passes uploadSessionId, workbookType twbx and overwrite true, so
                // the workbook is built as a packaged workbook from the bytes uploaded to that
                // session, and a workbook of the same name may be replaced.
                var x2 = await httpClient.Post<PublishWorkbookResponse>(baseAddress, path, multipart2Content,
                                                    new Dictionary<string, string>() {
                                                         { "uploadSessionId", sessionID },
                                                         { "workbookType", "twbx" },
                                                         { "overwrite", "true" }
                                                    },
                                                             cancellationToken).ConfigureAwait(false);

                // Clears the token and Accept headers only on success; the server's publish reply
                // is returned as received.
                httpClient.RequestOptions.Clear();
                return x2;
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(PublishWorbook)));
                throw;
            }
        }
    }
}
