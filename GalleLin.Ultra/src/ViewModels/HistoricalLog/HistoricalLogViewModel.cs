/*
 * Holds the filter a user sets for viewing historical log records: a time range, a record type, a
 * text filter and a comma-separated list of category numbers. Views bind the categories either as
 * that string or as a list of boxed ints. The IDataErrorInfo members flag an inverted time range
 * or an empty category list. RaisePropertyChanged keeps an "all" entry of 0 in step with the
 * single categories and queues any correction on the main window's dispatcher. GetRequest turns
 * the values into a HistoricalLogGet with UTC times and enum categories.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.ViewModels.HistoricalLog;

// ViewModel for element which allows user to view historical log records of specific type (device event, system event or user action) for specific date/time range.
public class HistoricalLogViewModel : BaseClass, IDataErrorInfo
{
    //Filter Time Selected By User
    private DateTime startTime;
    private DateTime endTime;
    private ViewHistoricalLogRecordsType viewRecordType;

    //Filter Description Selected By User
    private string textFilter;
    /// <summary>
    /// Despite its name, this holds the category list as it stood after the last SelectedCategories
    /// notification. RaisePropertyChanged compares against it to tell which single entry the user
    /// toggled.
    /// </summary>
    private List<int> Deselected;
    /// <summary>
    /// Every FilterCategory value except None, as ints, filled once by the static constructor and
    /// used as the full selection.
    /// </summary>
    private static readonly List<int> AllSelectedElements;
    /// <summary>
    /// The entry that stands for the "all" choice within the category list.
    /// </summary>
    private static readonly int AllEvents = 0;

    static HistoricalLogViewModel()
    {
        AllSelectedElements = new List<int>();
        //Create Default Collection of ALL Elements
        foreach (FilterCategory val in Enum.GetValues(typeof(FilterCategory)))
        {
            if (val != FilterCategory.None)
            {
                AllSelectedElements.Add((int)val);
            }
        }
    }

    public HistoricalLogViewModel()
    {
        this.ObjectType = ObjectType.Undefined;
        IsFullObject = true;
        // Starts empty, so the first notification treats every parsed category as added.
        Deselected = new List<int>();
    }

    private void SelectedCategories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        hasChanges = true;
        RaisePropertyChanged(nameof(HasChanges));
    }

    public DateTime StartTime
    {
        get => this.startTime;
        set => this.Set(ref this.startTime, value);
    }

    public DateTime EndTime
    {
        get => this.endTime;
        set => this.Set(ref this.endTime, value);
    }

    public ViewHistoricalLogRecordsType ViewRecordType
    {
        get => this.viewRecordType;
        set => this.Set(ref this.viewRecordType, value);
    }

    public string TextFilter
    {
        get => this.textFilter ?? string.Empty;
        set => this.Set(ref this.textFilter, value);
    }

    public override void Update(BaseClass source)
    {
        // Only another HistoricalLogViewModel has its values mapped here; any source still goes on
        // to the base update.
        if (source is HistoricalLogViewModel HistoricalLogViewModelObj)
        {
            CommonMapper.ValueTypeMap(HistoricalLogViewModelObj, this);
        }

        base.Update(source);
    }

    public override void CancelEdit()
    {
        if (Original != null)
        {
            Update(Original);
        }

        base.CancelEdit();
        // The list is derived from the string, so it is raised explicitly for bound views to
        // re-read it after the revert.
        RaisePropertyChanged(nameof(this.SelectedCategoriesList));
        HasChanges = false;
    }

    public override BaseClass Clone()
    {
        var res = new HistoricalLogViewModel();
        // Copies through Update and then calls EndEdit on the copy before returning it.
        res.Update(this);
        res.EndEdit();
        return res;
    }


    public string SelectedCategories
    {
        get => this.selectedCategories ?? string.Empty;
        set
        {
            // The list view is raised only when Set reports an actual change.
            if (this.Set(ref this.selectedCategories, value))
            {
                RaisePropertyChanged(nameof(SelectedCategoriesList));
            }
        }
    }

    public List<object> SelectedCategoriesList
    {
        get
        {
            // Parsed from the field on each read, so the caller gets a new boxed list and adding
            // to it does not change the selection.
            return [.. this.selectedCategories.StringToArrayOfInt().Cast<object>()];
        }

        set
        {
            // Elements must be boxed ints or Cast throws, and null gives an empty string. The
            // second raise covers an unchanged string, where the setter above raised nothing for
            // the list.
            this.SelectedCategories = string.Join(',', value?.Cast<int>() ?? []);
            this.RaisePropertyChanged(nameof(this.SelectedCategoriesList));
        }
    }

    public string Error => string.Empty;

    public string this[string name]
    {
        get
        {
            string result = null;
            // Both time fields return the same message so each bound control shows it; equal start
            // and end times pass.
            if (name == "StartTime")
            {
                if (StartTime > EndTime)
                {
                    result = "Start Date should be less than End Date";
                }
            }
            else if (name == "EndTime")
            {
                if (StartTime > EndTime)
                {
                    result = "Start Date should be less than End Date";
                }
            }
            else if (name == "SelectedCategories" || name == "SelectedCategoriesList")
            {
                if (string.IsNullOrWhiteSpace(SelectedCategories))
                {
                    result = "Category is required field.";
                }
            }
            // IDataErrorInfo reads an empty string as no error.
            return result ?? string.Empty;
        }
    }

    public HistoricalLogGet GetRequest()
    {
        DateTime queryStartTime = StartTime;
        // Times of unspecified kind are marked local before conversion; times already marked UTC
        // pass through ToUniversalTime unchanged.
        if (queryStartTime.Kind == DateTimeKind.Unspecified)
        {
            queryStartTime = DateTime.SpecifyKind(queryStartTime, DateTimeKind.Local);
        }

        DateTime queryEndTime = EndTime;
        if (queryEndTime.Kind == DateTimeKind.Unspecified)
        {
            queryEndTime = DateTime.SpecifyKind(queryEndTime, DateTimeKind.Local);
        }

        return new HistoricalLogGet
        {
            StartTime = queryStartTime.ToUniversalTime(),
            EndTime = queryEndTime.ToUniversalTime(),
            TextFilter = TextFilter,
            ViewRecordType = ViewRecordType,
            SelectedCategories = this.SelectedCategories.StringToArrayOfInt().Select(x => x.ToEnum<FilterCategory>()).ToList()
        };
    }

    /// <summary>
    /// CustomCall variable is used to find which property is modified even if that property is modified internally.
    /// Raise notification for SeletedCategoriesList for which SelectedCategory is currently modified internally.
    /// </summary>
    private bool CustomCall;
    private string selectedCategories;

    /// <summary>
    /// Call this function to notify the changes
    /// </summary>
    /// <param name="propertyName"></param>
    protected override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        // CustomCall is true only during the deferred re-raise below, which skips this block so
        // the correction does not trigger itself again.
        if ("SelectedCategories" == propertyName && !CustomCall)
        {
            // check if property changed internally?
            List<int> categories = [.. (this.selectedCategories ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.TryParseInt32()).Where(x => x.HasValue).Select(x => x.Value)];
            bool changedInternally = false;
            var addedElements = categories.Except(Deselected);
            var removedElements = Deselected.Except(categories);
            // user selcted All CheckBox ??
            if (addedElements.Count() == 1 && addedElements.ElementAt(0) == 0)
            {
                categories.Clear();
                categories.AddRange(AllSelectedElements);
                categories.Add(AllEvents);
                changedInternally = true;
            }
            // user deselected All CheckBox??
            else if (removedElements.Count() == 1 && removedElements.ElementAt(0) == 0)
            {
                categories.Clear();
                changedInternally = true;
            }
            else
            {
                // Example: the previous list is 1,2,3,0 and the new one is 1,3,0, which removes 2.
                // With 2 missing, 0 is removed, giving 1,3. Ticking 2 again completes the set and
                // 0 is added back.
                var extraElements = AllSelectedElements.Except(categories);
                // all other events are selected OR deselected??
                if (categories.Contains(AllEvents) && extraElements.Any())
                {
                    categories.Remove(AllEvents);
                    changedInternally = true;
                }
                else if (!categories.Contains(AllEvents) && !extraElements.Any())
                {
                    categories.Add(AllEvents);
                    changedInternally = true;
                }
            }
            if (changedInternally)
            {
                //Notify this change using dispatcher as the updates which are raised internally are not shown in the Category Filter            
                Action act = delegate ()
                {
                    selectedCategories = string.Join(",", categories);
                    CustomCall = true;
                    RaisePropertyChanged(nameof(this.SelectedCategories));
                    RaisePropertyChanged(nameof(this.SelectedCategoriesList));
                    CustomCall = false;
                };
                // The field is written only when the queued action runs, so until then the base
                // notification below carries the user's uncorrected value. This needs
                // Application.Current.MainWindow to exist.
                Application.Current.MainWindow.Dispatcher.BeginInvoke(act);
            }
            Deselected.Clear();
            // Takes the corrected list at once, so the next comparison is made against the outcome
            // rather than against what the user ticked.
            Deselected.AddRange(categories);
        }
        base.RaisePropertyChanged(propertyName);
    }
}
