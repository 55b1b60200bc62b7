/*
 * An editor panel for one CCTV camera record, hosted inside a tree form. On load it finds the
 * parent ITreeForm, adjusts that form once per load cycle and adds a "Re-read camera list" button
 * to its bottom bar; on unload it restores scrolling and removes the button. When the DataContext
 * becomes a CctvCamera, it shows a vendor-specific sub-control from the service provider and
 * rebinds the doors list. Validation pushes the name binding and, for Dahua cameras, serializes
 * the sub-control's Camera model into the record's Extra field.
 */
using DevExpress.Xpf.Core.Native;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
	/// <summary>
	/// Interaction logic for CctvCameras.xaml
	/// </summary>
	public partial class CctvCameras : UserControl, IValidateForm, IUIType, IFullScreen
	{
        readonly GlobalData globalData;

        /// <summary>
        /// Found on each load; while it is null, every form-dependent handler returns without doing
        /// anything.
        /// </summary>
        ITreeForm? form;
        TreeFormState state;
        /// <summary>
        /// Null means the form has not been set up for the current load cycle; unloading sets it
        /// back to null.
        /// </summary>
        Button? CameraReRead;

        public System.Windows.Data.CollectionViewSource TenantListSource { get; private set; }
        public System.Windows.Data.CollectionViewSource DoorsListSource { get; private set; }
        public ObservableCollection<UniversalItem<CCTVType>> CameraTypeSource { get; private set; }
        /// <summary>
        /// Holds one placeholder entry with ID -1 and an empty name, an ID that DoorsFilter accepts
        /// whatever the tenant.
        /// </summary>
        public ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass> EmptyDoorSrc { get; private set; }

        /// <summary>
        /// Collapsed unless the license enables multi-site tenancy.
        /// </summary>
        public Visibility TenantVisibility => globalData.License.IsFeatureEnabled(OptionalFeatures.MultiSiteTenancy) ? Visibility.Visible : Visibility.Collapsed;

		public UIInterface UIType => UIInterface.CctvCameras;

		public CctvCameras(GlobalData globalData)
		{
			this.globalData = globalData;
            TenantListSource = new System.Windows.Data.CollectionViewSource();
			DoorsListSource = new System.Windows.Data.CollectionViewSource();
            CameraTypeSource = new ObservableCollection<UniversalItem<CCTVType>>();
			EmptyDoorSrc = new ObservableCollection<ClientCommon.WebServiceModels.BaseHardwareClass>();
            // Unknown is skipped so it cannot be picked; every other type is shown with its
            // description text.
            foreach (var item in Enum.GetValues<CCTVType>())
            {
                if (item != CCTVType.Unknown)
                    CameraTypeSource.Add(new UniversalItem<CCTVType>(item, item.GetDescriptionAttribute()));
            }
			EmptyDoorSrc.Add(new ClientCommon.WebServiceModels.BaseHardwareClass() { ID = -1, Name = "", ObjectType = ObjectType.Unknown });
            InitializeComponent();
		}

        #region Control Events

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Walks up the element tree; when no ITreeForm ancestor exists the panel runs without
            // form integration.
            form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            // Form setup runs only when no button exists, that is, on the first load or after an
            // unload has cleared it.
            if (CameraReRead == null)
            {
                state = form.SaveAndSetFormState(Visibility.Visible);

                form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

                form.ShowHideButtons(this);
                // Without the CCTV license feature, the form's New button is hidden.
                if (!globalData.License.IsFeatureEnabled(OptionalFeatures.CCTV))
                {
                    form.NewButtonControl.Visibility = Visibility.Collapsed;
                }

                CameraReRead = new Button
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    MinWidth = 80,
                    Margin = new Thickness(0, 0, 5, 0),
                    Content = "Re-read camera list"
                };
            }
            CameraReRead.Click += CameraReRead_Click;
            // The Contains check keeps the same button from being inserted twice; index 0 puts it
            // first in the panel.
            if (!form.BottomButtonsStackPanel.Children.Contains(CameraReRead))
            {
                form.BottomButtonsStackPanel.Children.Insert(0, CameraReRead);
            }

            // The camera view is shown only while a record is bound.
            if (DataContext != null)
            {
                CamerasView.Visibility = Visibility.Visible;
            }
            else
            {
                CamerasView.Visibility = Visibility.Hidden;
            }
        }

        private async void CameraReRead_Click(object sender, RoutedEventArgs e)
        {
            if (form == null)
            {
                return;
            }
            // Only a CctvCamerasCache on the root tree item can re-read; for any other cache, or
            // none, a completed task is awaited and nothing happens.
            await ((form.RootTreeSelectedItem.Cache as CctvCamerasCache)?.Cameras_ReRead(form, form) ?? Task.CompletedTask);
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form == null)
            {
                return;
            }
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            if (CameraReRead != null)
            {
                CameraReRead.Click -= CameraReRead_Click;
            }
            form.BottomButtonsStackPanel.Children.Remove(CameraReRead);
            // Clearing the field makes the next Loaded create the button again and repeat the form
            // setup.
            CameraReRead = null;
        }

        /// <summary>
        /// Setup/cleanup camera display
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is CctvCamera camera)
            {
                // The previous vendor control is dropped whenever a new camera is bound.
                CamerasView.Children.Clear();
                switch (camera.CCTVType)
                {
                    case CCTVType.DigitalWatchDog:
                        DigitalWatchdogCamera cam = App.Current.serviceProvider.GetService<DigitalWatchdogCamera>()!;
                        // A binding on DataContext resolves against the inherited camera, so the
                        // sub-control receives that camera's vendor-specific object.
                        cam.SetBinding(DataContextProperty, new Binding("DigitalWatchdogCamera"));
                        CamerasView.Children.Add(cam);
                        break;
                    case CCTVType.MGI:
                        MgiCamera mgi = App.Current.serviceProvider.GetService<MgiCamera>()!;
                        mgi.SetBinding(DataContextProperty, new Binding("MGICamera"));
                        CamerasView.Children.Add(mgi);
                        break;
                    case CCTVType.Dahua:
                        DahuaCamera dah = App.Current.serviceProvider.GetRequiredService<DahuaCamera>();
                        dah.SetBinding(DataContextProperty, new Binding("DahuaCamera"));
                        CamerasView.Children.Add(dah);
                        // The Dahua control calls back through this hook, and DahuaCamera_Changed
                        // then marks the camera as changed.
                        dah.DataContextChangedNotify = DahuaCamera_Changed;
                        break;
                    // These types get no sub-control, which leaves CamerasView empty.
                    case CCTVType.Unknown:
                    case CCTVType.miDMS:
                    case CCTVType.IPSM:
                    default:
                        break;
                }
                // The selection binding is detached while the filter is re-run for the new camera,
                // so the refresh cannot write a changed selection into DoorIDObjectType; it is
                // then re-attached.
                BindingOperations.ClearBinding(DoorsList, Selector.SelectedValueProperty);
                DoorsListSource.View?.Refresh();
                DoorsList.SetBinding(Selector.SelectedValueProperty, "DoorIDObjectType");
                CamerasView.Visibility = Visibility.Visible;
            }
            else
            {
                // Children are kept, but a Dahua control loses its callback so it stops flagging
                // changes on a camera that is no longer shown.
                CamerasView.Visibility = Visibility.Hidden;
                if (CamerasView.Children.Count > 0)
                {
                    if (CamerasView.Children[0] is DahuaCamera cam)
                    {
                        cam.DataContextChangedNotify = null;
                    }
                }
            }
        }

        void DahuaCamera_Changed()
        {
            // Flags the currently bound camera so the form knows it has unsaved edits.
            CctvCamera? cam = DataContext as CctvCamera;
            if (cam != null)
            {
                cam.HasChanges = true;
            }
        }

        #endregion   

        #region IValidateForm

        public bool Validate()
        {
            var allisWell = true;
            BindingExpression descExpression = CameraNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Pushing the pending text into the model makes its validation rules run, so HasError
            // reflects the current input.
            descExpression.UpdateSource();
            if (descExpression.HasError)
                allisWell = false;

            CctvCamera? cam = DataContext as CctvCamera;
            if (cam != null && cam.CCTVType == CCTVType.Dahua)
            {
                //This is where we grab the data out of dahua cam
                DahuaCamera? dcam = CamerasView.Children[0] as DahuaCamera;
                // The Dahua branch of DataContextChanged adds exactly one child, so the Dahua
                // control is expected at index 0.
                if (dcam != null)
                {
                    Camera? dcamcam = dcam.DataContext as Camera;
                    if (dcamcam != null)
                    {
                        // The vendor model is stored as JSON in Extra, and Extra is assigned only
                        // when the text differs.
                        string json = JsonConvert.SerializeObject(dcamcam);
                        if (json != cam.Extra)
                        {
                            cam.Extra = json;
                        }
                        // The Dahua control's own result is combined with the name check, so
                        // either one can fail validation.
                        allisWell &= dcam.Validate();
                    }
                }
            }
            return allisWell;
        }

        #endregion

        public void SwitchToFullScreen()
        {
            // Full screen hides the camera info row, leaving more room for the camera view.
            CameraInfoRow.Visibility = Visibility.Collapsed;
        }

        public void SwitchFromFullScreen()
        {
            CameraInfoRow.Visibility = Visibility.Visible;
        }

        void Tenant_Changed(object sender, SelectionChangedEventArgs e) 
		{
			// A new tenant changes which doors DoorsFilter accepts, so the view is filtered again.
			DoorsListSource.View?.Refresh();
		}

		internal bool DoorsFilter(object obj)
		{
			GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera? cam = this.DataContext as GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera;
			ClientCommon.WebServiceModels.BaseHardwareClass? br = obj as ClientCommon.WebServiceModels.BaseHardwareClass;
			
			if (cam == null || br == null)
			{
				return false;
			}

			// Entries with an ID below 1 always pass; for camera TenantID 3, a door with ID 7 and
			// TenantID 5 is hidden, while a door with ID -1 is shown.
			return (br.ID < 1)
				||(cam.TenantID == br.TenantID);
		}
	}
}
