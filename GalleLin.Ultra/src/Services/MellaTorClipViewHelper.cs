/*
 * Shows a recorded clip for a CCTV camera: it checks the stored Mgi settings, asks the helper
 * whether the camera is proxied through another server, fetches the clip, and opens a viewer page
 * on the operator's server with the clip URL as a query parameter. PlayClip returns an empty
 * string on success and a message text in every other case, including logged exceptions.
 */
using System.Web;
using System.Windows;
using System.Windows.Threading;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common.Interfaces;
using IDornemexHelper = GalleLin.ExTasks.SoltaVo.Interfaces.IMgiHelper;
using DornemexServerAddress = GalleLin.ExTasks.SoltaVo.Models.MgiServerAddress;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using Clip = GalleLin.ExTasks.SoltaVo.Models.Clip;
using CctvCamera = GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera;

namespace GalleLin.Ultra.Services;

/// <summary>
/// Opens a recorded Dornemex clip in the browser, or returns the text that explains why it cannot
/// be shown.
/// </summary>
public class MellaTorClipViewHelper : IMellaTorClipView
{
    private readonly ILoggerAdapter<MellaTorClipViewHelper> logger;
    private readonly IDornemexHelper dornemexHelper;
    private readonly ICctvSettings cctvSettins;
    private readonly ICctvCameras cctvCameras;
    private readonly GlobalData globalData;

    public MellaTorClipViewHelper(ILoggerAdapter<MellaTorClipViewHelper> logger, IDornemexHelper dornemexHelper, ICctvSettings cctvSettins,
        ICctvCameras cctvCameras, GlobalData globalData)
    {
        this.logger = logger;
        this.dornemexHelper = dornemexHelper;
        this.cctvSettins = cctvSettins;
        this.cctvCameras = cctvCameras;
        this.globalData = globalData;
        // The helper gets a new server address object once, at construction; PlayClip may still
        // pass a separate address for each call.
        this.dornemexHelper.ServerAddress = new DornemexServerAddress();
    }

    public async Task<string> PlayClip(CctvCamera camera, int DornemexClipID)
    {
        try
        {
            var settings = await cctvSettins.Get().ConfigureAwait(false);
            var groupedToken = settings?.Mgi?.GroupedToken;
            // The token check runs before the online check, so a missing token is reported as a
            // settings problem even when the server is also offline.
            if (string.IsNullOrEmpty(groupedToken))
            {
                return "DORNEMEX Settings is empty or invalid. Please configure DORNEMEX CCTV Settings.";
            }
            // Only an explicit IsOnline of true passes; a null or false value counts as offline.
            if (settings == null || (settings.Mgi?.IsOnline != true))
            {
                return "DORNEMEX server is offline.";
            }
            
            string? sAddress = null;

            // Camera fields are turned from null into empty strings, and the grouped token already
            // read from settings is handed back through the delegate rather than fetched again.
            var checkSelfResult =
                await dornemexHelper.IsProxyCameraAsync(
                    new CameraData
                    {
                        AllToken = camera.MGICamera.AllToken ?? string.Empty, Name = camera.MGICamera.Name ?? string.Empty
                    },
                    GetGroupedToken: _ => Task.FromResult(groupedToken)).ConfigureAwait(false);

            // The proxy server's address is used only when the camera is proxied and a token came
            // back; otherwise sAddress stays null for GetClip.
            if (checkSelfResult.IsProxyCamera &&  !string.IsNullOrEmpty(checkSelfResult.AllToken))
            {
                sAddress = checkSelfResult.ServerAddress;
            }

            Clip? clip = null;
            // Any failure while fetching the clip is swallowed and then handled below as a missing
            // clip.
            try
            {
                clip = await dornemexHelper
                    .GetClip(camera.MGICamera.AllToken, DornemexClipID, sAddress)
                    .ConfigureAwait(false);
            }
            catch
            {
            }

            string? sUrl;
            if (!string.IsNullOrEmpty(clip?.url))
            {
                // Example: a server URL ending in '/' loses the slash, then
                // '/DORNEMEX/clip.html?src=' and the URL-encoded clip address are appended, so
                // characters such as '&' in the clip URL stay inside the src parameter.
                sUrl =globalData.Operator.ServerUrl.TrimEnd('/') + "/DORNEMEX/clip.html?src=" +
                      HttpUtility.UrlEncode(clip.url);
            }
            else
            {
                // A clip with a positive id but no URL exists on the server, so its status picks
                // the message; a null clip, or an id of zero or less, is reported as missing.
                if (clip is not null && clip.id > 0)
                {
                    return clip.status switch
                    {
                        ClipStatus.pending => "The clip is not been ready yet",
                        ClipStatus.error => $"The clip was not created by error: {clip.error_code}",
                        _ => "The clip does not exist"
                    };
                }
                return "The clip does not exist";
            }
            
            // The viewer is launched only once a URL has been built; every earlier exit returns a
            // message instead.
            this.ProcessStart(sUrl);
            return string.Empty;
        }
        catch (Exception x)
        {
            logger.LogError(x, "MellaTorClipViewHelper.PlayClip");
            // Errors outside the clip fetch are logged and returned as the message rather than
            // thrown.
            return x.Message;
        }

    }

      
}
