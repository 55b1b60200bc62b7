/*
 * Contract for a WPF tree form that joins five other interfaces and hands its controls straight to
 * callers: list boxes, buttons, a panel, a scroll viewer, a text editor, a combo box and a busy
 * indicator. Sorting is exposed as a CollectionViewSource with a refresh call. Filtering goes
 * through an async SetFilterBySource over a collection of any reference type. SizeChanged and
 * ActualHeight match FrameworkElement's member names, so a WPF element can satisfy them with
 * members it inherits.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Editors;

using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;

using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra.Interfaces
{
    public interface ITreeForm : IRemoveOnCloseEvent, IOpenObject, ILongTask, IEditButtons, ICacheConsumer
    {
        bool ItemsSortedSourceSorceCompletelySet { get; set; }
        CollectionViewSource ItemsSortedSource { get; }
        void RefreshItemSorting();
        Button CancelButtonControl { get; }
        StackPanel BottomButtonsStackPanel { get; }
        ListBox DevicesList { get; }
        TreeFormElement RootTreeSelectedItem { get; set; }
        void ItemsListRefresh();
        ScrollViewer ContentHolder { get; }
        Task SetFilterBySource<T>(ObservableCollection<T> source) where T : class;        
        void ShowHideButtons(IUIType uiType);
        void DeleteButtonEnabler(bool IsEnabled);
        event SizeChangedEventHandler SizeChanged;
        double ActualHeight { get; }
        ListBox RootTreeFormListControl { get; }
        TextEdit QuickFilterTextBoxControl { get; }
        /// <summary>
        /// Returns a TreeFormState that RestoreFormState accepts, so a caller can hand the saved
        /// state back later.
        /// </summary>
        TreeFormState SaveAndSetFormState(Visibility visibility);
        void RestoreFormState(TreeFormState formState);
        bool CheckHasChangesBeforSave { get; set; }
        BusyIndicator BusyIndicator { get; }
        Task<Boolean> OnClousing();
        OpenedWindowTypes WindowType { get; set; }
        ComboBox ControllersListComboBoxControl { get; }
        /// <summary>
        /// Both visibilities are nullable and default to null, so either one can be left out of the
        /// call.
        /// </summary>
        void ChangeListControlVisibility(Visibility? RootListVisibility = null, Visibility? DeviceListVisibility = null);
    }
}
