/*
 * Runs the controller auto-configuration commands. SendCommandMessage picks a handler by
 * CommandID, and each handler finds ScuController objects by a network search or by MAC address,
 * then reads them, writes them or maps their boards. Every handler ends in
 * WriteOperatorCommandResultInDb, either through SaveResultToDatabase with a JSON result or
 * directly with an exception message. The answer therefore reaches the operator as an
 * OperatorCommandResult row, not as a return value. The handlers are async void, so a caller only
 * learns that a command was dispatched, not whether it succeeded.
 */
using SCUConfigurationUtility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.DCD.AutoConfig;
using GalleLin.DataProvider.Models.MillenniumNet;
using AutoConfigSeachBoardsResult = GalleLin.Common.DCD.AutoConfig.AutoConfigSeachBoardsResult;
using BoardReadConfig = GalleLin.Common.DCD.AutoConfig.BoardReadConfig;
using SiteReadConfig = GalleLin.Common.DCD.AutoConfig.SiteReadConfig;
using SiteWriteConfig = GalleLin.Common.DCD.AutoConfig.SiteWriteConfig;
using GalleLin.Common.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Communicators.DcdCommunicator.AutoConfig
{
    class AutoConfig
    {
        /// <summary>
        /// Shared instance built by the static initializer when the type is first used, so the
        /// service provider the constructor reads must already be set up by then.
        /// </summary>
        public static AutoConfig Instance = new AutoConfig();
        private ILogger logger;
        public AutoConfig()
        {
            // GetRequiredService throws if no ILogger<AutoConfig> is registered, which makes
            // construction, and so first use of Instance, fail.
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<AutoConfig>>();
        }

        /// <summary>
        /// Returns true when CommandID is one of the four auto-config commands and its handler was
        /// started, and false for any other command. Because the handlers are async void, their
        /// exceptions never reach this catch block; each handler logs and stores its own failures.
        /// </summary>
        public bool SendCommandMessage(CommandMessage cmnd)
        {
            bool result = false;
            try
            {
                HardwareCommands commandId = cmnd.CommandID;
                if (commandId == HardwareCommands.AutoConfigSearch)
                {
                    // The lock is held only until the async void handler first yields at an
                    // incomplete await, so two commands can still overlap in their network and
                    // database steps.
                    lock (this)
                        Search(cmnd);
                    result = true;
                }
                else if (commandId == HardwareCommands.AutoConfigReadConfig)
                {
                    lock (this)
                        ReadConfig(cmnd);
                    result = true;
                }
                else if (commandId == HardwareCommands.AutoConfigSaveConfig)
                {
                    lock (this)
                        SaveConfig(cmnd);
                    result = true;
                }
                else if (commandId == HardwareCommands.AutoConfigSearchBoards)
                {
                    lock (this)
                        SearchBoards(cmnd);
                    result = true;
                }
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "AutoConfig.SendCommandMessage() unhandled exeption for {0}", cmnd);
            }

            return result;
        }

        /// <summary>
        /// With a HostName parameter, resolves that name and probes each IPv4 address in order,
        /// keeping the first controller that answers. Without it, stores every controller that
        /// ScuController.Search() returns.
        /// </summary>
        public async void Search(CommandMessage cmnd)
        {
            try
            {
                if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.HostName))
                {
                    string hostName = (string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.HostName];
                    // Stays empty when name resolution throws, because that exception is
                    // swallowed. No address is then probed, and a null site is stored, which is
                    // written as a null Result.
                    IPAddress[] ipAddresses = new IPAddress[0];
                    try
                    {
                        ipAddresses = await Dns.GetHostAddressesAsync(hostName);
                    }
                    catch { }

                    SiteReadConfigEx site = null;

                    // Only InterNetwork (IPv4) addresses are probed: a name that resolves to one
                    // IPv6 and one IPv4 address gives a single probe.
                    foreach (var ip in ipAddresses.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork))
                    {
                        var scuController = await ScuController.Search(ip);
                        if (scuController != null)
                        {
                            site = new SiteReadConfigEx(scuController);
                            break;
                        }
                    }

                    await SaveResultToDatabase(cmnd, site);
                }
                else
                {
                    // Select is deferred, so each SiteReadConfigEx is built only when
                    // SaveResultToDatabase serializes the sequence.
                    var sites = (await ScuController.Search()).Select(c => new SiteReadConfigEx(c));
                    await SaveResultToDatabase(cmnd, sites);
                }
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "AutoConfig.Search() failed {0}", cmnd);

                // The exception text is stored in place of a JSON result, so the operator sees the
                // message.
                await WriteOperatorCommandResultInDb(cmnd, ex.Message);
            }
        }

        /// <summary>
        /// Looks up the controller by the MacAddress parameter, reads its configuration and stores
        /// it. A missing MAC parameter or an unknown controller stores a null result instead.
        /// </summary>
        public async void ReadConfig(CommandMessage cmnd)
        {
            try
            {
            if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.MacAddress))
            {
                ScuController controller = ScuController.GetControllerByMacAddress((string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.MacAddress]);
                if (controller != null)
                {
                    // Reset before each read so that only this command's HostName value, which
                    // carries the password here, is used.
                    controller.Password = "";
                    if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.HostName))
                    {
                        controller.Password = (string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.HostName];
                    }
                    await controller.ReadConfig();
                    SiteReadConfigEx result = new SiteReadConfigEx(controller);
                    await SaveResultToDatabase(cmnd, result);
                    // Returning here skips the null-result write below, so each command stores
                    // exactly one result.
                    return;
                }
            }
            await SaveResultToDatabase(cmnd, null);
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "AutoConfig.ReadConfig() failed {0}", cmnd);
                await WriteOperatorCommandResultInDb(cmnd, ex.Message);
            }
        }

        /// <summary>
        /// Applies only the fields present in the JSON settings carried in the HostName parameter,
        /// then saves them and stores the controller's resulting state. Any exception here is
        /// logged and its message stored as the command result.
        /// </summary>
        public async void SaveConfig(CommandMessage cmnd)
        {
            try
            {
            if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.MacAddress))
            {
                ScuController controller = ScuController.GetControllerByMacAddress((string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.MacAddress]);
                if (controller != null)
                {
                    // A missing HostName key throws KeyNotFoundException. A JSON null gives a null
                    // writeConfig, which fails on the next line. Either failure ends in the catch
                    // block with its message stored.
                    SiteWriteConfig writeConfig =
                        Newtonsoft.Json.JsonConvert.DeserializeObject<SiteWriteConfig>((string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.HostName]);

                    // Each setting below is copied only when present: a nullable value only when
                    // HasValue, a string only when non-empty. Omitted fields therefore keep the
                    // controller's current values.
                    if (writeConfig.Port.HasValue)
                        controller.Port = writeConfig.Port.Value;

                    if (!string.IsNullOrEmpty(writeConfig.RemoteHostAddress))
                        controller.RemoteHostAddress = writeConfig.RemoteHostAddress;

                    if (writeConfig.Timeout.HasValue)
                        controller.Timeout = writeConfig.Timeout.Value;

                    if (writeConfig.DoorA_Address.HasValue)
                        controller.DoorA_Address = writeConfig.DoorA_Address.Value;

                    if (writeConfig.DoorB_Address.HasValue)
                        controller.DoorB_Address = writeConfig.DoorB_Address.Value;

                    if (writeConfig.DhcpEnabled.HasValue)
                        controller.DhcpEnabled = writeConfig.DhcpEnabled.Value;

                    if (writeConfig.EncryptionEnabled.HasValue)
                        controller.EncryptEnabled = writeConfig.EncryptionEnabled.Value;

                    // A null key leaves the key unchanged, as the other fields do; an empty key clears it.
                    if (writeConfig.EncryptionKey != null)
                        controller.EncryptionKey = writeConfig.EncryptionKey;

                    // IPAddress.Parse throws FormatException on bad text. Settings copied before
                    // that point stay on the controller object, but Save is not reached.
                    if (!string.IsNullOrEmpty(writeConfig.Gateway))
                        controller.Gateway = IPAddress.Parse(writeConfig.Gateway);

                    if (!string.IsNullOrEmpty(writeConfig.IPAddress))
                        controller.IPAddress = IPAddress.Parse(writeConfig.IPAddress);

                    if (writeConfig.DnsDiscoveryEnabled.HasValue)
                        controller.DnsDiscoveryEnabled = writeConfig.DnsDiscoveryEnabled.Value;

                    if (!string.IsNullOrEmpty(writeConfig.PrimaryDns))
                        controller.PrimaryDns = IPAddress.Parse(writeConfig.PrimaryDns);

                    if (!string.IsNullOrEmpty(writeConfig.SecondatyDns))
                        controller.SecondaryDns = IPAddress.Parse(writeConfig.SecondatyDns);

                    if (writeConfig.PingEnabled.HasValue)
                        controller.PingEnabled = writeConfig.PingEnabled.Value;

                    if (!string.IsNullOrEmpty(writeConfig.SubnetMask))
                        controller.SubnetMask = IPAddress.Parse(writeConfig.SubnetMask);

                    if (!string.IsNullOrEmpty(writeConfig.Password))
                        controller.Password = writeConfig.Password;

                    // Assigned after Password, so when both are given NewPassword wins: Password
                    // "a" with NewPassword "b" leaves "b".
                    if (!string.IsNullOrEmpty(writeConfig.NewPassword))
                        controller.Password = writeConfig.NewPassword;

                    if (writeConfig.Speed.HasValue)
                        controller.Speed = writeConfig.Speed.Value;

                    // Runs only after every field has been applied, and the result stored below is
                    // built from the controller's state after saving.
                    await controller.Save();

                    var result = new SiteReadConfigEx(controller);

                    await SaveResultToDatabase(cmnd, result);
                    return;
                }
            }
            await SaveResultToDatabase(cmnd, null);
            }
            catch (System.Exception ex)
            {
                logger.LogError(ex, "AutoConfig.SaveConfig() failed {0}", cmnd);
                await WriteOperatorCommandResultInDb(cmnd, ex.Message);
            }
        }

        /// <summary>
        /// The result starts as "Site Not found" and is only replaced when the controller is found.
        /// GetDeviceMap then sets Error to its own outcome, or to its exception's message.
        /// </summary>
        public async void SearchBoards(CommandMessage cmnd)
        {
            AutoConfigSeachBoardsResult result = new AutoConfigSeachBoardsResult();
            result.Error = "Site Not found";

            if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.MacAddress))
            {
                ScuController controller = ScuController.GetControllerByMacAddress((string)cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.MacAddress]);
                if (controller != null)
                {
                    // Filled in by GetDeviceMap, whose return value becomes Error.
                    List<Device> boards = new List<Device>();
                    try
                    {
                        result.Error = await controller.GetDeviceMap(boards);
                        // Only the address, device type and firmware of each device are copied
                        // into the result.
                        result.Boards = boards.Select(b => new BoardReadConfig() { Address = b.Address, DeviceType = b.DeviceType, Firmware = b.Firmware }).ToList();
                    }
                    catch (System.Exception ex)
                    {
                        logger.LogError(ex, "AutoConfig.SearchBoards() failed {0}", cmnd);
                        result.Error = ex.Message;
                    }
                }
            }
            // Reached on every path. A missing MAC parameter or an unknown controller stores the
            // "Site Not found" error with no boards.
            await SaveResultToDatabase(cmnd, result);
        }

        /// <summary>
        /// Flattens the controller into a SiteReadConfig and turns its address-like values into
        /// strings with ToString. Gateway, IPAddress, MacAddress, SubnetMask, ConnectedHost,
        /// RemoteHostAddress and Adapter must therefore be non-null.
        /// </summary>
        protected SiteReadConfig ScuController2SiteReadConfig(ScuController scuController)
        {
            return new SiteReadConfig()
            {
                DhcpEnabled = scuController.DhcpEnabled,
                EncryptionEnabled = scuController.EncryptEnabled,
                EncryptionKey = scuController.EncryptionKey,
                Gateway = scuController.Gateway.ToString(),
                IPAddress = scuController.IPAddress.ToString(),
                MacAddress = scuController.MacAddress.ToString(),
                PingEnabled = scuController.PingEnabled,
                SubnetMask = scuController.SubnetMask.ToString(),
                ConnectedHostAddress = scuController.ConnectedHost.ToString(),
                Port = scuController.Port,
                RemoteHostAddress = scuController.RemoteHostAddress.ToString(),
                Speed = scuController.Speed,
                Timeout = scuController.Timeout,
                BoardAddress = scuController.BoardAddress,
                DoorA_Address = scuController.DoorA_Address,
                DoorB_Address = scuController.DoorB_Address,
                BoardMode = scuController.BoardMode,
                Build = scuController.Build,
                Release = scuController.Release,
                Connected = scuController.Connected,
                NeedPassword = scuController.NeedPassword,
                Adapter = scuController.Adapter.ToString()
            };
        }

        protected async Task SaveResultToDatabase(CommandMessage cmnd, object? result)
        {
            // A null result gives a null string, which reaches the database as a null Result.
            string? jsonString = result == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(result);

            // Strips every property whose value is null or an empty array, together with one
            // adjoining comma. If a comma precedes the property it is taken and no trailing comma
            // is matched; otherwise an optional trailing comma is taken. Example:
            // {"a":1,"b":null,"c":[]} first loses ,"b":null and then ,"c":[], giving {"a":1}.
            // {"a":null,"b":1} loses "a":null, and becomes {"b":1}.
            jsonString = jsonString == null ? null : new Regex("(?<comma>,)?\"[^\"]+\":(null|[[]])(?(comma)|,?)").Replace(jsonString, "");

            await WriteOperatorCommandResultInDb(cmnd, jsonString);
        }

        /// <summary>
        /// strError carries either an exception message or a JSON result. An empty string is stored
        /// as null, the same as no result, and the sender and object identifiers are copied from
        /// the command.
        /// </summary>
        public async Task WriteOperatorCommandResultInDb(CommandMessage cmd, string? strError)
        {
            OperatorCommandResult operatorCommandResult = new OperatorCommandResult()
            {
                OperatorID = cmd.SenderID,
                CommandID = cmd.CommandID,
                ObjectID = cmd.ObjectID,
                ObjectTypeID = cmd.ObjectType,
                Result = string.IsNullOrEmpty(strError) ? null : strError
            };

            // Writes the row through SqlAccess on the shared DcdCommunicator instance.
            await DcdCommunicator.Instance.SqlAccess.OperatorCommandResult_AddAsync(operatorCommandResult);
        }
    }
}
