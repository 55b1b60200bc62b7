/*
 * Gathers hardware objects of several kinds for operator command screens and merges them into one
 * ObservableCollection of BaseHardwareClass. Each Load_ method works through the vendor kinds
 * named in its allowed-types list. For each kind it either reuses a list already held in the
 * shared globalData.Cache, or starts a service GetList call resolved from the service provider and
 * stores the result in the cache for the calling window. Per-kind results land in local variables
 * set inside continuations, and a final continuation on Task.WhenAll joins them after the caller's
 * all list. GetDevices mostly bypasses the cache: it queries the services, wraps each object in a
 * BaseHardwareClassOperatorCommand tagged with a category and object type, and reports failures in
 * a message box.
 */
using DevExpress.Xpf.Core;
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces.ServerClient;
using GalleLin.Ultra.ViewModels.Common;
using GalleLin.Ultra.ViewModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

namespace GalleLin.Ultra.Helpers;

/// <summary>
/// Holds no state beyond the two injected references; every list it loads is kept in
/// globalData.Cache, which is shared with anything else that reads that cache.
/// </summary>
public class OperatorCommandHelper : IOperatorCommandHelper
{
    /// <summary>
    /// Source of the license, which decides which hardware kinds are enabled, and of the cache that
    /// the Load_ methods read and fill.
    /// </summary>
    private readonly GlobalData globalData;
    /// <summary>
    /// Resolves a service client on each call with GetRequiredService, which throws if that client
    /// is not registered.
    /// </summary>
    private readonly IServiceProvider serviceProvider;

    /// <summary>
    /// Both dependencies are stored as given; nothing is loaded until a method is called.
    /// </summary>
    public OperatorCommandHelper(GlobalData globalData, IServiceProvider serviceProvider)
    {
        this.globalData = globalData;
        this.serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Delegates to the license; the returned list has the shape the Load_ methods take as their
    /// AllowedHardwarwareType argument.
    /// </summary>
    public List<HardwareType> GetAllowedHardwareTypes()
    {
        return globalData.License.GetAllowedHardwareTypes();
    }

    /// <summary>
    /// Returns all followed by DCD sites, Mercury controllers, Assa Abloy controllers and Lanlato
    /// hubs, each kind only when its HardwareType is in AllowedHardwarwareType. Cached kinds are
    /// read synchronously and the rest are fetched in parallel and cached for window. Example: all
    /// holds 2 items, DCD is cached with 3 sites, Mercury fetches 4 controllers and the other two
    /// kinds are not allowed; the result holds 2 + 3 + 4 = 9 items in that order, and Concat keeps
    /// any duplicates.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Controllers(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        // Empty defaults mean a kind that is not allowed, or whose fetch faults before assignment,
        // adds nothing to the final concatenation.
        IEnumerable<DCDSite> dcdSites = [];
        IEnumerable<MercuryController> mercuryControllers = [];
        IEnumerable<AssaAbloyController> assaAbloyControllers = [];
        IEnumerable<LanlatoHub> lanlatoHubs = [];
        // Only fetches started here are awaited; kinds served from the cache add no task.
        List<Task> Tasks = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            // A null entry means the kind has not been loaded yet; an existing list, even an empty
            // one, is reused without a server call.
            if (globalData.Cache.Get<DCDSite>() == null)
            {
                // The continuation reads t.Result, so a faulted GetList rethrows inside it and the
                // continuation itself faults; dcdSites then keeps its empty default.
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.ISites>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        // Stores the fresh list under the DCDSite type together with window, so
                        // later calls for this kind take the cached branch below.
                        globalData.Cache.AddToCache<DCDSite>(window, t.Result);
                        dcdSites = t.Result;
                    }));
            }
            else
            {
                // The one-argument form is used when the entry already exists; the list itself is
                // read back from the cache on the next line.
                globalData.Cache.AddToCache<DCDSite>(window);
                dcdSites = globalData.Cache.Get<DCDSite>();
            }
        }
        // Mercury hardware is selected by HardwareType.MercuryPad throughout this class.
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryController>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IControllers>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<MercuryController>(window, t.Result);
                        mercuryControllers = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryController>(window);
                mercuryControllers = globalData.Cache.Get<MercuryController>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            if (globalData.Cache.Get<AssaAbloyController>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IControllers>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<AssaAbloyController>(window, t.Result);
                        assaAbloyControllers = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<AssaAbloyController>(window);
                assaAbloyControllers = globalData.Cache.Get<AssaAbloyController>();
            }
        }
        // Lanlato hubs appear only in this loader; no other Load_ method has a Lanlato branch.
        if (AllowedHardwarwareType.Contains(HardwareType.Lanlato))
        {
            if (globalData.Cache.Get<LanlatoHub>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<ILanlatoHubs>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<LanlatoHub>(window, t.Result);
                        lanlatoHubs = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<LanlatoHub>(window);
                lanlatoHubs = globalData.Cache.Get<LanlatoHub>();
            }
        }
        // ContinueWith without options runs even when some tasks faulted, so the result is built
        // from whichever lists were assigned and no fault reaches the caller. Reading the locals
        // here sees their fetched values because each was written by a continuation that is itself
        // one of the awaited tasks.
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            // Order of the result is the caller's all items first, then each vendor kind in the
            // order written; Cast only changes the static element type.
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdSites.Cast<BaseHardwareClass>())
                .Concat(mercuryControllers.Cast<BaseHardwareClass>()).Concat(assaAbloyControllers.Cast<BaseHardwareClass>())
                .Concat(lanlatoHubs.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// Same cache-or-fetch pattern as Load_Controllers for DCD, Mercury and Assa Abloy doors;
    /// Lanlato in the allowed list has no effect here. Example: all empty, Mercury and Assa Abloy
    /// allowed with 5 and 2 doors gives 7 items, the Mercury doors first.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Doors(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        IEnumerable<DCDDoor> dcdDoors = [];
        IEnumerable<MercuryDoor> mercuryDoors = [];
        IEnumerable<AssaAbloyDoor> assaAbloyDoors = [];
        List<Task> Tasks = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            // Each kind has its own cache entry keyed by its element type, so a cached DCD door
            // list does not decide whether Mercury doors are fetched.
            if (globalData.Cache.Get<DCDDoor>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<DCDDoor>(window, t.Result);
                        dcdDoors = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDDoor>(window);
                dcdDoors = globalData.Cache.Get<DCDDoor>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryDoor>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<MercuryDoor>(window, t.Result);
                        mercuryDoors = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryDoor>(window);
                mercuryDoors = globalData.Cache.Get<MercuryDoor>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            if (globalData.Cache.Get<AssaAbloyDoor>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<AssaAbloyDoor>(window, t.Result);
                        assaAbloyDoors = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<AssaAbloyDoor>(window);
                assaAbloyDoors = globalData.Cache.Get<AssaAbloyDoor>();
            }
        }
        // When no kind needed a fetch, WhenAll over the empty task list completes at once and the
        // result is built purely from cached lists.
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdDoors.Cast<BaseHardwareClass>()).Concat(mercuryDoors.Cast<BaseHardwareClass>())
                .Concat(assaAbloyDoors.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// Elevators come only from DCD and Mercury; Assa Abloy or Lanlato in the allowed list add
    /// nothing. Result is all, then DCD elevators, then Mercury elevators.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Elevators(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        IEnumerable<DCDElevator> dcdElevators = [];
        IEnumerable<MercuryElevator> mercuryElevators = [];
        List<Task> Tasks = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (globalData.Cache.Get<DCDElevator>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IElevators>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<DCDElevator>(window, t.Result);
                        dcdElevators = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDElevator>(window);
                dcdElevators = globalData.Cache.Get<DCDElevator>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryElevator>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IElevators>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        globalData.Cache.AddToCache<MercuryElevator>(window, t.Result);
                        mercuryElevators = t.Result;
                    }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryElevator>(window);
                mercuryElevators = globalData.Cache.Get<MercuryElevator>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdElevators.Cast<BaseHardwareClass>()).Concat(mercuryElevators.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// Readers come from Mercury and Assa Abloy only; MercuryReader here is the view-model type
    /// named by the using alias at the top, so the cache entry is keyed by that type.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Readers(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<MercuryReader> mercuryReaders = [];
        IEnumerable<AssaAbloyReader> assaAbloyReaders = [];
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            // The cache lookup, the store in the continuation and the read in the else branch all
            // use the aliased MercuryReader type, so they address the same entry.
            if (globalData.Cache.Get<MercuryReader>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IReaders>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<MercuryReader>(window, t.Result);
                    mercuryReaders = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryReader>(window);
                mercuryReaders = globalData.Cache.Get<MercuryReader>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.AssaAbloy))
        {
            if (globalData.Cache.Get<AssaAbloyReader>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IReaders>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<AssaAbloyReader>(window, t.Result);
                    assaAbloyReaders = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<AssaAbloyReader>(window);
                assaAbloyReaders = globalData.Cache.Get<AssaAbloyReader>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(mercuryReaders.Cast<BaseHardwareClass>()).Concat(assaAbloyReaders.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// DCD inputs are never cached: every call with DCD allowed asks IInputOutputs.GetInputs, sorts
    /// by Name and wraps the call in its own LoadDCDInputs long-task marker. Mercury inputs follow
    /// the usual cache-or-fetch path. Result is all, then DCD inputs, then Mercury inputs.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Inputs(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        // Typed as BaseHardwareClass because the DCD branch already yields a BaseHardwareClass
        // collection, so no Cast is needed at the end.
        IEnumerable<BaseHardwareClass> dcdInputs = [];
        IEnumerable<MercuryInput> mercuryInputs = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            // Task.Run with an async lambda returns the inner task, so the continuation runs after
            // GetInputs has finished, not merely after the lambda has started.
            Tasks.Add(Task.Run(async () =>
            {
                ObservableCollection<BaseHardwareClass>? result = null;
                // Start runs on a pool thread inside the task and the matching Finish runs in the
                // continuation, which is reached whether GetInputs succeeds or throws, since the
                // catch keeps this task from faulting.
                LongTask.LongTask.Start(LongTaskType.LoadDCDInputs);
                try
                {
                    var inputs = await serviceProvider.GetRequiredService<IInputOutputs>().GetInputs();
                    foreach (var item in inputs)
                    {
                        // make some changes to perform properly dirty objects checking
                        item.EndEdit();
                    }
                    // Sorting by Name fixes the display order; the constructor relies on
                    // IEnumerable covariance to hold the inputs as BaseHardwareClass.
                    result = new ObservableCollection<BaseHardwareClass>(inputs.OrderBy(x => x.Name));
                }
                catch (Exception ex)
                {
                    // The error is reported against the window's element and swallowed; result
                    // stays null and becomes an empty collection below, so a failed DCD load still
                    // lets Mercury inputs appear.
                    HttpExceptionParcer.RequestErrorParce(window.FrameworkElement, ex, null);
                }
                return result ?? new ObservableCollection<BaseHardwareClass>();
            })
            .ContinueWith(t =>
            {
                // t.Result holds either the sorted inputs or an empty collection, because errors
                // inside the try were caught in the lambda.
                dcdInputs = t.Result;
                LongTask.LongTask.Finish(LongTaskType.LoadDCDInputs);
            }));
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryInput>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IInputs>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<MercuryInput>(window, t.Result);
                    mercuryInputs = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryInput>(window);
                mercuryInputs = globalData.Cache.Get<MercuryInput>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdInputs)
                .Concat(mercuryInputs.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// Outputs are DCD RCD relays and Mercury outputs. A null result from GetList is neither cached
    /// nor assigned, so that kind stays uncached and a later call fetches it again.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Outputs(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<DCDRcdRelay> dcdRcdRelay = [];
        IEnumerable<MercuryOutput> mercuryOutputs = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (globalData.Cache.Get<DCDRcdRelay>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IRcdRealays>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    // With a null list the cache is left untouched and the empty default of
                    // dcdRcdRelay is used in the final step.
                    if (t.Result != null)
                    {
                        globalData.Cache.AddToCache<DCDRcdRelay>(window, t.Result);
                        dcdRcdRelay = t.Result;
                    }
                }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDRcdRelay>(window);
                dcdRcdRelay = globalData.Cache.Get<DCDRcdRelay>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryOutput>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IOutputs>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    if (t.Result != null)
                    {
                        globalData.Cache.AddToCache<MercuryOutput>(window, t.Result);
                        mercuryOutputs = t.Result;
                    }
                }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryOutput>(window);
                mercuryOutputs = globalData.Cache.Get<MercuryOutput>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            // dcdRcdRelay is concatenated without Cast, relying on IEnumerable covariance to its
            // base type.
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdRcdRelay).Concat(mercuryOutputs.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// Cardholders are loaded one first letter at a time into a dictionary from letter to list, and
    /// that dictionary is itself stored in the cache under CardholdersByLetter;
    /// AllowedHardwarwareType is not consulted. Example: the first call for letter A fetches and
    /// stores A, a second call for A reads the dictionary entry with no server call, and a call for
    /// B fetches B and adds it beside A.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Cardholders(CardholderFistLetter CurrentFirstLetter, List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<CardholderBase>? cardholders = null;
        // Null means no cardholder dictionary has been cached yet.
        var dict = globalData.Cache.Get<CardholderFistLetter, ObservableCollection<CardholderBase>>(CacheHolder.DictionaryType.CardholdersByLetter);
        if (dict == null)
        {
            // Creates and registers an empty dictionary, so this call's continuation and later
            // calls all work on the same instance.
            dict = [];
            globalData.Cache.AddDictionaryToCache(window, CacheHolder.DictionaryType.CardholdersByLetter, dict);
        }
        else
        {
            globalData.Cache.AddDictionaryToCache(window, CacheHolder.DictionaryType.CardholdersByLetter);
        }
        // A missing letter triggers a fetch; a letter present but mapped to an empty list counts
        // as loaded.
        if (!dict.ContainsKey(CurrentFirstLetter))
        {
            // Start is called before the task is queued; the matching Finish is in the
            // continuation, which runs whether or not the fetch failed.
            LongTask.LongTask.Start(LongTaskType.LoadCardholders);
            // The closures below capture this local copy of the letter.
            var firstLetter = CurrentFirstLetter;
            Tasks.Add(Task.Run(async () =>
            {
                ObservableCollection<CardholderBase>? result = null;
                try
                {
                    var cardholdersLocal = await serviceProvider.GetRequiredService<Interfaces.ServerClient.Cardholders.ICardholders>().ShortByLetter_GetList(firstLetter);
                    foreach (var item in cardholdersLocal)
                    {
                        // make some changes to perform properly dirty objects checking
                        item.EndEdit();
                    }
                    result = new ObservableCollection<CardholderBase>(cardholdersLocal.OrderBy(x => x.Name));
                }
                catch (Exception ex)
                {
                    HttpExceptionParcer.RequestErrorParce(window.FrameworkElement, ex, null);
                }
                // Returns null on failure, unlike Load_Inputs which falls back to an empty
                // collection; the continuation then leaves the dictionary unchanged, so the letter
                // is fetched again next time.
                return result;
            })
            .ContinueWith(t =>
            {
                cardholders = t.Result;
                // The second ContainsKey check avoids adding the same letter twice when another
                // call stored it while this fetch was running.
                if (t.Result != null)
                    if (!dict.ContainsKey(firstLetter))
                    {
                        dict.Add(firstLetter, t.Result);
                    }
                LongTask.LongTask.Finish(LongTaskType.LoadCardholders);
            }));
        }
        else
        {
            // Cached path adds no task, so WhenAll below completes at once.
            cardholders = dict[CurrentFirstLetter];
        }

        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            cardholders ??= [];
            // Union, not Concat: items equal to ones already in all, by the element type's default
            // equality, appear once, and duplicates within all are also dropped.
            return new ObservableCollection<BaseHardwareClass>(all.Union(cardholders));
        });
    }

    /// <summary>
    /// DCD RCDs only; rcds starts null rather than empty and falls back to an empty list in the
    /// final step, where Union drops items already in all.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Rcd(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<DCDRcd>? rcds = null;
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (globalData.Cache.Get<DCDRcd>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IRCDs>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<DCDRcd>(window, t.Result);
                    rcds = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDRcd>(window);
                rcds = globalData.Cache.Get<DCDRcd>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            rcds ??= [];
            return new ObservableCollection<BaseHardwareClass>(all.Union(rcds));
        });
    }

    /// <summary>
    /// DCD floors come from their own service; Mercury floors have no separate loader and are
    /// flattened from the Floors of each Mercury elevator.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Floors(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<DCDFloor> dcdFloors = [];
        IEnumerable<MercuryElevatorFloor> mercuryFloors = [];
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (globalData.Cache.Get<DCDFloor>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IFloors>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<DCDFloor>(window, t.Result);
                    dcdFloors = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDFloor>(window);
                dcdFloors = globalData.Cache.Get<DCDFloor>();
            }
        }
        if (AllowedHardwarwareType.Contains(HardwareType.MercuryPad))
        {
            if (globalData.Cache.Get<MercuryElevatorFloor>() == null)
            {
                // Mercury floors are fetched through the elevator service, but only the flattened
                // floors are stored, under the MercuryElevatorFloor entry; the MercuryElevator
                // entry is not filled here.
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IElevators>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    // The cached collection and mercuryFloors are two separate collections, each
                    // built by SelectMany over the same elevator list.
                    globalData.Cache.AddToCache<MercuryElevatorFloor>(window, new ObservableCollection<MercuryElevatorFloor>(t.Result.SelectMany(x => x.Floors)));
                    foreach (var item in t.Result)
                    {
                        foreach (var item1 in item.Floors)
                        {
                            // Name is rebuilt from the owning elevator, e.g. an elevator named
                            // Lobby with Floor 3 gives "Lobby Floor: 3".
                            item1.Name = $"{item.Name} Floor: {item1.Floor}";
                        }
                    }
                    // Floors come out grouped by elevator, in the order the elevators were
                    // returned.
                    mercuryFloors = new ObservableCollection<MercuryElevatorFloor>(t.Result.SelectMany(x => x.Floors));
                }));
            }
            else
            {
                globalData.Cache.AddToCache<MercuryElevatorFloor>(window);
                mercuryFloors = globalData.Cache.Get<MercuryElevatorFloor>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>(all
                .Concat(dcdFloors).Concat(mercuryFloors.Cast<BaseHardwareClass>()));
        });
    }

    /// <summary>
    /// DCD elevator cars only, with the same null-then-empty fallback and Union against all as
    /// Load_Rcd.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_ElevatorCars(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<DCDElevatorCar>? elevatorCars = null;
        if (AllowedHardwarwareType.Contains(HardwareType.DCD))
        {
            if (globalData.Cache.Get<DCDElevatorCar>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IElevatorCars>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<DCDElevatorCar>(window, t.Result);
                    elevatorCars = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<DCDElevatorCar>(window);
                elevatorCars = globalData.Cache.Get<DCDElevatorCar>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            elevatorCars ??= [];
            return new ObservableCollection<BaseHardwareClass>(all.Union(elevatorCars));
        });
    }

    /// <summary>
    /// Groups ignore AllowedHardwarwareType and call IGroups.GetList on every invocation, even when
    /// a cached list exists; the fetched list is used only when the cache has no Group entry,
    /// otherwise the cached list is kept and the fresh result is discarded.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Groups(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
        ILongTask LongTask, List<BaseHardwareClass> all)
    {
        ObservableCollection<Group>? groups = null;

        // WhenAll over the single task lets the final continuation run even if that task faulted;
        // it then returns all plus whatever groups were assigned.
        return Task.WhenAll([serviceProvider.GetRequiredService<IGroups>().GetList(window.FrameworkElement, LongTask)
            .ContinueWith(t =>
            {
                if (globalData.Cache.Get<Group>() == null)
                {
                    globalData.Cache.AddToCache<Group>(window, t.Result);
                    groups = t.Result;
                }
                else
                {
                    globalData.Cache.AddToCache<Group>(window);
                    groups = globalData.Cache.Get<Group>();
                }
            })]).ContinueWith(t =>
            {
                // A failed fetch leaves groups null, so the result is just the distinct items of
                // all.
                groups ??= [];
                return new ObservableCollection<BaseHardwareClass>(all.Union(groups));
            });
    }

    /// <summary>
    /// Builds the operator-command device list for one category, or for every category when
    /// globalHardwareType is Undefined. It starts one service call per licensed vendor kind and
    /// wraps each returned object with its category, ObjectType and TenantID. Inputs go through
    /// Load_Inputs and its Mercury cache; the other kinds are read from the services directly.
    /// Items are appended as each call finishes, so their order follows completion order.
    /// </summary>
    public async Task<ObservableCollection<BaseHardwareClassOperatorCommand>> GetDevices(GlobalHardwareType globalHardwareType, ICacheConsumer window, ILongTask LongTask)
    {
        ObservableCollection<BaseHardwareClassOperatorCommand> Devices = [];
        List<Task> Tasks = [];
        // A null License makes every flag false, so no vendor-specific calls start; the groups
        // branch does not depend on these flags.
        bool allowDCD = globalData.License?.IsHardwareEnabled(HardwareType.DCD) == true;
        bool allowAssaAbloy = globalData.License?.IsHardwareEnabled(HardwareType.AssaAbloy) == true;
        bool allowOneWire = globalData.License?.IsHardwareEnabled(HardwareType.OneWire) == true;
        bool allowCyberLock = globalData.License?.IsHardwareEnabled(HardwareType.CyberLock) == true;
        bool allowMercury = globalData.License?.IsHardwareEnabled(HardwareType.MercuryPad) == true;
        try
        {
            // The matching Finish is called either after all calls complete or in the catch.
            LongTask.LongTask.Start(LongTaskType.LoadDevices);
            // Sites and controllers of all three vendors are tagged with the DCDKone category, the
            // same value that selects this branch.
            if (globalHardwareType == GlobalHardwareType.Undefined || globalHardwareType == GlobalHardwareType.DCDKone)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.ISites>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.DCDKone, ObjectType.DCDSite,
                                item.TenantID));
                        }
                    }));
                }

                if (allowMercury)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IControllers>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.DCDKone, ObjectType.MercuryController,
                                item.TenantID));
                        }
                    }));
                }

                if (allowAssaAbloy)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IControllers>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.DCDKone, ObjectType.AssaAbloyController,
                                item.TenantID));
                        }
                    }));
                }
            }
            // Each category branch below is entered for its own value or for Undefined, so
            // Undefined starts every licensed call at once.
            if (globalHardwareType == GlobalHardwareType.Doors || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Doors, ObjectType.DCDDoor,
                                item.TenantID));
                        }
                    }));
                }

                if (allowMercury)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Doors, ObjectType.MercuryDoor,
                                item.TenantID));
                        }
                    }));
                }

                if (allowAssaAbloy)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IDoors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Doors, ObjectType.AssaAbloyDoor,
                                item.TenantID));
                        }
                    }));
                }
            }
            if (globalHardwareType == GlobalHardwareType.Elevators || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IElevators>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Elevators, ObjectType.DCDElevator,
                                item.TenantID));
                        }
                    }));
                }

                if (allowMercury)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IElevators>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Elevators, ObjectType.MercuryElevator,
                                item.TenantID));
                        }
                    }));
                }
            }
            if (globalHardwareType == GlobalHardwareType.Readers || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowMercury)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IReaders>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Readers, ObjectType.MercuryReader,
                                item.TenantID));
                        }
                    }));
                }

                if (allowAssaAbloy)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.AssaAbloy.IReaders>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Readers, ObjectType.AssaAbloyReader,
                                item.TenantID));
                        }
                    }));
                }
            }
            // Reuses Load_Inputs with only the licensed kinds and an empty all list, so the DCD
            // input fetch and its LoadDCDInputs marker run inside this load.
            if (globalHardwareType == GlobalHardwareType.Inputs || globalHardwareType == GlobalHardwareType.Undefined)
            {
                List<HardwareType> hardwareTypes = [];
                if (allowDCD)
                {
                    hardwareTypes.Add(HardwareType.DCD);
                }
                if (allowMercury)
                {
                    hardwareTypes.Add(HardwareType.MercuryPad);
                }
                List<BaseHardwareClass> all = [];
                Tasks.Add(Load_Inputs(hardwareTypes, window, LongTask, all)
                .ContinueWith(t =>
                {
                    foreach (var item in t.Result)
                    {
                        // ObjectType is read from each input because the list mixes DCD and
                        // Mercury inputs.
                        Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Inputs, item.ObjectType,
                                item.TenantID));
                    }
                }));
            }
            // DCD relays are tagged ObjectType.DCDRelay here.
            if (globalHardwareType == GlobalHardwareType.Outputs || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IRcdRealays>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Outputs, ObjectType.DCDRelay,
                                item.TenantID));
                        }
                    }));
                }

                if (allowMercury)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IOutputs>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Outputs, ObjectType.MercuryOutput,
                                item.TenantID));
                        }
                    }));
                }
            }
            if (globalHardwareType == GlobalHardwareType.RCDs || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IRCDs>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.RCDs, ObjectType.DCDRcd,
                                item.TenantID));
                        }
                    }));
                }
            }
            if (globalHardwareType == GlobalHardwareType.ElevatorCars || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IElevatorCars>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.ElevatorCars, ObjectType.DCDElevatorCar,
                                item.TenantID));
                        }
                    }));
                }
            }
            if (globalHardwareType == GlobalHardwareType.Floors || globalHardwareType == GlobalHardwareType.Undefined)
            {
                if (allowDCD)
                {
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.DCD.IFloors>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Floors, ObjectType.DCDFloor,
                                item.TenantID));
                        }
                    }));
                }

                if (allowMercury)
                {
                    // Mercury floors again come from the elevator service; each floor is renamed
                    // as in Load_Floors, e.g. "Lobby Floor: 3", before being wrapped.
                    Tasks.Add(serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.Mercury.IElevators>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            foreach (var item1 in item.Floors)
                            {
                                item1.Name = $"{item.Name} Floor: {item1.Floor}";
                            }
                        }
                        foreach (var item in t.Result.SelectMany(x => x.Floors))
                        {
                            Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Floors, ObjectType.MercuryElevatorFloor,
                                item.TenantID));
                        }
                    }));
                }
            }
            // Groups are loaded regardless of license flags.
            if (globalHardwareType == GlobalHardwareType.Groups || globalHardwareType == GlobalHardwareType.Undefined)
            {
                Tasks.Add(serviceProvider.GetRequiredService<IGroups>().GetList(window.FrameworkElement, LongTask)
                    .ContinueWith(t =>
                    {
                        foreach (var item in t.Result)
                        {
                            // Cardholder groups are left out of the device list; every other group
                            // type is kept.
                            if (item.GroupType != GlobalHardwareType.Cardholders)
                            {
                                Devices.Add(new BaseHardwareClassOperatorCommand(item, GlobalHardwareType.Groups, ObjectType.Group,
                                    item.TenantID));
                            }
                        }
                    }));
            }
            // If any call faulted, await rethrows its exception and control moves to the catch, so
            // the Finish below is skipped in favour of the one there.
            await Task.WhenAll(Tasks);
            LongTask.LongTask.Finish(LongTaskType.LoadDevices);
        }
        catch (Exception ex)
        {
            // The message box is owned by the window that holds the caller's element and shows the
            // full exception text, selectable for copying.
            var ownerWindow = Window.GetWindow(window.FrameworkElement);
            LongTask.LongTask.Finish(LongTaskType.LoadDevices);
            ThemedMessageBox.Show(ownerWindow.Title, ex.ToString(), MessageBoxButton.OK, MessageBoxResult.OK,
                new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = ownerWindow,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });

        }
        // After a failure the list still holds the items added before the fault, so callers get a
        // partial result rather than an exception.
        return Devices;
    }

    /// <summary>
    /// Returns an empty collection; all and the allowed types are not used.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_DMPDevices(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window,
            ILongTask LongTask, List<BaseHardwareClass> all)
    {
        return Task.WhenAll([]).ContinueWith(t =>
        {
            return new ObservableCollection<BaseHardwareClass>();
        });
    }

    /// <summary>
    /// Intercom2N devices, fetched or cached like the other single-kind loaders when Intercom2N is
    /// allowed; the local named floors holds the intercom list, and Union drops items already in
    /// all.
    /// </summary>
    public Task<ObservableCollection<BaseHardwareClass>> Load_Intecrom2Ns(List<HardwareType> AllowedHardwarwareType, ICacheConsumer window, ILongTask LongTask, List<BaseHardwareClass> all)
    {
        List<Task> Tasks = [];
        IEnumerable<Intercom2N>? floors = null;
        if (AllowedHardwarwareType.Contains(HardwareType.Intercom2N))
        {
            if (globalData.Cache.Get<Intercom2N>() == null)
            {
                Tasks.Add(serviceProvider.GetRequiredService<IIntercom2Ns>().GetList(window.FrameworkElement, LongTask)
                .ContinueWith(t =>
                {
                    globalData.Cache.AddToCache<Intercom2N>(window, t.Result);
                    floors = t.Result;
                }));
            }
            else
            {
                globalData.Cache.AddToCache<Intercom2N>(window);
                floors = globalData.Cache.Get<Intercom2N>();
            }
        }
        return Task.WhenAll(Tasks).ContinueWith(t =>
        {
            floors ??= [];
            return new ObservableCollection<BaseHardwareClass>(all.Union(floors));
        });
    }

    /// <summary>
    /// Identifies a running load to LongTask.Start and Finish; each Start in this class is paired
    /// with a Finish of the same value.
    /// </summary>
    private enum LongTaskType
    {
        LoadDevices,
        LoadDCDOutputs,
        LoadCardholders,
        LoadDCDInputs,
    }
}
