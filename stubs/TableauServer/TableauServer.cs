// Stands in for a Tableau Server's REST API (version 3.23) as GalleLin.ExTasks.Tableau (TableauHelper) calls it: HTTPS on
// loopback with this project's localhost certificate (sent with its CA). One site, one user, one project.
// POST auth/signin (JSON credentials; answers token, site id, user id), POST auth/signout, GET
// sites/{site}/projects, POST sites/{site}/fileUploads (opens an upload session), PUT
// sites/{site}/fileUploads/{session} (multipart: request_payload, tableau_file appended), POST
// sites/{site}/workbooks?uploadSessionId=&workbookType=&overwrite= (multipart request_payload: workbook name and
// project id; publishes the session's file). Every call but sign-in needs X-Tableau-Auth. Answers are JSON.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Net.Http.Headers;

namespace TableauServer
{
    public sealed class TableauServer : IAsyncDisposable
    {
        private const string Api = "/api/3.23";
        private readonly string login, password, site, project;
        private readonly string siteId = Guid.NewGuid().ToString(), userId = Guid.NewGuid().ToString(), projectId = Guid.NewGuid().ToString();
        private readonly ConcurrentDictionary<string, bool> tokens = new();
        private readonly ConcurrentDictionary<string, MemoryStream> uploads = new();
        private WebApplication app;

        /// <summary>The root this server's certificate chains to: a client trusts it as the server's users do.</summary>
        public static X509Certificate2 Root { get; } = X509Certificate2.CreateFromPem(Resource("cert.root.pem"));

        public int Port { get; private set; }
        /// <summary>The server address as Tableau's settings hold it (host and port, no scheme).</summary>
        public string Address => "localhost:" + Port;
        /// <summary>Every workbook published: name, project id and the file.</summary>
        public BlockingCollection<(string Name, string ProjectID, byte[] File)> Workbooks { get; } = new();
        /// <summary>Sessions signed out so far.</summary>
        public int SignOuts;
        public string ProjectID => projectId;

        public TableauServer(string login, string password, string site, string project)
        {
            this.login = login;
            this.password = password;
            this.site = site;
            this.project = project;
        }

        public async Task StartAsync()
        {
            var ca = X509Certificate2.CreateFromPem(Resource("cert.ca.pem"));
            using var pem = X509Certificate2.CreateFromPem(Resource("cert.server.crt"), Resource("cert.server.key"));
            var certificate = X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null);

            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.Services.AddRoutingCore();
            builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(certificate, o => o.ServerCertificateChain = new X509Certificate2Collection(ca))));
            app = builder.Build();

            // Only name and password credentials are read, and a body lacking them throws in
            // GetProperty and ends in a server error, whereas Tableau also signs in with a
            // personal access token. Tokens issued here never expire, unlike Tableau's.
            app.MapPost(Api + "/auth/signin", async (HttpContext c) =>
            {
                using var body = await JsonDocument.ParseAsync(c.Request.Body, cancellationToken: c.RequestAborted);
                var credentials = body.RootElement.GetProperty("credentials");
                if (credentials.GetProperty("name").GetString() != login || credentials.GetProperty("password").GetString() != password
                    || credentials.GetProperty("site").GetProperty("contentUrl").GetString() != site)
                    return Results.Json(new { error = new { summary = "Signin Error", detail = "Error signing in to Tableau Server", code = "401001" } }, statusCode: 401);
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = true;
                return Results.Json(new { credentials = new { site = new { id = siteId, contentUrl = site }, user = new { id = userId }, token } });
            });
            app.MapPost(Api + "/auth/signout", (HttpContext c) =>
            {
                if (!tokens.TryRemove(c.Request.Headers["X-Tableau-Auth"].ToString(), out _))
                    return Unauthorized();
                Interlocked.Increment(ref SignOuts);
                return Results.NoContent();
            });
            // Always answers the single project on page 1 and ignores the paging and filter query
            // parameters that Tableau applies.
            app.MapGet(Api + "/sites/{id}/projects", (HttpContext c, string id) => Denied(c, id) ?? Results.Json(new
            {
                pagination = new { pageNumber = 1, pageSize = 100, totalAvailable = 1 },
                projects = new { project = new[] { new { id = projectId, name = project } } },
            }));
            app.MapPost(Api + "/sites/{id}/fileUploads", (HttpContext c, string id) =>
            {
                if (Denied(c, id) is IResult denied)
                    return denied;
                string session = Guid.NewGuid().ToString();
                uploads[session] = new MemoryStream();
                return Results.Json(new { fileUpload = new { uploadSessionId = session, fileSize = 0 } }, statusCode: 201);
            });
            app.MapPut(Api + "/sites/{id}/fileUploads/{session}", async (HttpContext c, string id, string session) =>
            {
                if (Denied(c, id) is IResult denied)
                    return denied;
                if (!uploads.TryGetValue(session, out var file))
                    return Results.Json(new { error = new { summary = "Resource Not Found", code = "404003" } }, statusCode: 404);
                var parts = await ReadParts(c);
                if (!parts.TryGetValue("tableau_file", out var chunk))
                    return Results.Json(new { error = new { summary = "Bad Request", code = "400000" } }, statusCode: 400);
                file.Write(chunk);
                return Results.Json(new { fileUpload = new { uploadSessionId = session, fileSize = file.Length } });
            });
            app.MapPost(Api + "/sites/{id}/workbooks", async (HttpContext c, string id) =>
            {
                if (Denied(c, id) is IResult denied)
                    return denied;
                // Publishing needs an upload session here and accepts only workbookType twbx,
                // whereas Tableau also takes twb files and, for small files, the workbook inside
                // the publish request itself.
                if (!uploads.TryRemove(c.Request.Query["uploadSessionId"].ToString(), out var file) || c.Request.Query["workbookType"] != "twbx")
                    return Results.Json(new { error = new { summary = "Bad Request", code = "400000" } }, statusCode: 400);
                var parts = await ReadParts(c);
                using var payload = JsonDocument.Parse(parts["request_payload"]);
                var workbook = payload.RootElement.GetProperty("workbook");
                string name = workbook.GetProperty("name").GetString()!, project = workbook.GetProperty("project").GetProperty("id").GetString()!;
                if (project != projectId)
                    return Results.Json(new { error = new { summary = "Resource Not Found", code = "404005" } }, statusCode: 404);
                // The overwrite parameter is ignored, so publishing a name twice keeps both;
                // Tableau answers 409 when the name exists in the project and overwrite is false.
                Workbooks.Add((name, project, file.ToArray()));
                return Results.Json(new { workbook = new { id = Guid.NewGuid().ToString(), name, project = new { id = project } } }, statusCode: 201);
            });

            await app.StartAsync();
            Port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()).Port;
        }

        /// <summary>Null when the call carries a session's token for this site; else Tableau's answer.</summary>
        private IResult Denied(HttpContext c, string id)
        {
            if (!tokens.ContainsKey(c.Request.Headers["X-Tableau-Auth"].ToString()))
                return Unauthorized();
            return id == siteId ? null : Results.Json(new { error = new { summary = "Forbidden", code = "403069" } }, statusCode: 403);
        }

        private static IResult Unauthorized() => Results.Json(new { error = new { summary = "Unauthorized Access", code = "401002" } }, statusCode: 401);

        /// <summary>The parts of a multipart body by the name in their Content-Disposition.</summary>
        private static async Task<Dictionary<string, byte[]>> ReadParts(HttpContext c)
        {
            var parts = new Dictionary<string, byte[]>();
            string boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(c.Request.ContentType).Boundary).ToString();
            var reader = new MultipartReader(boundary, c.Request.Body);
            for (var section = await reader.ReadNextSectionAsync(c.RequestAborted); section != null; section = await reader.ReadNextSectionAsync(c.RequestAborted))
            {
                string disposition = section.Headers!["Content-Disposition"].ToString();
                int at = disposition.IndexOf("name=\"", StringComparison.Ordinal) + 6;
                using var data = new MemoryStream();
                await section.Body.CopyToAsync(data, c.RequestAborted);
                parts[disposition.Substring(at, disposition.IndexOf('"', at) - at)] = data.ToArray();
            }
            return parts;
        }

        private static string Resource(string name)
        {
            using var reader = new StreamReader(typeof(TableauServer).Assembly.GetManifestResourceStream("TableauServer." + name)!);
            return reader.ReadToEnd();
        }

        public async ValueTask DisposeAsync()
        {
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }
    }
}
