/*
 * Edits a Mercury output that is bound as the control's DataContext. The constructor fills a
 * context menu with the operator commands meant for Mercury outputs. Clicking the execute button
 * opens that menu, and picking an item sends a command for the bound output in the background.
 * Validate first requires a selected controller and then passes the check on to the address
 * control.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;
namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Логика взаимодействия для Outputs.xaml
    /// </summary>
    public partial class Outputs : UserControl, IValidateForm, IUIType
    {
        public CollectionViewSource TimePeriodsSource { get; private set; }
        public CollectionViewSource ControllersSource { get; private set; }
        public UIInterface UIType => UIInterface.MercuryOutputs;
        public Outputs(GlobalData globalData)
        {
            TimePeriodsSource = new CollectionViewSource();
            ControllersSource = new CollectionViewSource();
            InitializeComponent();
            // Only commands whose ObjectType is MercuryOutput are added; a null OperatorCommands
            // list leaves the menu empty.
            foreach (var com in globalData.OperatorCommands?.Where(x => x.ObjectType == ObjectType.MercuryOutput) ?? Enumerable.Empty<OperatorCommand>())
            {
                var item = new MenuItem();
                item.Header = com.Command.GetDescriptionAttribute();
                // Tag keeps the HardwareCommands value, which the menu click handler reads back.
                item.Tag = com.Command;
                ExecuteBtnContextMenu.Items.Add(item);
            }
        }
        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The menu is placed relative to this control before it opens.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }
        private void ExecuteBtnContextMenu_Click(object sender, RoutedEventArgs e)
        {
            // Clicks on menu items bubble up to the menu, so OriginalSource identifies the item
            // that was chosen.
            if (e.OriginalSource is MenuItem item)
            {
                if (item.Tag is HardwareCommands command)
                {
                    // Nothing is sent unless DataContext is a MercuryOutput; its ID becomes the
                    // message's ObjectID.
                    if (DataContext is MercuryOutput input)
                    {
                        var cm = new CommandMessage()
                        {
                            CommandID = command,
                            HardwareType = HardwareType.Mercury,
                            ObjectID = input.ID,
                            ObjectType = ObjectType.MercuryOutput,
                        };
                        // Task.Run moves the send off the UI thread, and the task is not awaited,
                        // so the handler returns at once.
                        Task.Run(() => this.SendCommandAsync(cm));
                    }
                }
            }
        }
        public bool Validate()
        {
            bool result = true;
            // DataContext must be a MercuryOutput here, or the cast throws.
            var mo = (MercuryOutput)DataContext;
            // A ControllerID below 1, such as 0, counts as no controller selected; the message is
            // shown and address validation is skipped.
            if (mo.ControllerID < 1)
            {
                this.ShowValidationMessage("Output validation", $"Controller not selected!");
                return false;
            }
            result &= MrAddress.Validate();
            return result;
        }
    }
}
