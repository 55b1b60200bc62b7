/*
 * Keeps a shared cache of Mercury inputs in step with the server and feeds it to a tree form's
 * views. PreLoadCache loads controllers and outputs at the same time, then binds the Inputs
 * control's sorted and filtered views to the cache. GetItems does the same for the inputs
 * themselves. Save checks an edited input against the cached list before adding or updating it on
 * the server. CheckEnableDelete asks the user and the server before Delete removes an input from
 * both server and cache, and InitNewObject gives a new input defaults, including the lowest free
 * number at its address.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury;

public class InputsCache : CacheBase
{
    private readonly ILoggerAdapter<InputsCache> logger;
    /// <summary>
    /// Server client used for add, update, delete-check and delete. GetItems loads the list through
    /// a separately resolved business IInputs instead.
    /// </summary>
    private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IInputs inputs;    
    
    public InputsCache(GlobalData globalData, ILoggerAdapter<InputsCache> logger, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IInputs inputs)
        : base(globalData)
    {
        this.logger = logger;
        this.inputs = inputs;
    }
    
    internal async Task PreLoadCache(ITreeForm form)
    {
        // Only an Inputs control gets preloaded; any other content leaves the cache and views
        // untouched.
        if (form.ContentHolder.Content is not Inputs control)
            return;

        var controllers = ((App)Application.Current).serviceProvider.GetRequiredService<IControllers>();
        var outputs = ((App)Application.Current).serviceProvider.GetRequiredService<IOutputs>();

        var preloadActions = new List<Task>
        {
            this.GetServerData<MercuryController>(form, this.globalData, () => controllers.GetList(form.ContentHolder, form)),
            this.GetServerData<MercuryOutput>(form, this.globalData, () => outputs.GetList(form.ContentHolder, form)),
        };

        // Both lists must be in the cache before the views below are bound to it.
        await Task.WhenAll(preloadActions);
        
        control.ControllersSource.Source = this.globalData.Cache.Get<MercuryController>();
        ((ListCollectionView)control.ControllersSource.View).CustomSort = new ByNameSorter();
        
        // Both output views wrap the same cached list, but each has its own filter, so the
        // activation and supervision pickers can show different subsets.
        control.OutputsActivationSource.Source = this.globalData.Cache.Get<MercuryOutput>();
        ((ListCollectionView)control.OutputsActivationSource.View).CustomSort = new ByNameSorter();
        ((ListCollectionView)control.OutputsActivationSource.View).Filter = control.ActivationOutputsFilter;
        
        control.OutputsSupervisionSource.Source = this.globalData.Cache.Get<MercuryOutput>();
        ((ListCollectionView)control.OutputsSupervisionSource.View).CustomSort = new ByNameSorter();
        ((ListCollectionView)control.OutputsSupervisionSource.View).Filter = control.SupervisionOutputsFilter;

        // Runs last, after every view has its source, sort and filter.
        await form.SetFilterBySource(this.globalData.Cache.Get<MercuryController>());
    }
    
    internal async Task GetItems(ITreeForm form)
    {
        var list = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IInputs>();
        await this.GetServerData<MercuryInput>(form, this.globalData, () => list.GetList(form.ContentHolder, form));

        // The flag is false while the source and sort are being replaced and becomes true only
        // once both are set.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = this.globalData.Cache.Get<MercuryInput>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }
    
    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var InputsCache = this.globalData.Cache.Get<MercuryInput>();
        var input = (MercuryInput)data;
        
        // check name
        var errStr = string.Empty;
        // The name match ignores case and skips the input's own ID, so saving an unchanged input
        // passes, while "Door1" clashes with another input's "door1".
        if (InputsCache.Any(x => x.Name.ToLower() == input.Name.ToLower() && x.ID != input.ID))
        {
            errStr = string.Format("Input with name '{0}' already exists", input.Name);
        }
        
        // check addr
        if (InputsCache.Any(x => x.ControllerID == input.ControllerID &&
                                 x.MRModelID == input.MRModelID &&
                                 x.Channel == input.Channel &&
                                 x.Sio == input.Sio &&
                                 x.Number == input.Number && 
                                 x.ID != input.ID))
        {
            // When both checks fail, this address message overwrites the name message, so only one
            // error is shown.
            errStr = string.Format(
                $"Input with address '{input.MRModelID}:{input.Channel}:{input.Sio}:{input.Number}' already exists"
            );
        }
        
        if (!string.IsNullOrEmpty(errStr)) // validation error
        {
            var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
       
            ThemedMessageBox.Show("Input validation", errStr, MessageBoxButton.OK,
                MessageBoxResult.OK, parameters);
            // On a validation failure nothing is sent to the server and the cache is left as it
            // is.
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveInput);
        try
        {
            // change array
            if (input.ID == int.MaxValue)
            {
                // An ID of int.MaxValue marks an input that is not yet on the server. Add returns
                // the real ID, which replaces the marker before the input joins the cache.
                input.ID = await this.inputs.Add(input , CancellationToken.None);
                input.IsFullObject = true;
                InputsCache.Add(input);
            }
            else
            {
                await this.inputs.Update(input , CancellationToken.None);
            }
            // Runs only after the server call succeeds. Ending and then reopening the edit keeps
            // the object editable after the save.
            input.EndEdit();
            input.BeginEdit();
        }
        catch (Exception e)
        {
            // Every path, failure included, finishes the SaveInput task before the error is
            // reported.
            form.LongTask.Finish(LongTaskType.SaveInput);
            form.ContentHolder.RequestErrorParce(e);
            return false;
        }
        form.LongTask.Finish(LongTaskType.SaveInput);

        return true;
    }

    internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
    {
        // confirm deleting
        var messageBoxResult = ThemedMessageBox.Show("Input deleting...", "Do you really want to delete current input?",
            MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        // Any answer but Yes cancels without contacting the server.
        if (messageBoxResult != MessageBoxResult.Yes)
            return false;
        
        form.LongTask.Start(LongTaskType.CheckDeleteInput);
        try
        {
            var message = await this.inputs.CheckForDelete(data.ID, CancellationToken.None);
            // On success the task is finished here, so the progress state is closed before any
            // usage message appears.
            form.LongTask.Finish(LongTaskType.CheckDeleteInput);

            // A non-empty reply lists what still uses the input and blocks deletion. A true result
            // only permits the separate Delete call.
            if (!string.IsNullOrWhiteSpace(message))
            {
                ThemedMessageBox.Show("Input deleting...",
                    "Current input used by:" + Environment.NewLine + message,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.CheckDeleteInput);
            form.ContentHolder.RequestErrorParce(e);
            return false;
        }
        
        return true;
    }

    internal void InitNewObject(BaseClass baseClass)
    {
        if (baseClass is not MercuryInput input)
            return;
        // A new input starts with no model. A zero ControllerID falls back to the first cached
        // controller, or stays 0 if there are none.
        input.MRModelID = MRModel.None;
        if (input.ControllerID == 0)
            input.ControllerID = this.globalData.Cache.Get<MercuryController>()?.FirstOrDefault()?.ID ?? 0;

        // Collects, in ascending order, the numbers already used on the same controller, channel
        // and sio.
        var filteredArray = this.globalData.Cache.Get<MercuryInput>()?
                                .Where(x => x.ControllerID == input.ControllerID && x.Channel == input.Channel && x.Sio == input.Sio)?
                                .OrderBy(x => x.Number).Select(x => x.Number)?.Select(x => (int)x).ToArray() ?? [];
        
        if (filteredArray.Length == 0)
        {
            input.Number = 0;
            return;
        }

        if (filteredArray.Length != 0)
        {
            // The lowest gap below the highest used number wins. For example, [0,1,3] gives
            // Range(0,3) = 0,1,2, so the missing list is [2] and the new input gets 2. For [0,1,2]
            // there is no gap, so the count 3 is used.
            int[] missingNumbers = Enumerable.Range(0, filteredArray[^1])
                                             .Except(filteredArray).ToArray();

            // In an unchecked context, casting a count of 256 to byte wraps to 0.
            if (missingNumbers.Length != 0)
                input.Number = (byte)missingNumbers[0];
            else
                input.Number = (byte)filteredArray.Length;
        }

        if (input.Number > 255)
            input.Number = 0;
    }

    internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        form.LongTask.Start(LongTaskType.DeleteInput);
        try
        {
            // First throws when no cached input has this ID. The catch then handles it before the
            // server is called.
            var remove = this.globalData.Cache.Get<MercuryInput>().First(x => x.ID == data.ID);
            await this.inputs.Delete(data.ID, CancellationToken.None);
            // The cached entry is removed only after the server delete succeeds, so a failed
            // delete leaves the cache unchanged.
            this.globalData.Cache.Get<MercuryInput>().Remove(remove);
            
            form.LongTask.Finish(LongTaskType.DeleteInput);
        }
        catch (Exception e)
        {
            form.LongTask.Finish(LongTaskType.DeleteInput);
            form.ContentHolder.RequestErrorParce(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Keys passed to LongTask.Start and Finish. Each operation starts and finishes its own key.
    /// </summary>
    private enum LongTaskType
    {
        SaveInput,
        CheckDeleteInput,
        DeleteInput,
    }
}
