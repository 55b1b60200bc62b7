/*
 * Loads the folders configuration from the server once, gives it to the FoldersConfiguration
 * control shown in the form, and saves it back. Loading runs only when the form's content holder
 * is showing that control, and the fetched object is kept and handed to the control again on later
 * calls. Load and save each run inside a LongTask Start/Finish pair and show failures through the
 * content holder. After success, the code ends the edit and starts a new one, so later changes
 * start from the values the server holds.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using FoldersConfigurationModel = GalleLin.ClientCommon.WebServiceModels.FoldersConfiguration;

namespace GalleLin.Ultra.UI.Settings
{
    internal class FoldersConfigurationCache : CacheBase
    {
        private readonly IFoldersConfiguration foldersConfiguration;

        public FoldersConfigurationCache(GlobalData globalData, IFoldersConfiguration foldersConfiguration) : 
            base(globalData)
        {
            this.foldersConfiguration = foldersConfiguration;
        }

        public FoldersConfigurationModel FoldersConfiguration { get; private set; }

        public async Task PreLoadCache(ITreeForm form)
        {
            // When another control is showing, nothing is loaded and no task is started.
            if (form.ContentHolder.Content is not FoldersConfiguration control)
            {
                return;
            }

            form.LongTask.Start(LongTaskType.LoadFoldersConfiguration);
            
            try
            {
                // Only the first call fetches; if Get throws, the property stays null and the next
                // call tries again.
                if (FoldersConfiguration == null)
                {
                    FoldersConfiguration = await foldersConfiguration.Get();
                    FoldersConfiguration.EndEdit();

                    FoldersConfiguration.BeginEdit();
                }

                // This runs on every call, so a newly created control also receives the cached
                // data.
                control.FoldersConfigurationData = FoldersConfiguration;
            }
            catch (Exception ex)
            {
                // Finishing the task before reporting the error keeps the busy state from staying
                // on after a failure.
                form.LongTask.Finish(LongTaskType.LoadFoldersConfiguration);
                ContentControl errorHolder = form.ContentHolder;
                errorHolder.RequestErrorParce(ex);
                return;
            }
            
            form.LongTask.Finish(LongTaskType.LoadFoldersConfiguration);
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdatefoldersConfigurationSettings);

            try
            {
                await foldersConfiguration.Save(FoldersConfiguration);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdatefoldersConfigurationSettings);
                ContentControl errorHolder = form.ContentHolder;
                errorHolder.RequestErrorParce(ex);
                // False tells the caller the save failed, and no EndEdit or BeginEdit is run in
                // that case.
                return false;
            }
            
            // Ending and restarting the edit makes the saved values the starting point for further
            // changes.
            FoldersConfiguration.EndEdit();
            FoldersConfiguration.BeginEdit();
                        
            form.LongTask.Finish(LongTaskType.UpdatefoldersConfigurationSettings);
            return true;
        }

        /// <summary>
        /// Keys that pair each LongTask.Start with its matching Finish; the order of the members
        /// carries no meaning.
        /// </summary>
        private enum LongTaskType
        {
            UpdatefoldersConfigurationSettings,
            LoadFoldersConfiguration
        }
    }
}
