/*
 * Edits the door bound as DataContext and saves it to the server through the injected door client.
 * The constructor pairs each OpenDoorOption value with its description for binding. Save sends the
 * model as it is. Unassign first asks for confirmation, then clears the tag fields and sends it.
 * Both report through the shared lastSaveSucceeded flag and close with DialogResult true only on
 * success; a failed save shows its error and leaves the window open.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using FENRIVEX.APIMobile;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Interaction logic for FENRIVEXTag.xaml
    /// </summary>
    public partial class FENRIVEXTag : ThemedWindow
    {
        /// <summary>
        /// Used only by SaveFENRIVEXDoor, which sends the whole model through UpdateDoor.
        /// </summary>
        private readonly IUMCDoors fenrivexDoors;
        /// <summary>
        /// SaveFENRIVEXDoor catches every exception and returns no result, so this flag is the only
        /// way the click handlers learn whether the update worked.
        /// </summary>
        private bool lastSaveSucceeded;

        public System.Windows.Data.CollectionViewSource OpenOptionSource { get; set; }
        /// <summary>
        /// This is null when DataContext is not a FENRIVEXDoor. The buttons then do nothing.
        /// </summary>
        public FENRIVEXDoor? Model => DataContext as FENRIVEXDoor;

        public FENRIVEXTag(IUMCDoors fenrivexDoors)
        {
            // Builds one item per enum value, in the order Enum.GetValues returns them, with its
            // description as the display text.
            List<UniversalItem<OpenDoorOption>> items = [];
            foreach (OpenDoorOption item in Enum.GetValues<OpenDoorOption>())
            {
                items.Add(new UniversalItem<OpenDoorOption>(item, item.GetDescriptionAttribute()));
            }
            // Set before InitializeComponent, so the source already exists while the XAML is
            // loaded.
            OpenOptionSource = new System.Windows.Data.CollectionViewSource { Source = items };
            InitializeComponent();
            this.fenrivexDoors = fenrivexDoors;
        }

        private async void AnassignButton_Click(object sender, RoutedEventArgs e)
        {
            if (Model is not FENRIVEXDoor model)
            {
                return;
            }
            // Any answer other than Yes stops here, with the model unchanged.
            if (ThemedMessageBox.Show(
                caption: "Unassign Tag",
                messageBoxText: $"Do you really want to unassign current tag?\nTag {model.TagLabel} cannot be reassigned.",
                button: MessageBoxButton.YesNo,
                defaultResult: MessageBoxResult.Yes,
                parameters: new ThemedMessageBoxParameters(
                    icon: MessageBoxImage.Question,
                    initializeWithDefaultOwner: false)
                {
                    ShowActivated = true,
                    AllowTextSelection = true,
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
            {
                return;
            }

            // The cleared hash and zero label are written to the bound model before the update
            // sends it.
            model.TagHash = string.Empty;
            model.TagLabel = 0;
            await SaveFENRIVEXDoor(model, "Unassigning tag");
            if (!lastSaveSucceeded)
            {
                return;
            }
            DialogResult = true;
            Close();
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (Model is not FENRIVEXDoor model)
            {
                return;
            }
            await SaveFENRIVEXDoor(model, "Saving tag");
            if (!lastSaveSucceeded)
            {
                return;
            }

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Closes with DialogResult false and makes no server call.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The caption only titles the error box.
        /// </summary>
        private async Task SaveFENRIVEXDoor(FENRIVEXDoor model, string caption)
        {
            try
            {
                // Exceptions are shown here, not rethrown; both click handlers close the window
                // only when the update succeeded.
                lastSaveSucceeded = false;
                await fenrivexDoors.UpdateDoor(model);
                lastSaveSucceeded = true;
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show(
                    caption: caption,
                    messageBoxText: ex.Message,
                    button: MessageBoxButton.OK,
                    defaultResult: MessageBoxResult.OK,
                    parameters: new ThemedMessageBoxParameters(
                        icon: MessageBoxImage.Error,
                        initializeWithDefaultOwner: false)
                    {
                        ShowActivated = true,
                        AllowTextSelection = true,
                        Owner = this,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }
                );
            }
        }
    }
}
