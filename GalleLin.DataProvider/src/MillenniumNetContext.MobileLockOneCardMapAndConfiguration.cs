/*
 * Reads and writes configuration settings stored as name/value rows, and updates a lock-to-card
 * mapping, each in a synchronous and an asynchronous form. Loading runs one stored procedure and
 * passes each returned row to a shared reader method, which picks the typed property to set from
 * the row's Name. Saving calls the update procedure once per option through a shared helper,
 * turning numbers and booleans into text first. Each load and save method keeps its command in a
 * local so the catch can pass it to the exception parser and the finally can dispose it. Secret
 * options are masked in debug logs.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

#nullable enable

public partial class MillenniumNetContext
{
    /// <summary>
    /// Runs the mapping update command with three Int32 parameters and returns nothing. The
    /// completion is logged only after ExecuteNonQuery returns, so a thrown error skips that log
    /// line.
    /// </summary>
    public void MobileLockOneCardMap_Update(int lockID, int cardID, int lockCardID)
    {
        logger.LogDebug($"{nameof(MobileLockOneCardMap_Update)}({lockID}, {cardID}, {lockCardID})");
        _PrepareCommand(MobileLockOneCardMap_UpdateCmd, (c) =>
        {
            c.WithSqlParam("LockID", DbType.Int32, lockID);
            c.WithSqlParam("CardID", DbType.Int32, cardID);
            c.WithSqlParam("LockCardID", DbType.Int32, lockCardID);
            c.ExecuteNonQuery();
            var l = logger;
            l.LogDebug($"{nameof(MobileLockOneCardMap_Update)} => void");
        });
    }

    /// <summary>
    /// Asynchronous twin of MobileLockOneCardMap_Update. It logs under the synchronous method's
    /// name, so both forms write the same entries, and the token is passed to ExecuteNonQueryAsync.
    /// </summary>
    public async Task MobileLockOneCardMap_UpdateAsync(int lockID, int cardID, int lockCardID, CancellationToken ct = default)
    {
        logger.LogDebug($"{nameof(MobileLockOneCardMap_Update)}({lockID}, {cardID}, {lockCardID})");
        await _PrepareCommandAsync(MobileLockOneCardMap_UpdateCmd, async (c) =>
        {
            c.WithSqlParam("LockID", DbType.Int32, lockID);
            c.WithSqlParam("CardID", DbType.Int32, cardID);
            c.WithSqlParam("LockCardID", DbType.Int32, lockCardID);
            await c.ExecuteNonQueryAsync(ct);
            var l = logger;
            l.LogDebug($"{nameof(MobileLockOneCardMap_Update)} => void");
        });
    }

    /// <summary>
    /// Applies one configuration row to result and is called once per row by both load methods, so
    /// the last row for a given name wins. Text options are read with an as cast, so a Value that
    /// is not a string gives null.
    /// </summary>
    private void _MobileLockOne_ReadConfigurationItem(MobileLockOneConfiguration result, IUltraDbDataReader reader)
    {
        switch (Converter.ToEnum<MobileLockOne.ConfigurationOption>(reader["Name"]))
        {
            case MobileLockOne.ConfigurationOption.ClientID:
                result.ClientID = reader["Value"] as string;
                break;
            case MobileLockOne.ConfigurationOption.ClientSecret:
                result.ClientSecret = reader["Value"] as string;
                break;
            case MobileLockOne.ConfigurationOption.Username:
                result.Username = reader["Value"] as string;
                break;
            case MobileLockOne.ConfigurationOption.Password:
                result.Password = reader["Value"] as string;
                break;
            case MobileLockOne.ConfigurationOption.TenantID:
                // A missing or non-numeric value falls back to 0: "42" gives 42, while "abc" or
                // null gives 0.
                result.TenantID = int.TryParse(reader["Value"] as string, out var tenantId) ? tenantId : 0;
                break;
            case MobileLockOne.ConfigurationOption.TenantForEachDoor:
                // This is true only when the text parses and is true: "True" or "true" give true,
                // while "1", "yes" or null give false.
                result.TenantForEachDoor = bool.TryParse(reader["Value"] as string, out var tenantForEachDoor) && tenantForEachDoor;
                break;
            case MobileLockOne.ConfigurationOption.CardFormatID:
                result.CardFormatID = int.TryParse(reader["Value"] as string, out var cardFormatID) ? cardFormatID : 0;
                break;
            // A name that matches none of the cases above is logged and skipped, and the related
            // property keeps its default.
            default:
                logger.LogDebug($"{nameof(MobileLockOne_GetConfiguration)}: Unknown ConfigurationOption {reader["Name"]}");
                break;
        }
    }

    /// <summary>
    /// Builds a fresh configuration object, fills it from every row of the list procedure and
    /// returns it. Options with no row keep their defaults.
    /// </summary>
    public MobileLockOneConfiguration MobileLockOne_GetConfiguration()
    {
        var result = new MobileLockOneConfiguration();
        IUltraDbCommand? command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // If the delegate runs again, this check reuses the command already loaded, so the
                // finally block has only one command to dispose.
                if (command == null)
                {
                    command = this.LoadStoredProc(MobileLockOne_ConfigurationGetListCmd);
                }

                // SingleResult asks for the first result set only. Rows are read in order and each
                // one goes to the shared row reader.
                command.ExecuteStoredProc((h) =>
                {
                    while (h.Reader.Read())
                    {
                        _MobileLockOne_ReadConfigurationItem(result, h.Reader);
                    }
                }, CommandBehavior.SingleResult);

                logger.LogDebug(MobileLockOne_ConfigurationGetListCmd);
                return result;
            });
        }
        catch (Exception ex)
        {
            // The command is passed even when it is still null because loading failed. The parsed
            // exception is thrown in place of the original one.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // This runs on both success and failure, so the command is disposed before the call
            // returns or throws.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous twin of MobileLockOne_GetConfiguration. It uses the same command handling, row
    /// reading and disposal.
    /// </summary>
    public async Task<MobileLockOneConfiguration> MobileLockOne_GetConfigurationAsync(CancellationToken ct = default)
    {
        var result = new MobileLockOneConfiguration();
        IUltraDbCommand? command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc(MobileLockOne_ConfigurationGetListCmd);
                }

                await command.ExecuteStoredProcAsync((h) =>
                {
                    while (h.Reader.Read())
                    {
                        _MobileLockOne_ReadConfigurationItem(result, h.Reader);
                    }
                }, CommandBehavior.SingleResult).ConfigureAwait(false);

                logger.LogDebug(MobileLockOne_ConfigurationGetListCmd);
                return result;
            });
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
    /// Writes every option of config by running the update procedure seven times on one command, in
    /// a fixed order. Secret and plain values go through the same helper.
    /// </summary>
    public void MobileLockOne_SaveConfiguration(MobileLockOneConfiguration config)
    {
        IUltraDbCommand? command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc(MobileLockOne_ConfigurationUpdateCmd);
                }

                _SetConfigValue(command, MobileLockOne.ConfigurationOption.ClientID, config.ClientID);
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.ClientSecret, config.ClientSecret);
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.Username, config.Username);
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.Password, config.Password);
                // Numbers and booleans are turned into text that the reader's TryParse can read
                // back. TenantID 7 is saved as "7", and TenantForEachDoor true is saved as "True",
                // which bool.TryParse accepts.
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.TenantID, $"{config.TenantID}");
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.TenantForEachDoor, $"{config.TenantForEachDoor}");
                _SetConfigValue(command, MobileLockOne.ConfigurationOption.CardFormatID, $"{config.CardFormatID}");
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The null check covers a failure in LoadStoredProc before any command exists.
            if (command != null)
            {
                command.Dispose();
            }
        }
    }

    /// <summary>
    /// Marks ClientSecret and Password so that debug logs print "***", or only the option name, in
    /// place of their values.
    /// </summary>
    private static bool _IsSecretOption(MobileLockOne.ConfigurationOption option)
        => option == MobileLockOne.ConfigurationOption.ClientSecret || option == MobileLockOne.ConfigurationOption.Password;

    /// <summary>
    /// Sets Name and Value on the given command and runs it once. The save methods call it once per
    /// option on the same command.
    /// </summary>
    private void _SetConfigValue(IUltraDbCommand command, MobileLockOne.ConfigurationOption name, string? value)
    {
        // Value is trimmed, and a null value becomes an empty string through the interpolation:
        // null gives "" and "  abc " gives "abc".
        command
            .WithSqlParam("Name", DbType.String, name.ToString())
            .WithSqlParam("Value", DbType.String, $"{value?.Trim()}");
        command.ExecuteNonQuery();
        // For options that are not secret, the log shows the value as given, before trimming.
        logger.LogDebug($"{MobileLockOne_ConfigurationUpdateCmd} @Name={name}, @Value={(_IsSecretOption(name) ? "***" : value)}");
    }

    /// <summary>
    /// Asynchronous twin of MobileLockOne_SaveConfiguration. The token reaches ExecuteCodeAsync and
    /// each ExecuteNonQueryAsync, and each option is awaited before the next, so they run in the
    /// same order on the single command.
    /// </summary>
    public async Task MobileLockOne_SaveConfigurationAsync(MobileLockOneConfiguration config, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                {
                    command = this.LoadStoredProc(MobileLockOne_ConfigurationUpdateCmd);
                }

                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.ClientID, config.ClientID, ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.ClientSecret, config.ClientSecret, ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.Username, config.Username, ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.Password, config.Password, ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.TenantID, $"{config.TenantID}", ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.TenantForEachDoor, $"{config.TenantForEachDoor}", ct).ConfigureAwait(false);
                await _SetConfigValueAsync(command, MobileLockOne.ConfigurationOption.CardFormatID, $"{config.CardFormatID}", ct).ConfigureAwait(false);
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
                // The command is disposed with DisposeAsync, and that call is awaited inside
                // finally.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Asynchronous form of _SetConfigValue with the same trimming and masking rules, passing the
    /// token to ExecuteNonQueryAsync.
    /// </summary>
    private async Task _SetConfigValueAsync(IUltraDbCommand command, MobileLockOne.ConfigurationOption name, string? value, CancellationToken ct)
    {
        command
            .WithSqlParam("Name", DbType.String, name.ToString())
            .WithSqlParam("Value", DbType.String, $"{value?.Trim()}");
        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        logger.LogDebug($"{MobileLockOne_ConfigurationUpdateCmd} @Name={name}, @Value={(_IsSecretOption(name) ? "***" : value)}");
    }

    /// <summary>
    /// Fetches one option by running the list procedure with a Name parameter. The returned item
    /// carries the requested option even when no row comes back.
    /// </summary>
    public MobileLockOneConfigurationItem MobileLockOne_GetConfigurationOption(MobileLockOne.ConfigurationOption option)
    {
        logger.LogDebug($"{MobileLockOne_ConfigurationGetListCmd}(option={option})");
        return _PrepareCommand(MobileLockOne_ConfigurationGetListCmd, c =>
        {
            c
                .WithSqlParam("Name", DbType.String, option.ToString());
            var result = new MobileLockOneConfigurationItem()
            {
                Name = option
            };
            c.ExecuteStoredProc((h) =>
            {
                // Each row overwrites Value, so with several rows the last one is kept, and with
                // none Value keeps the item's starting value.
                while (h.Reader.Read())
                {
                    result.Value = h.Reader[nameof(result.Value)] as string;
                }
            }, CommandBehavior.SingleResult);

            // For a secret option only the option name is logged; for any other option the whole
            // item is written as JSON.
            logger.LogDebug($"MobileLockOneLock_Add {(_IsSecretOption(option) ? option.ToString() : result.ToJson())}");
            return result;
        });
    }
}
