/*
 * Loads the module's XML configuration file, checks its required settings and copies a valid
 * result into the shared ModuleConfiguration. The constructor derives the file name from the
 * assembly. ReadAsync waits until the file can be opened, deserializes its root element into a
 * ModuleConfiguration, validates it, and returns true only after Update has run. Every failure,
 * cancellation included, is logged and returned as false, and the shared configuration is left
 * unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.GalneTo.Interfaces;
using GalleLin.ExTasks.GalneTo.Models;

namespace GalleLin.ExTasks.GalneTo.Services;

public class ConfigReader : IConfigReader
{
    private readonly ILoggerAdapter<ConfigReader> logger;
    private readonly ModuleConfiguration configuration;
    private readonly string configFileName;

    public ConfigReader(ILoggerAdapter<ConfigReader> logger, ModuleConfiguration configuration)
    {
        this.logger = logger;
        this.configuration = configuration;
        // For example, an assembly at /app/GalleLin.ExTasks.GalneTo.dll gives
        // 'GalleLin.ExTasks.GalneTo.config'. The name carries no directory, so it is looked up
        // relative to the current working directory.
        configFileName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location) + ".config";
        // A missing file is only logged here. Construction still succeeds, and ReadAsync deals
        // with the file later.
        if (File.Exists(configFileName) == false)
        {
            logger.LogError(Helpers.GetFullName(this, ".ctor") + " Configuration file " + configFileName + " not found");
        }
    }

    /// <summary>
    /// Some time file lock and can't read
    /// need to wait while process opens when we can read or write.
    /// </summary>
    private static async Task WaitReady(string fileName, CancellationToken token = default)
    {
        // Polls every 500 ms until the file opens for read and write. A missing or locked file
        // keeps it polling until the token cancels. An access denial ends the wait and leaves the
        // error to the load that follows.
        while (true)
        {
            try
            {
                using var stream = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                if (stream != null)
                    break;
            }
            catch (FileNotFoundException) { }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { break; }
            await Task.Delay(500, token).ConfigureAwait(false);
        }
    }

    public async Task<bool> ReadAsync(CancellationToken token = default)
    {
        try
        {
            await WaitReady(configFileName, token).ConfigureAwait(false);
            var document = new XmlDocument();
            document.Load(configFileName);
            var xmlSerializer = new XmlSerializer(typeof(ModuleConfiguration));
            if (document.DocumentElement == null)
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains configuration or bad formatted");
                return false;
            }
            // Only the root element's outer XML is deserialized, so the root must match what
            // XmlSerializer expects for ModuleConfiguration.
            if (xmlSerializer.Deserialize(new StringReader(document.DocumentElement.OuterXml)) is not ModuleConfiguration config)
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains configuration");
                return false;
            }
            // The checks run in order, and the first one that fails logs its node name and returns
            // false.
            if (string.IsNullOrEmpty(config.SqlConnectionStagingString))
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <SqlConnectionStagingString> node");
                return false;
            }
            // A card format below 1 is rejected the same way as a missing node.
            if (config.Card1CardFormat < 1)
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <Card1CardFormat> node");
                return false;
            }
            if (config.Card2CardFormat < 1)
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <Card2CardFormat> node");
                return false;
            }
            if (config.Card3CardFormat < 1)
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <Card3CardFormat> node");
                return false;
            }
            if (string.IsNullOrEmpty(config.AccessLevelExpirationDate))
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <AccessLevelExpirationDate> node");
                return false;
            }
            if (string.IsNullOrEmpty(config.SqlConnectionString))
            {
                logger.LogError($"{Helpers.GetFullName(this, nameof(ReadAsync))} File {configFileName} does not contains <SqlConnectionString> node");
                return false;
            }
            // A past expiration is not rejected. The date string is replaced by
            // PublicConst.FakeDate formatted with 'G', and the read still succeeds.
            if (config.AccessLevelExpiration < DateTime.Now)
            {
                logger.LogWarning($"{Helpers.GetFullName(this, nameof(ReadAsync))} AccessLevelExpiration: {config.AccessLevelExpiration:G} in the past. Ingore AccessLevelExpirationDate settings");
                config.AccessLevelExpirationDate = PublicConst.FakeDate.ToString("G");
            }
            else
            {
                logger.LogWarning($"{Helpers.GetFullName(this, nameof(ReadAsync))} Access Level Expiration Date is: {config.AccessLevelExpiration:G}");
            }
            // Update copies into the injected ModuleConfiguration, which BuildingSettings also
            // receives when both are resolved from the same scope.
            configuration.Update(config);
            return true;
        }
        catch (Exception e)
        {
            logger.LogError(e, Helpers.GetFullName(this, nameof(ReadAsync)));
            return false;
        }
    }
}
