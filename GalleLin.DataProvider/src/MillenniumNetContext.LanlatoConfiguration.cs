/*
 * Reads and writes the Lanlato server settings, which are stored as Name/Value rows and reached
 * through a list procedure and an update procedure. The whole-configuration readers send every
 * returned row through _Lanlato_ReadConfigurationItem to fill one LanlatoConfiguration. The savers
 * load the update procedure once and run it six times, once per option, through _SetConfigValue or
 * _SetConfigValueAsync. Each method runs inside ExecutionExceptionHelper, and the
 * whole-configuration readers and savers also rethrow via ParseException and dispose their command
 * in finally. The single-option readers instead go through _PrepareCommand with a Name parameter.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Sets the field of result that matches this row's Name column. Options with no row keep the
    /// defaults of a fresh LanlatoConfiguration, and a repeated name means the later row overwrites
    /// the earlier value.
    /// </summary>
    private void _Lanlato_ReadConfigurationItem(LanlatoConfiguration result, IUltraDbDataReader reader)
    {
        var item = reader["Name"].ToEnum<Common.Lanlato.ConfigurationOption>();
        switch (item)
        {
            case Common.Lanlato.ConfigurationOption.ServerIP:
                result.IP = reader["Value"] as string;
                break;
            case Common.Lanlato.ConfigurationOption.ServerPort:
                // A value that fails to parse falls back to 9999. For example, "8443" gives 8443,
                // while "" or "abc" give 9999.
                result.Port = int.TryParse(reader["Value"] as string, out int port) ? port : 9999;
                break;
            case Common.Lanlato.ConfigurationOption.ServerEncryption:
                // The value is true only when the text parses as a boolean true, so "True" or
                // "true" give true and "yes", "1" or empty give false. The savers write
                // bool.ToString(), which is "True" or "False", so the value survives a save and
                // reload.
                result.Encryption = bool.TryParse(reader["Value"] as string, out bool encryption) && encryption;
                break;
            case Common.Lanlato.ConfigurationOption.ServerPassword:
                result.Password = reader["Value"] as string;
                break;
            case Common.Lanlato.ConfigurationOption.ServerCertificate:
                // FromBase64String throws on a null or non-base64 value, so a malformed
                // certificate row aborts the whole read.
                result.Certificate = Convert.FromBase64String((reader["Value"] as string)!);
                break;
            case Common.Lanlato.ConfigurationOption.TenantID:
                // A tenant value that fails to parse becomes 0.
                result.TenantID = int.TryParse(reader["Value"] as string, out int tID) ? tID : 0;
                break;
            // Unknown names and any other unmatched option are only logged, so an unrecognized row
            // never fails the read.
            case Common.Lanlato.ConfigurationOption.Unknown:
            default:
                logger.LogDebug($"Lanlato_GetConfiguration: Unknown ConfigurationOption {reader["Name"]}");
                break;
        }
    }

    public LanlatoConfiguration Lanlato_GetConfiguration()
    {
        var result = new LanlatoConfiguration();

        // The command is declared outside the delegate so that the catch and finally blocks can
        // reach it. It stays null if LoadStoredProc itself throws, and ParseException then
        // receives null.
        GalleLin.DataProvider.Interfaces.IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= loads the procedure only while command is still null, so finally
                // disposes exactly the instance that was created.
                command ??= LoadStoredProc(Lanlato_ConfigurationGetListCmd);
                command.ExecuteStoredProc((h) =>
                {
                    while (h.Reader.Read())
                    {
                        _Lanlato_ReadConfigurationItem(result, h.Reader);
                    }
                }, System.Data.CommandBehavior.SingleResult);
                logger.LogDebug(Lanlato_ConfigurationGetListCmd);
                return result;
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    public async Task<LanlatoConfiguration> Lanlato_GetConfigurationAsync(CancellationToken ct = default)
    {
        // A fresh result per call means a failed read never hands back a partly filled shared
        // object.
        var result = new LanlatoConfiguration();

        GalleLin.DataProvider.Interfaces.IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(Lanlato_ConfigurationGetListCmd);
                await command.ExecuteStoredProcAsync(async (h) =>
                {
                    while (await h.Reader.ReadAsync())
                    {
                        _Lanlato_ReadConfigurationItem(result, h.Reader);
                    }
                }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                logger.LogDebug(Lanlato_ConfigurationGetListCmd);
                return result;
            }).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Writes six options in a fixed order: TenantID, IP, Port, Encryption, Certificate, then
    /// Password. Each is a separate execution, so an exception stops the options that come after
    /// it.
    /// </summary>
    public void Lanlato_SaveConfiguration(LanlatoConfiguration config)
    {
        GalleLin.DataProvider.Interfaces.IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= LoadStoredProc(Lanlato_ConfigurationUpdateCmd);
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.TenantID, config.TenantID.ToString());
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.ServerIP, config.IP);
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.ServerPort, config.Port.ToString());
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.ServerEncryption, config.Encryption.ToString());
                // Convert.ToBase64String throws when Certificate is null. Base64 text is what
                // _Lanlato_ReadConfigurationItem decodes on the way back.
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.ServerCertificate, Convert.ToBase64String(config.Certificate));
                _SetConfigValue(command, Common.Lanlato.ConfigurationOption.ServerPassword, config.Password);
            });
            return;
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Binds Name as the enum's text and Value as trimmed text, then executes the update. A null
    /// value is stored as an empty string, so an IP saved as null reads back as "", and an empty
    /// port reads back as 9999.
    /// </summary>
    private void _SetConfigValue(GalleLin.DataProvider.Interfaces.IUltraDbCommand command, Common.Lanlato.ConfigurationOption name, string? value)
    {
        command
            .WithSqlParam("Name", System.Data.DbType.String, name.ToString())
            .WithSqlParam("Value", System.Data.DbType.String, value?.Trim() ?? string.Empty);
        command.ExecuteNonQuery();
        // The log shows the untrimmed value and replaces the password with asterisks.
        logger.LogDebug($"{Lanlato_ConfigurationUpdateCmd} @Name={name}, @Value={(name == Common.Lanlato.ConfigurationOption.ServerPassword ? "***" : value)}");
    }

    /// <summary>
    /// Same order and rules as Lanlato_SaveConfiguration, but each write is awaited with ct. The
    /// command is released with DisposeAsync.
    /// </summary>
    public async Task Lanlato_SaveConfigurationAsync(LanlatoConfiguration config, CancellationToken ct = default)
    {
        GalleLin.DataProvider.Interfaces.IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= LoadStoredProc(Lanlato_ConfigurationUpdateCmd);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.TenantID, config.TenantID.ToString(), ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.ServerIP, config.IP, ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.ServerPort, config.Port.ToString(), ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.ServerEncryption, config.Encryption.ToString(), ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.ServerCertificate, Convert.ToBase64String(config.Certificate), ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, Common.Lanlato.ConfigurationOption.ServerPassword, config.Password, ct).ConfigureAwait(false);
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The null check covers a LoadStoredProc failure, where no command was ever assigned.
            if (command is not null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    private async Task _SetConfigValueAsync(GalleLin.DataProvider.Interfaces.IUltraDbCommand command, Common.Lanlato.ConfigurationOption name, string? value, CancellationToken ct)
    {
        command
            .WithSqlParam("Name", System.Data.DbType.String, name.ToString())
            .WithSqlParam("Value", System.Data.DbType.String, value?.Trim() ?? string.Empty);
        // The same bound command is executed once per option with the Name and Value just set.
        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        logger.LogDebug($"{Lanlato_ConfigurationUpdateCmd} @Name={name}, @Value={(name == Common.Lanlato.ConfigurationOption.ServerPassword ? "***" : value)}");
    }

    /// <summary>
    /// Fetches one option by passing its name to the list procedure. Value stays null when no row
    /// comes back, and with several rows the last one wins, because the loop overwrites
    /// result.Value each time.
    /// </summary>
    public LanlatoConfigurationItem Lanlato_GetConfigurationOption(Common.Lanlato.ConfigurationOption option)
    {
        logger.LogDebug($"{Lanlato_ConfigurationGetListCmd}(option={option})");
        return _PrepareCommand(Lanlato_ConfigurationGetListCmd, (c) =>
        {
            c.WithSqlParam("Name", System.Data.DbType.String, option.ToString());
            var result = new LanlatoConfigurationItem
            {
                Name = option,
            };
            c.ExecuteStoredProc((h) =>
            {
                while (h.Reader.Read())
                {
                    result.Value = h.Reader["Value"] as string;
                }
            }, System.Data.CommandBehavior.SingleResult);
            // For the password option only the option name is logged, never the serialized item,
            // so the secret stays out of the log.
            logger.LogDebug($"Lanlato_ConfigurationGetList {(option == Common.Lanlato.ConfigurationOption.ServerPassword ? option.ToString() : result.ToJson())}");
            return result;
        });
    }

    /// <summary>
    /// Async counterpart of Lanlato_GetConfigurationOption, with the same null and last-row-wins
    /// rules.
    /// </summary>
    public async Task<LanlatoConfigurationItem> Lanlato_GetConfigurationOptionAsync(Common.Lanlato.ConfigurationOption option, CancellationToken ct = default)
    {
        logger.LogDebug($"{Lanlato_ConfigurationGetListCmd}(option={option})");
        // The token reaches both _PrepareCommand and ExecuteStoredProcAsync, so cancellation can
        // stop either the command setup or the read.
        return await _PrepareCommand(Lanlato_ConfigurationGetListCmd, async (c) =>
        {
            c.WithSqlParam("Name", System.Data.DbType.String, option.ToString());
            var result = new LanlatoConfigurationItem
            {
                Name = option,
            };
            await c.ExecuteStoredProcAsync(async (h) =>
            {
                while (await h.Reader.ReadAsync())
                {
                    result.Value = h.Reader["Value"] as string;
                }
            }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            // The same rule as the sync log line applies here: the password item is logged by name
            // only.
            logger.LogDebug($"Lanlato_ConfigurationGetList {(option == Common.Lanlato.ConfigurationOption.ServerPassword ? option.ToString() : result.ToJson())}");
            return result;
        }, ct).ConfigureAwait(false);
    }
}
