/*
 * A WPF user control that holds a list of image slots for one floor-map item and lets the user
 * replace each slot's picture with a file from disk or reset it to its default. One of the two
 * SetImagesList overloads fills CustomImages with FloorImageItemSource entries: the first builds
 * fresh slots from an object type and item type, and the second builds them from an existing
 * FloorMapItem and reuses any images it already carries. The two click handlers find their slot
 * through the clicked button's DataContext and then call SetImage or SetDefaultImage on that slot.
 * The collection instance is created once and is only cleared and refilled afterwards.
 */
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Ultra.ViewModels.Maps;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GalleLin.Ultra.UI.Maps;

/// <summary>
/// Interaction logic for FloorItemImagesSourceSelector.xaml
/// </summary>
public partial class FloorItemImagesSourceSelector : UserControl
{
    /// <summary>
    /// Holds the slots the control shows. The private setter is assigned only in the constructor,
    /// so the same instance lasts for the control's lifetime. ObservableCollection raises a change
    /// notification for every Clear and Add made by the SetImagesList overloads, so anything
    /// observing it sees each refill.
    /// </summary>
    public ObservableCollection<FloorImageItemSource> CustomImages { get; private set; }


    /// <summary>
    /// The collection is assigned before InitializeComponent, so it is already non-null while the
    /// control's markup is being set up and read.
    /// </summary>
    public FloorItemImagesSourceSelector() {
        CustomImages = new ObservableCollection<FloorImageItemSource>();

        InitializeComponent();
    }

    /// <summary>
    /// Finds the clicked slot through the button's DataContext, asks the user for a file, and hands
    /// the chosen path to that slot. The direct casts throw if the sender is not a Button or if its
    /// DataContext is some other type.
    /// </summary>
    private void CustomImageButton_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (FloorImageItemSource)((Button)sender).DataContext;


        // The dialog defaults to the .png extension. Image files are the first filter entry, but
        // "All files" is also offered, so a file with any extension can reach SetImage.
        var dlg = new Microsoft.Win32.OpenFileDialog {
            DefaultExt = ".png",
            Filter = "Images (*.jpg, *.png)|*.jpg;*.png|All files (*.*)|*.*"
        };


        // ShowDialog returns a nullable bool, and only true means a file was picked. Comparing
        // against true treats both false and null as a cancel, and the slot is left unchanged.
        if (dlg.ShowDialog() != true)
            return;

        // Only the full path of the chosen file is passed on. How the file is read and shown is
        // left to FloorImageItemSource.SetImage.
        viewModel.SetImage(dlg.FileName);
    }

    /// <summary>
    /// Uses the same DataContext lookup as the custom-image handler. It resets only the slot behind
    /// the clicked button, and the other slots in CustomImages are not touched.
    /// </summary>
    private void DefaultImageButton_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (FloorImageItemSource)((Button)sender).DataContext;
        viewModel.SetDefaultImage();
    }

    /// <summary>
    /// Builds slots without any existing images: each entry is created from its image type and size
    /// alone. Most entries come in pairs, a Small slot followed by a Large one, and the Large slot
    /// is the matching "Selected" image type. For example, Host yields two entries, OnlineHostImage
    /// as Small and then OnlineHostSelectedImage as Large. The type argument is read only in the
    /// AccessDoor branch. Any MapItemType without a case leaves the list empty.
    /// </summary>
    public void SetImagesList(ObjectType type, FloorMapItemType MapItemType) {
        // Clearing first makes each call replace the previous item's slots instead of adding to
        // them.
        CustomImages.Clear();
        switch (MapItemType) {
            case FloorMapItemType.AccessDoor:
                // An access door whose object type is IntercomDoorStation gets twelve slots, six
                // Small/Large pairs: intercom door station, online small door, offline small door,
                // offline door, online ACM door, and online door. Any other object type takes the
                // else branch, which gives six slots.
                if (type == ObjectType.IntercomDoorStation) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.IntercomDoorStationSmallImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.IntercomDoorStationBigImage, FloorImageItemSource.ImageSize.Large));

                    // Only the two online small door slots receive a display name as the third
                    // argument, here and in the else branch below. All other slots are created
                    // without one.
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorImage, FloorImageItemSource.ImageSize.Small, "Online Door"));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorSelectedImage, FloorImageItemSource.ImageSize.Large, "Online Door Selected"));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineSmallDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineSmallDoorSelectedImage, FloorImageItemSource.ImageSize.Large));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineDoorSelectedImage, FloorImageItemSource.ImageSize.Large));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorSelectedImage, FloorImageItemSource.ImageSize.Large));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorSelectedImage, FloorImageItemSource.ImageSize.Large));
                } else {
                    // Non-intercom access doors get six slots: the online small door, online ACM
                    // door and online door pairs, in the same order as the FloorMapItem overload
                    // builds them.
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorImage, FloorImageItemSource.ImageSize.Small, "Online Door"));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorSelectedImage, FloorImageItemSource.ImageSize.Large, "Online Door Selected"));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorSelectedImage, FloorImageItemSource.ImageSize.Large));

                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorImage, FloorImageItemSource.ImageSize.Small));
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorSelectedImage, FloorImageItemSource.ImageSize.Large));

                }
                break;
            // Four slots, the online Small/Large pair first and then the offline pair.
            case FloorMapItemType.ElevatorCallBox:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large));

                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large));
                break;
            // Six slots in three pairs: online small camera, offline small camera, and then online
            // camera.
            case FloorMapItemType.Camera:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large));

                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSelectedImage, FloorImageItemSource.ImageSize.Large));

                break;
            // Two slots, the online host image and its selected variant.
            case FloorMapItemType.Host:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostSelectedImage, FloorImageItemSource.ImageSize.Large));
                break;
            // Two slots, the inactive image and its selected variant.
            case FloorMapItemType.Inactive:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveSelectedImage, FloorImageItemSource.ImageSize.Large));
                break;
            // Four slots, the online intercom pair and then the offline intercom pair.
            case FloorMapItemType.Intercom:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large));
                break;
            // Two slots, one online intercom door station pair. This case follows the map item
            // type, unlike the AccessDoor branch above, which checks the object type.
            case FloorMapItemType.IntercomDoorStation:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationSelectedImage, FloorImageItemSource.ImageSize.Large));
                break;
            // Two slots, the generator image and its selected variant. This is the last case, so
            // any other item type leaves CustomImages empty.
            case FloorMapItemType.Generator:
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorImage, FloorImageItemSource.ImageSize.Small));
                CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorSelectedImage, FloorImageItemSource.ImageSize.Large));

                break;
        }
    }

    /// <summary>
    /// Builds the same slots from an existing map item, keeping any image the item already has. For
    /// each expected image type it takes the first entry in item.Images with that ImageType and
    /// passes its source to the constructor that accepts an image; if no entry matches, it uses the
    /// constructor without one. If an image type appears more than once, only the first match
    /// counts. Each case adds slots in the same order as the other overload, and AccessDoor follows
    /// that overload's non-intercom branch.
    /// </summary>
    internal void SetImagesList(FloorMapItem item) {
        // Clearing first means calling this after the other overload, or again for another item,
        // replaces the list instead of extending it.
        CustomImages.Clear();
        switch (item.ItemType) {
            case FloorMapItemType.AccessDoor:

                // The `is { }` pattern succeeds only when FirstOrDefault returns a non-null match,
                // and it binds that match to a local for the Add below.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineSmallDoorImage) is { } onlineSmallDoorImage) {
                    // `as BitmapImage` gives null when the stored source is some other ImageSource
                    // type, so the slot is created with a null image rather than throwing.
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorImage, FloorImageItemSource.ImageSize.Small, onlineSmallDoorImage.ImageSource as BitmapImage, "Online Door"));
                } else {
                    // No stored image of this type: the slot is created with only its type, size
                    // and name, like the slots from the other overload.
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorImage, FloorImageItemSource.ImageSize.Small, "Online Door"));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineSmallDoorSelectedImage) is { } onlineSmallDoorSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorSelectedImage, FloorImageItemSource.ImageSize.Large, onlineSmallDoorSelectedImage.ImageSource as BitmapImage, "Online Door Selected"));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineSmallDoorSelectedImage, FloorImageItemSource.ImageSize.Large, "Online Door Selected"));
                }

                // The ACM door pair uses the same find-or-fallback steps, but without display
                // names, which matches the other overload.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineAcmDoorImage) is { } onlineAcmDoorImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorImage, FloorImageItemSource.ImageSize.Small, onlineAcmDoorImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineAcmDoorSelectedImage) is { } onlineAcmDoorSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorSelectedImage, FloorImageItemSource.ImageSize.Large, onlineAcmDoorSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineAcmDoorSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                // The last access-door pair is the plain online door, which makes six slots in
                // total for this case.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineDoorImage) is { } onlineDoorImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorImage, FloorImageItemSource.ImageSize.Small, onlineDoorImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineDoorSelectedImage) is { } onlineDoorSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorSelectedImage, FloorImageItemSource.ImageSize.Large, onlineDoorSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineDoorSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // Four lookups, online pair then offline pair. Each image type is looked up on its
            // own, so an item that stores only the offline images still gets default slots for the
            // online ones.
            case FloorMapItemType.ElevatorCallBox:
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineElevatorCallBoxImage) is { } onlineElevatorCallBoxImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small, onlineElevatorCallBoxImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineElevatorCallBoxSelectedImage) is { } onlineElevatorCallBoxSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large, onlineElevatorCallBoxSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                // For an offline elevator call box image, a match found in item.Images is reused,
                // and a missing one gets a slot with no stored image.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineElevatorCallBoxImage) is { } offlineElevatorCallBoxImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small, offlineElevatorCallBoxImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineElevatorCallBoxSelectedImage) is { } offlineElevatorCallBoxSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large, offlineElevatorCallBoxSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineElevatorCallBoxSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // Six lookups in the same order as the Camera case of the other overload: online
            // small, offline small, then online camera, each as a Small/Large pair.
            case FloorMapItemType.Camera:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineCameraSmallImage) is { } onlineCameraSmallImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallImage, FloorImageItemSource.ImageSize.Small, onlineCameraSmallImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineCameraSmallSelectedImage) is { } onlineCameraSmallSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large, onlineCameraSmallSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                // The offline small camera pair. A missing entry falls back to a slot without a
                // stored image, just like the online pair above.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineCameraSmallImage) is { } offlineCameraSmallImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallImage, FloorImageItemSource.ImageSize.Small, offlineCameraSmallImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineCameraSmallSelectedImage) is { } offlineCameraSmallSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large, offlineCameraSmallSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineCameraSmallSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                // The final camera pair. The Large slot is the selected variant of
                // OnlineCameraImage.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineCameraImage) is { } onlineCameraImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraImage, FloorImageItemSource.ImageSize.Small, onlineCameraImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineCameraSelectedImage) is { } onlineCameraSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSelectedImage, FloorImageItemSource.ImageSize.Large, onlineCameraSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineCameraSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // A single pair. The host image and its selected variant are looked up independently,
            // so one can be reused while the other falls back.
            case FloorMapItemType.Host:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineHostImage) is { } onlineHostImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostImage, FloorImageItemSource.ImageSize.Small, onlineHostImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineHostSelectedImage) is { } onlineHostSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostSelectedImage, FloorImageItemSource.ImageSize.Large, onlineHostSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineHostSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // Inactive items get one pair, and a missing stored image gives a slot with no image.
            case FloorMapItemType.Inactive:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.InactiveImage) is { } inactiveImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveImage, FloorImageItemSource.ImageSize.Small, inactiveImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.InactiveSelectedImage) is { } inactiveSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveSelectedImage, FloorImageItemSource.ImageSize.Large, inactiveSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.InactiveSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // Four lookups, online intercom pair then offline intercom pair, in the same order as
            // the other overload.
            case FloorMapItemType.Intercom:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineIntercomImage) is { } onlineIntercomImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomImage, FloorImageItemSource.ImageSize.Small, onlineIntercomImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineIntercomSelectedImage) is { } onlineIntercomSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large, onlineIntercomSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                // The offline intercom pair works like the online pair: it reuses the first
                // matching stored image, or else creates a slot without one.
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineIntercomImage) is { } offlineIntercomImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomImage, FloorImageItemSource.ImageSize.Small, offlineIntercomImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OfflineIntercomSelectedImage) is { } offlineIntercomSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large, offlineIntercomSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OfflineIntercomSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // Keyed on the item's own type. There is no object-type check here, so the twelve-slot
            // access door list from the other overload is never built by this overload.
            case FloorMapItemType.IntercomDoorStation:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineIntercomDoorStationImage) is { } onlineIntercomDoorStationImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationImage, FloorImageItemSource.ImageSize.Small, onlineIntercomDoorStationImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.OnlineIntercomDoorStationSelectedImage) is { } onlineIntercomDoorStationSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationSelectedImage, FloorImageItemSource.ImageSize.Large, onlineIntercomDoorStationSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.OnlineIntercomDoorStationSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
            // The generator pair is the last case. Item types not listed in this switch leave
            // CustomImages empty after the Clear above.
            case FloorMapItemType.Generator:

                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.GeneratorImage) is { } generatorImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorImage, FloorImageItemSource.ImageSize.Small, generatorImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorImage, FloorImageItemSource.ImageSize.Small));
                }
                if (item.Images.FirstOrDefault(x => x.ImageType == FloorMapImageType.GeneratorSelectedImage) is { } generatorSelectedImage) {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorSelectedImage, FloorImageItemSource.ImageSize.Large, generatorSelectedImage.ImageSource as BitmapImage));
                } else {
                    CustomImages.Add(new FloorImageItemSource(FloorMapImageType.GeneratorSelectedImage, FloorImageItemSource.ImageSize.Large));
                }

                break;
        }
    }
}
