/*
 * Builds a map from building name to access level. It reads a comma-separated dorm file and
 * matches its level names against the access levels fetched from IMillenniumNet. On the first
 * successful fetch it also turns the configured mandatory access level names into ID and tenant
 * pairs and caches them in a public list. The file path and the mandatory names come from the
 * shared ModuleConfiguration. A failed fetch or a missing file gives an empty map instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.GalneTo.Interfaces;
using GalleLin.ExTasks.GalneTo.Models;

namespace GalleLin.ExTasks.GalneTo.Services;

public class BuildingSettings : IBuildingSettings
{
    private readonly ILoggerAdapter<BuildingSettings> logger;
    private readonly ModuleConfiguration configuration;

    /// <summary>
    /// Stays null until the first successful GetBuildingAccessLevel call. After that it is never
    /// rebuilt, so later changes to MandatoryAccessLevels are not picked up.
    /// </summary>
    public List<MandatoryAccessLevelID> MandatoryAccessLevelIDTenantID { get; private set; }

    public BuildingSettings
    (
        ILoggerAdapter<BuildingSettings> logger,
        ModuleConfiguration configuration
    )
    {
        this.logger = logger;
        this.configuration = configuration;
    }

    public async Task<Dictionary<string, BuildingAccessLevel>> GetBuildingAccessLevel(IMillenniumNet millenniumNet, CancellationToken token = default)
    {
        var buildingAccessLevels = new Dictionary<string, BuildingAccessLevel>();
        IList<AccessLevel> accessLevels;
        try
        {
            accessLevels = await millenniumNet.AccessLevels_GetListAsync(null, null, token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetFullName(this, nameof(GetBuildingAccessLevel)));
            return buildingAccessLevels;
        }
        if (MandatoryAccessLevelIDTenantID == null)
        {
            MandatoryAccessLevelIDTenantID = [];
            if (configuration.MandatoryAccessLevels != null)
            {
                foreach (var item in configuration.MandatoryAccessLevels)
                {
                    // Configured names are trimmed, then matched case-sensitively and exactly
                    // against level names. A name with no match is dropped without a log entry.
                    var accessLevel = accessLevels.FirstOrDefault(x => x.Name == item.Trim());
                    if (accessLevel != null)
                    {
                        MandatoryAccessLevelIDTenantID.Add(new MandatoryAccessLevelID
                        {
                            AccessLevelID = accessLevel.ID,
                            TenantID = accessLevel.TenantID
                        });
                    }
                }
            }
        }
        // DormFile is resolved against the application base directory, not the working directory.
        // An absolute DormFile replaces that base under Path.Combine.
        var dormFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configuration.DormFile);
        if (!File.Exists(dormFilePath))
        {
            logger.LogError(Helpers.GetFullName(this, nameof(GetBuildingAccessLevel)) + " File \"" + dormFilePath + "\" not found.");
            return buildingAccessLevels;
        }
        using var sr = new StreamReader(dormFilePath);
        char[] splitBy = [','];
        string line;
        // Reading stops at end of file or at the first empty or whitespace-only line, so no line
        // after a blank line is read.
        while (string.IsNullOrWhiteSpace(line = await sr.ReadLineAsync().ConfigureAwait(false)) == false)
        {
            // For example, 'B7, Level A, x' splits into three parts: 'B7' becomes the key, 'Level
            // A' is the level name, and the third field is not used.
            var arr = line.Split(splitBy);
            if (arr.Length != 3)
            {
                logger.LogWarning(Helpers.GetFullName(this, nameof(GetBuildingAccessLevel)) + " Wrong line \"" + line + "\" (should be two ',' symbols).");
                continue;
            }
            var level = accessLevels.FirstOrDefault(x => x.Name == arr[1].Trim());
            if (level == null)
            {
                logger.LogWarning(Helpers.GetFullName(this, nameof(GetBuildingAccessLevel)) + $@" Access Level with name ""{arr[1].Trim()}"" not found. (Line - ""{line}"").");
                continue;
            }
            // When a building is listed twice, the entry from its later line is kept.
            buildingAccessLevels[arr[0].Trim()] = new BuildingAccessLevel
            {
                AccessLevelID = level.ID,
                AccessLevelName = level.Name,
                Building = arr[0].Trim(),
                TenantID = level.TenantID
            };
        }
        sr.Close();
        return buildingAccessLevels;
    }
}
