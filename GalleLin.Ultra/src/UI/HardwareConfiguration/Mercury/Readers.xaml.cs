/*
 * Code-behind for the Mercury reader configuration form: it fills the lists its combo boxes can
 * bind to, then checks the bound reader before saving. The constructor builds every source,
 * including one enum list that skips NotDefine and a card-format list seeded with a blank entry,
 * before InitializeComponent, so they exist once the XAML is loaded. Validate reads the
 * MercuryReader in DataContext and combines control-level validation with three selection checks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Mercury;
using CardFormat = GalleLin.ClientCommon.WebServiceModels.CardFormat;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    public partial class Readers : IValidateForm, IUIType
    {


        public System.Windows.Data.CollectionViewSource ReaderTechnologySource { get; private set; }
        public System.Windows.Data.CollectionViewSource ControllersSource { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<Ultra.Models.UniversalItem<OfflineReaderMode>> OfflineReaderModeSource { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Ultra.Models.UniversalItem<KeyPadType>> KeypadSource { get; private set; }
        public System.Windows.Data.CollectionViewSource TimePeriodComboSource { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<CardFormat> CardFormatSource { get; private set; }

        public Common.UIInterface UIType => Common.UIInterface.MercuryReaders;

        public Readers()
        {
            this.ControllersSource = new System.Windows.Data.CollectionViewSource();
            this.ReaderTechnologySource = new System.Windows.Data.CollectionViewSource();
            TimePeriodComboSource = new();
            
            OfflineReaderModeSource = new();
            foreach (var item in Enum.GetValues(typeof(OfflineReaderMode)))
            {
                // NotDefine is left out so it cannot be picked as an offline mode.
                if((OfflineReaderMode) item == OfflineReaderMode.NotDefine)
                    continue;
                OfflineReaderModeSource.Add(new Ultra.Models.UniversalItem<OfflineReaderMode>((OfflineReaderMode)item, AttributeHelper.GetDescriptionAttribute((Enum)item)));
            }

            KeypadSource = new();
            foreach (var item in Enum.GetValues(typeof(KeyPadType)))
            {
                KeypadSource.Add(new Ultra.Models.UniversalItem<KeyPadType>((KeyPadType) item, AttributeHelper.GetDescriptionAttribute((Enum)item)));
            }

            // The blank entry with ID 0 stands for no card format; Validate ignores IDs below 1.
            CardFormatSource = new()
            {
                new CardFormat()
                {
                    ID = 0,
                    Name = string.Empty
                }
            };

            InitializeComponent();
        }

        public bool Validate()
        {
            bool isValid = true;

            // UpdateSource pushes the editor's current text into the bound property, so HasError
            // reflects what is typed now.
            var val = ReaderName.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            val.UpdateSource();
            if (val.HasError)
                isValid = false;

            // Using &= always runs the address check, even when the name has already failed.
            isValid &= MrAddress.Validate();

            var readerVM = (MercuryReader)this.DataContext;

            //Select card format
            var sb = new System.Text.StringBuilder();
            // Only entries with ID above 0 count, so a list holding just the blank entry fails.
            if (!readerVM.CardFormatsView.Any(x => x.ID > 0))
                sb.AppendLine("Card Format not selected!");


            if (readerVM.ControllerID < 1)
                sb.AppendLine("Controller not selected!");

            //Select reader technology
            if (readerVM.ReaderTechnologyID < 1)
                sb.AppendLine("Reader technology not selected!");

            // Trim drops the final newline left by AppendLine. For example, controller 0 with
            // technology 3 gives "Controller not selected!" and a false result.
            var msg = sb.ToString().Trim();
            if (!string.IsNullOrEmpty(msg))
            {

                this.ShowValidationMessage("Reader validation", msg);
                return false;
            }
            // Reached only when all three selections are made, so the result comes from the name
            // and address checks alone.
            return isValid;



        }
    }
}
