/*
 * Builds the cardholder-import settings for one customer database from the data provider.
 * ReadConfig points the provider at the given database, reads the name/value settings rows and
 * maps each known name onto a typed ImportConfig property. It then appends the field-mapping rows
 * as CardholderFieldMap entries. Any exception is logged and replaced by a disabled fallback
 * config. The import service's Run method then reads IsTaskEnabled and HotFolder from whatever
 * comes back to decide whether to watch a folder.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Interfaces;
using GalleLin.ExTasks.CardholdersImport.Models;
using GalleLin.ServerCommon.Models;
using Converter = GalleLin.Common.Converter;

namespace GalleLin.ExTasks.CardholdersImport.Services
{
    /// <summary>
    /// Keeps no state between calls apart from its two injected services, and each ReadConfig call
    /// builds a fresh ImportConfig.
    /// </summary>
    public class ConfigReader : IConfigReader
    {
        private readonly ILoggerAdapter<ConfigReader> logger;
        /// <summary>
        /// Both list reads go through this provider after ChangeDatabase, so they return rows from
        /// the database named by the caller.
        /// </summary>
        private readonly IMillenniumNet millenniumNet;
        public ConfigReader(ILoggerAdapter<ConfigReader> logger, IMillenniumNet millenniumNet)
        {
            this.logger = logger;
            this.millenniumNet = millenniumNet;
        }

        #region Interface Implementation

        /// <summary>
        /// Never returns null: any failure yields a disabled fallback config.
        /// </summary>
        public async Task<ImportConfig> ReadConfig(string DatabaseName, CancellationToken ct)
        {
            // Starts as null so the fallback check below can tell a failed read from a config that
            // was built.
            ImportConfig config = null;
            try
            {
                // Switches the shared data provider to this customer's database before any read.
                millenniumNet.ChangeDatabase(DatabaseName);
                // The token goes to both list reads. A cancellation surfaces as an exception that
                // the catch below absorbs, so the caller gets the fallback config instead of an
                // OperationCanceledException.
                var list = await millenniumNet.AutoImportConfig_GetListAsync(ct).ConfigureAwait(false);
                config = new ImportConfig();
                if (list.Count == 0)
                {
                    // An empty settings table means the task is disabled, and field maps are not
                    // loaded.
                    config.IsTaskEnabled = false;
                    return config;
                }
                else
                {
                    // For example, rows Enabled = "true" and HotFolder = "D:\In" set IsTaskEnabled
                    // and HotFolder. Every property without a row keeps the value ImportConfig
                    // gives it.
                    foreach (var item in list)
                    {
                        // Unknown names are ignored, and a name that repeats keeps its last value.
                        switch (item.Name)
                        {
                            case CardholderImportConfig.LogFolder:
                                config.LogFolder = item.Value;
                                break;
                            case CardholderImportConfig.HotFolder:
                                config.HotFolder = item.Value;
                                break;
                            case CardholderImportConfig.CompleteFolder:
                                config.CompleteFolder = item.Value;
                                break;
                            case CardholderImportConfig.ImageFolder:
                                config.ImageFolder = item.Value;
                                break;
                            case CardholderImportConfig.SignatureFolder:
                                config.SignatureFolder = item.Value;
                                break;
                            case CardholderImportConfig.FileType:
                                config.FileType = Converter.ToEnum<ExportFileFormat>(item.Value);
                                break;
                            case CardholderImportConfig.FileMask:
                                config.FileMask = item.Value;
                                break;
                            case CardholderImportConfig.ImportRules:
                                config.ImportRules = Converter.ToEnum<ImportRules>(item.Value);
                                break;
                            case CardholderImportConfig.AllowDelete:
                                config.AllowDelete = Converter.ToBoolean(item.Value);
                                break;
                            case CardholderImportConfig.DontReplaceAccessLevel:
                                config.DontReplaceAccessLevel = Converter.ToBoolean(item.Value);
                                break;
                            case CardholderImportConfig.ImportNewDropDownEntries:
                                config.ImportNewDropDownEntries = Converter.ToBoolean(item.Value);
                                break;
                            case CardholderImportConfig.HeaderIncluded:
                                // HeaderIncluded defaults to true when the stored value cannot be
                                // converted.
                                config.HeaderIncluded = Converter.ToBoolean(item.Value, true);
                                break;
                            case CardholderImportConfig.AllowLogging:
                                config.AllowLogging = Converter.ToBoolean(item.Value);
                                break;
                            case CardholderImportConfig.AssignToTenant:
                                config.AssignToTenant = item.Value;
                                break;
                            // Without an Enabled row, IsTaskEnabled keeps the default of
                            // ImportConfig.
                            case CardholderImportConfig.Enabled:
                                config.IsTaskEnabled = Converter.ToBoolean(item.Value);
                                break;
                        }
                    }

                    // Field maps are read only when at least one settings row exists, and they are
                    // read after the settings loop, so a failure here still discards the settings
                    // already mapped.
                    var Fields = await millenniumNet.AutoImportFieldsConfig_GetListAsync(ct).ConfigureAwait(false);
                    foreach (var item in Fields)
                    {
                        // Copies each row into a new CardholderFieldMap, keeping the order the
                        // provider returned, so the config holds none of the provider's row
                        // objects.
                        config.FieldMaps.Add(
                            new CardholderFieldMap
                            {
                                Card = item.Card,
                                SystemColumnID = item.SystemColumnID,
                                SystemColumnName = item.SystemColumnName,
                                UserColumnID = item.UserColumnID,
                                UserColumnName = item.UserColumnName,
                            });
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only logged and not rethrown, so ReadConfig itself does not fail on
                // a read or conversion error.
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "ReadConfig")}");
                config = null;
            }

            // Null whenever the read threw, so a partly filled config is never
            // returned.
            if (config == null)
            {

                // The fallback is disabled and points at the app folder with a mask meant to match
                // nothing, so the hot folder check in Run has a real path to test.
                return new ImportConfig
                {
                    HotFolder = AppDomain.CurrentDomain.BaseDirectory,
                    FileMask = "*.unexistsfile",
                    LogFolder = Path.GetTempPath(),
                    IsTaskEnabled = false,
                };
            }
            // A config built from rows can be enabled and still lack a HotFolder row. In that case
            // Directory.Exists(null) in Run returns false and the hot-folder error event is sent.
            return config;
        }


        #endregion
    }
}
