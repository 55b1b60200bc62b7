/*
 * Uploads a firmware file to the server and then asks one or more devices to upgrade from it. Both
 * methods show a busy indicator through the form's LongTask and reject files over 2097152 bytes
 * with a warning dialog. After a successful upload, the server-side file name is attached to
 * UPGRADE_HARDWARE command messages sent through the operator command service. Exceptions are
 * caught and passed to the HTTP error parser against the form's content holder. The multi-device
 * method uploads the file once and reuses the same server file name for every device.
 */
using System.Collections.Generic;
using System.IO;

using DevExpress.Xpf.Core;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;

namespace GalleLin.Ultra.Services
{
    using Helpers = GalleLin.Common.Helpers;
    public class FirmwareDownloader : IFirmwareDownloader
    {
        private readonly ILoggerAdapter<FirmwareDownloader> logger;
        private readonly IOperatorCommands operatorCommands;
        private readonly IFileUploader fileUploader;

        /// <summary>
        /// Key under which this service starts and finishes its busy indicator on the form.
        /// </summary>
        private enum LongTaskType { UploadFirmware };

        public FirmwareDownloader(ILoggerAdapter<FirmwareDownloader> logger, IOperatorCommands operatorCommands, IFileUploader fileUploader)
        {
            this.logger = logger;
            this.operatorCommands = operatorCommands;
            this.fileUploader = fileUploader;
        }

        public async System.Threading.Tasks.Task UploadFirmware(ITreeForm form, int DeviceID, HardwareType HardwareType, ObjectType ObjectType, string filename)
        {
            // Start is paired with Finish on each exit path below: the size check, the catch block
            // and the normal end.
            form.LongTask.Start(LongTaskType.UploadFirmware);
            try
            {
                var fileinfo = new FileInfo(filename);
                // 2097152 bytes is 2 MiB; the message computes 2097152/1024/1024 in integer
                // arithmetic, giving 2, which the f format shows as 2.00. A missing file makes
                // FileInfo.Length throw, and that exception lands in the catch block.
                if (fileinfo.Length > 2097152L)
                {
                    // The indicator is finished before the modal dialog, so it is not left running
                    // while the user reads the warning.
                    form.LongTask.Finish(LongTaskType.UploadFirmware);
                    ThemedMessageBox.Show("Firmware upload",
                            $"Firmware file size exceeds the allowed size of {2097152L/1024/1024:f} Mb.",
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxResult.OK,
                            new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Warning) { Owner = System.Windows.Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }
                        );
                    return;
                }
                // The returned tuple gives a success flag and the file name under which the server
                // stored the upload.
                var result = await fileUploader.UploadFile(filename,
                    ClientCommon.DownloadFileType.Firmware).ConfigureAwait(false);
                // If the upload fails, no command is sent and the method ends quietly after
                // finishing the indicator.
                if (result.result)
                {
                    CommandMessage commandMessage = new CommandMessage
                    {
                        CommandID = HardwareCommands.UPGRADE_HARDWARE,
                        HardwareType = HardwareType,
                        ObjectID = DeviceID,
                        ObjectType = ObjectType
                    };
                    // The devices are told the server-side name, not the local path the user
                    // picked.
                    commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.FileName, result.filename);
                    await operatorCommands.SendOperatorCommandMultiply(new CommandMessage[] { commandMessage }).ConfigureAwait(false);
                }
            }
            catch (System.Exception e)
            {
                // The log entry records the arguments, so a failed upgrade can be traced to its
                // device and file.
                logger.LogError(e, $"{Helpers.GetFullName(this)}({DeviceID}, {HardwareType}, {ObjectType}, {filename})");
                form.LongTask.Finish(LongTaskType.UploadFirmware);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
            }
            form.LongTask.Finish(LongTaskType.UploadFirmware);
        }

        /// <summary>
        /// Returns false only for an oversized file or an exception; a failed upload still returns
        /// true because no exception was thrown.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> UploadFirmwareMultiply(ITreeForm form, IEnumerable<int> DevicesID, HardwareType HardwareType, ObjectType ObjectType, string filename)
        {
            form.LongTask.Start(LongTaskType.UploadFirmware);
            try
            {
                var fileinfo = new FileInfo(filename);
                if (fileinfo.Length > 2097152L)
                {
                    form.LongTask.Finish(LongTaskType.UploadFirmware);
                    ThemedMessageBox.Show("Firmware upload",
                            $"Firmware file size exceeds the allowed size of {2097152L / 1024 / 1024:f} Mb.",
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxResult.OK,
                            new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Warning) { Owner = System.Windows.Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }
                        );
                    return false;
                }
                var result = await fileUploader.UploadFile(filename,
                    ClientCommon.DownloadFileType.Firmware).ConfigureAwait(false);
                if (result.result)
                {
                    List<CommandMessage> commandMessages = new List<CommandMessage>();
                    // An empty device list still uploads the file and then sends an empty batch of
                    // commands.
                    foreach (var DeviceID in DevicesID)
                    {
                        CommandMessage commandMessage = new CommandMessage
                        {
                            CommandID = HardwareCommands.UPGRADE_HARDWARE,
                            HardwareType = HardwareType,
                            ObjectID = DeviceID,
                            ObjectType = ObjectType
                        };
                        commandMessage.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.FileName, result.filename);
                        commandMessages.Add(commandMessage);
                    }
                    // All device commands go out in one call, not one request per device.
                    await operatorCommands.SendOperatorCommandMultiply(commandMessages).ConfigureAwait(false);
                }
            }
            catch (System.Exception e)
            {
                form.LongTask.Finish(LongTaskType.UploadFirmware);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            form.LongTask.Finish(LongTaskType.UploadFirmware);
            return true;
        }
    }
}
