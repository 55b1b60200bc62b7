/*
 * A WPF user control for editing an AssaAbloy reader that is bound through its DataContext. The
 * constructor fills the reader-type and reader-power lists from every enum value, paired with its
 * description text, before InitializeComponent runs. On load it finds the enclosing ITreeForm,
 * hides that form's New button and shows or hides Save depending on the bound reader; on unload it
 * makes Save visible again and drops the reference. Confirm passes the bound reader to the
 * ReadersCache held by the form's selected root tree item. Validate pushes two text fields to
 * their sources and reports any binding errors.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    public partial class Readers : UserControl, IValidateForm, IUIType
    {
        ITreeForm parentWindow;
        public CollectionViewSource ControllerListSource { get; }
        public ObservableCollection<UniversalItem<ReaderType>> ReaderTypeSource { get; }
        public ObservableCollection<UniversalItem<ReaderPower>> AccessPointTypeListSource { get; }
        /// <summary>
        /// Starts with one entry whose ID is 0 and whose name is a single space, so a bound list
        /// offers a blank choice ahead of any fields added later.
        /// </summary>
        public ObservableCollection<AssaAbloyMagCardField> AllListSource { get; private set; } = new ObservableCollection<AssaAbloyMagCardField>(){new AssaAbloyMagCardField(){ID = 0, Name = " "}};
        public CollectionViewSource MagCardFieldListSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource SchedulesListSource { get; private set; } = new CollectionViewSource();
        
        public UIInterface UIType => UIInterface.AssaAbloy;

        public Readers()
        {
            ControllerListSource = new CollectionViewSource();
            ReaderTypeSource = new ObservableCollection<UniversalItem<ReaderType>>();
            foreach (ReaderType channelType in Enum.GetValues(typeof(ReaderType)))
            {
                ReaderTypeSource.Add(new UniversalItem<ReaderType>(channelType, channelType.GetDescriptionAttribute()));
            }
            AccessPointTypeListSource = new ObservableCollection<UniversalItem<ReaderPower>>();
            foreach (ReaderPower readerPower in Enum.GetValues(typeof(ReaderPower)))
            {
                AccessPointTypeListSource.Add(new UniversalItem<ReaderPower>(readerPower, readerPower.GetDescriptionAttribute()));
            }
            // Runs after the collections are filled, because the XAML may bind to these properties
            // while it is being built.
            InitializeComponent();
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Cached for Unloaded and SaveButtonManipulation. It stays null when the control is
            // not inside an ITreeForm, and both methods then do nothing.
            parentWindow = this.FindParent<ITreeForm>();
            if (parentWindow != null)
            {
                parentWindow.NewButtonControl.Visibility = Visibility.Collapsed;
            }
            SaveButtonManipulation();
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow == null) return;
            parentWindow.SaveButtonControl.Visibility = Visibility.Visible;
            parentWindow = null;
        }

        private void SaveButtonManipulation()
        {
            if (parentWindow == null) return;
            // Save is hidden when no AssaAbloyReader is bound or when its ID equals int.MaxValue.
            // Any other bound reader shows it.
            if (DataContext is not AssaAbloyReader assaReader || assaReader.ID == int.MaxValue)
            {
                parentWindow.SaveButtonControl.Visibility = Visibility.Collapsed;
                return;
            }
            parentWindow.SaveButtonControl.Visibility = Visibility.Visible;
        }

        private async void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // Looks up the parent again instead of using the cached field, so this does not depend
            // on Loaded having run.
            ITreeForm treeFormCache = this.FindParent<ITreeForm>();
            if (treeFormCache == null || DataContext is not AssaAbloyReader readerP3) return;
            if (treeFormCache.RootTreeSelectedItem.Cache is not ReadersCache readerCache) return;
            await readerCache.SendConfirmReadersCommand(treeFormCache, readerP3);
        }

        public bool Validate()
        {
            // Despite its name, true here means valid: the method returns true only when neither
            // binding reports an error.
            bool hasError = true;
            var readerNameBinding = ReaderName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // UpdateSource writes the current text back to the source, so binding validation runs
            // now instead of waiting for a later update.
            readerNameBinding.UpdateSource();
            if (readerNameBinding.HasError)
            {
                hasError = false;
            }
            
            // Checked even when the name has already failed, so both fields are validated in one
            // pass.
            var aesEncryptionKeyBinding = AESEncryptionKey.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            aesEncryptionKeyBinding.UpdateSource();
            if (aesEncryptionKeyBinding.HasError)
            {
                hasError = false;
            }

            return hasError;
        }
    }
}
