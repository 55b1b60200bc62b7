/*
 * Loads the module's settings from a JSON file in the application's base directory and falls back
 * to default settings on any failure. The work is synchronous, and the result is wrapped in a
 * completed Task.
 */
using Newtonsoft.Json;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.MellaTor.Interfaces;

namespace GalleLin.ExTasks.MellaTor.Services
{
    internal class ModuleSettingHelper : IModuleSettingHelper
    {
        private readonly ILoggerAdapter<ModuleSettingHelper> logger;
        private readonly IFilesHelper filesHelper;

        public ModuleSettingHelper(ILoggerAdapter<ModuleSettingHelper> logger, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.filesHelper = filesHelper;
        }

        public Task<Models.ModuleSettings> Get()
        {
            try
            {
                // The file name is fixed and resolved against the application's base directory,
                // not the current working directory.
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MellaTor.appsettings.json");
                var module = JsonConvert.DeserializeObject<Models.ModuleSettings>(filesHelper.ReadAllText(path));
                if (module == null)
                {
                    throw new Exception("Failed read file: " + path);
                }
                // A value under either limit discards the whole file. For example,
                // DelayBetweenCallsMiliseconds of 40 returns defaults even if every other value is
                // valid.
                if (module.DelayBetweenCallsMiliseconds < 50 || module.DelayBetweenCheckCameraOnlineSeconds < 10)
                {
                    throw new Exception("Wrong settings. Use defaut.");
                }
                return Task.FromResult(module);
            }
            catch (Exception ex)
            {
                // Read, parse and validation errors all end here: they are logged and a
                // default-constructed ModuleSettings is returned, so callers never receive an
                // exception.
                logger.LogError(ex, $"{nameof(ModuleSettingHelper)}.{nameof(ModuleSettingHelper.Get)}");
                return Task.FromResult(new Models.ModuleSettings());
            }

        }
    }
}
