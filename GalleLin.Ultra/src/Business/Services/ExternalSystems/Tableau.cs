/*
 * Brings plugin files in a Tableau folder under the application's base directory in line with the
 * server's plugin list, creating the folder first if needed. A plugin whose local file is an
 * assembly with a version at least the server's is skipped; any other is passed to LoadPluginFile
 * with its target path. Cancellation ends the loop quietly, while other errors stop it and are
 * logged.
 */
using System.IO;
using System.Reflection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;

namespace GalleLin.Ultra.Business.Services.ExternalSystems;
using Helpers = GalleLin.Common.Helpers;

public class Tableau(ILoggerAdapter<Tableau> logger, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ITableau tableau) : ITableau
{
    public async Task LoadThemeauPlugins(CancellationToken token = default)
    {
        try
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tableau");
            
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var plugins = await tableau.GetPluginsList(token).ConfigureAwait(false);

            foreach (var plugin in plugins)
            {
                var filePath = Path.Combine(folder, plugin.FileName);
                if (File.Exists(filePath) && GetLocalVersion(filePath) is { } localVersion && localVersion >= plugin.Version)
                {
                    continue;
                }

                await tableau.LoadPluginFile(filePath, plugin.ID, plugin.IsGlobal, token).ConfigureAwait(false);
            }

        }
        catch (OperationCanceledException)
        {

        }
        catch (Exception ex)
        {
            // Any other failure stops the remaining downloads and is only logged.
            logger.LogError(ex, Helpers.GetFullName(this));            
        }
    }

    private static Version? GetLocalVersion(string filePath)
    {
        try
        {
            return AssemblyName.GetAssemblyName(filePath).Version;
        }
        catch (Exception ex) when (ex is BadImageFormatException or IOException)
        {
            return null;
        }
    }
}
