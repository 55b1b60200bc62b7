/*
 * Runs one update at a time on a non-Windows host. StartUpdate records the archive, creates a temp
 * output file and returns its path at once, while UbuntuUpdate works in the background. That work
 * extracts the archive with tar into a fresh UltraUpdate temp folder, finds an "installultra*"
 * file, closes local user sessions and writes two bash scripts, the second adding a one-shot
 * crontab entry that runs the first. Messages go to the output file, and a sibling ".s" file marks
 * completion. Callers poll IsUpdateFinished with the returned path, then call GetResult, which
 * reads the text, deletes the files and resets state.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.Scheduler.Interfaces;

namespace GalleLin.Services.Scheduler
{
    public class Updater : IUpdater
    {
        public Updater(ILoggerAdapter<Updater> logger, IFilesHelper fileHelper, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.fileHelper = fileHelper;
            this.factory = factory;
        }
        readonly ILoggerAdapter<Updater> logger;
        readonly IFilesHelper fileHelper;
        readonly IServiceScopeFactory factory;
        /// <summary>
        /// Acts as the busy flag: it stays non-null from StartUpdate until GetResult clears it.
        /// </summary>
        string? UpdateFile;
        string? OutputFile;
        public Task<string> StartUpdate(string UpdateFile)
        {            
            logger.LogInformation(Helpers.GetMethodFullName(this) + "("+ UpdateFile + "); called");
            // A call made while an update is pending gets an empty string instead of an output
            // path.
            if (this.UpdateFile != null)
                return Task.FromResult(string.Empty);
            this.UpdateFile = UpdateFile;
            OutputFile = Path.GetTempFileName();            
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                logger.LogError(Helpers.GetMethodFullName(this) + "(" + UpdateFile + "); Runned on windows system");
                return Task.FromResult(string.Empty);
            }
            // The task is not awaited, so callers learn of completion only through the ".s"
            // marker.
            Task.Run(() =>
            {
                UbuntuUpdate();
            }).ConfigureAwait(false);
            return Task.FromResult(OutputFile);
        }
        private void UbuntuUpdate()
        {
            string? UltraFolder = null;
            try
            {
                UltraFolder = Path.Combine(Path.GetTempPath(), "UltraUpdate");
                // Removing both a directory and a plain file of that name lets CreateDirectory
                // start from an empty folder.
                fileHelper.DeleteDirectory(UltraFolder);//clean
                fileHelper.DeleteFile(UltraFolder);
                Directory.CreateDirectory(UltraFolder);
                string NewArchive = Path.Combine(UltraFolder, Path.GetFileName(UpdateFile));
                fileHelper.MoveFile(UpdateFile, NewArchive);
                string installUltra = UnpackArchive(NewArchive);
                // The message and the ".s" marker are written here so pollers see the run as
                // finished.
                if (string.IsNullOrEmpty(installUltra))
                {
                    fileHelper.DeleteDirectory(UltraFolder);
                    WriteToOutputFile("Passed archive does not contains ultra installer", OutputFile);
                    WriteToOutputFile("OK", OutputFile + ".s");
                    return;
                }
                // The session service is resolved from a new scope that is disposed right after
                // use, and sessions are closed only once an installer has been found.
                using (var provider = factory.CreateScope())
                    provider.ServiceProvider.GetService<ILocalUserSession>().CloseAllSession(0);
                RunInstaller(installUltra);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this)}();{Environment.NewLine}{ex}");
                WriteToOutputFile(ex.ToString(), OutputFile);
                WriteToOutputFile("OK", OutputFile + ".s");
            }
        }
        /// <summary>
        /// Each embedded quote becomes '"'"', so a'b turns into 'a'"'"'b', which bash reads as one
        /// literal word.
        /// </summary>
        static string QuoteShell(string value) => "'" + value.Replace("'", "'\"'\"'") + "'";
        void RunInstaller(string installer)
        {
            var folder = Path.GetDirectoryName(installer);
            var answerFile = Path.Combine(folder, "answer");
            var cmdFile = Path.Combine(folder, "cmd");
            // The answer file feeds the installer's stdin, and AppendAllText creates it if it is
            // absent.
            File.AppendAllText(answerFile, Environment.NewLine);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("#!/bin/bash");
            sb.AppendLine("cd " + folder);
            sb.AppendLine("chmod +x "+ QuoteShell(installer));
            // The generated script then appends installer output to OutputFile, restores the
            // crontab saved as mycron (dropping the one-shot entry), writes the marker and deletes
            // the folder.
            sb.AppendLine($"sudo -u root ./{QuoteShell(Path.GetFileName(installer))} < {answerFile} &>> {OutputFile}");
            sb.AppendLine($"/usr/bin/crontab {Path.Combine(folder, "mycron")}");
            sb.AppendLine($"echo 'OK' > {OutputFile}.s");
            sb.AppendLine($"rm -r {folder}");            
            File.WriteAllText(cmdFile, sb.ToString());
            logger.LogInformation("file " + cmdFile + " created.");
            logger.LogInformation(sb.ToString());            
            // Past second 50 the schedule moves two minutes ahead instead of one, so the chosen
            // minute cannot pass before the entry is installed. At 10:15:55 dt becomes 10:17:55
            // and the entry fires at minute 17, hour 10.
            DateTime dt = DateTime.Now.AddMinutes(1);
            if (DateTime.Now.Second > 50)
                dt = DateTime.Now.AddMinutes(2);
            var startFile = Path.Combine(folder, "cmdStart");
            sb.Clear();
            sb.AppendLine("#!/bin/bash");
            sb.AppendLine("cd " + folder);
            // The live crontab is kept in mycron for the cmd script to restore, while the copy
            // mycron1 gets the extra line and is installed.
            sb.AppendLine("crontab -l > mycron");
            sb.AppendLine("cp mycron mycron1");
            sb.AppendLine($"echo \"{dt.Minute} {dt.Hour} {dt.Day} {dt.Month} *  bash {cmdFile}\" >> mycron1");
            sb.AppendLine("crontab mycron1");
            sb.AppendLine("rm mycron1");
            File.WriteAllText(startFile, sb.ToString());
            logger.LogInformation("file " + startFile + " created.");
            logger.LogInformation(sb.ToString());
            System.Diagnostics.Process.Start("/bin/bash", startFile);
        }
        /// <summary>
        /// Extracts into the archive's own folder, reading all of stdout and then stderr before
        /// waiting, and appends any text from either stream to the output file.
        /// </summary>
        string? UnpackArchive(string arc)
        {
            string? folder = Path.GetDirectoryName(arc);
            System.Diagnostics.ProcessStartInfo info = new()
            {
                FileName = @"/bin/tar",
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add("-xf");
            info.ArgumentList.Add(arc);
            info.ArgumentList.Add("-C");
            info.ArgumentList.Add(folder);
            string output = string.Empty;
            string error = string.Empty;
            using (var p = new System.Diagnostics.Process())
            {
                p.StartInfo = info;
                p.Start();                
                output = p.StandardOutput.ReadToEnd();
                error = p.StandardError.ReadToEnd();
                p.WaitForExit();
            }
            if(!string.IsNullOrEmpty(output))
                WriteToOutputFile(output, OutputFile);
            if (!string.IsNullOrEmpty(error))
                WriteToOutputFile(error, OutputFile);
            var files = Directory.GetFiles(folder, "installultra*");
            // The first path Directory.GetFiles returns is used, and an empty string means no
            // installer was found.
            if (files.Length > 0)
                return files[0];
            return string.Empty;            
        }
        /// <summary>
        /// Errors are logged and swallowed so reporting never throws into the background work.
        /// </summary>
        void WriteToOutputFile(string text, string filename)
        {
            try
            {
                File.AppendAllText(filename, text + Environment.NewLine);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this)}({text});{Environment.NewLine}{ex}");
            }
        }
        /// <summary>
        /// Completion means FileName + ".s" exists, and an exception also yields true so polling
        /// stops.
        /// </summary>
        public Task<bool> IsUpdateFinished(string FileName)
        {
            try
            {                
                return Task.FromResult(File.Exists(FileName+".s"));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this)}();{Environment.NewLine}{ex}");
            }
            return Task.FromResult(true);
        }       
        /// <summary>
        /// Reads the output first, then deletes the marker, the output file and the UltraUpdate
        /// path and clears both fields so StartUpdate accepts a new archive. If any step throws,
        /// the message is returned and the fields stay set.
        /// </summary>
        public async Task<string> GetResult(string FileName)
        {
            string result = string.Empty;
            try
            {
                var text = await File.ReadAllTextAsync(FileName);
                result = text;
                fileHelper.DeleteFile(FileName + ".s");
                fileHelper.DeleteFile(FileName);
                fileHelper.DeleteFile(Path.Combine(Path.GetTempPath(), "UltraUpdate"));
                this.OutputFile = this.UpdateFile = null;
                return result;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this)}();{Environment.NewLine}{ex}");
                if (string.IsNullOrEmpty(result))
                    return ex.Message;
                else
                    return result + Environment.NewLine + ex.Message;
            }
        }
    }
}
