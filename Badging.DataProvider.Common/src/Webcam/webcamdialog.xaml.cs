/*
 * Dialog that shows a live webcam preview, takes a snapshot and lets the user crop it. The
 * constructor lists DirectShow JPEG capture modes close to 4:3. Once the window has a handle, the
 * last used mode (stored in settings by display name) is selected, or else the first one, and
 * every selection change reopens the camera. Frames arrive on a capture thread and are decoded on
 * the UI thread into both the live and the original image. Capture stops the camera so the last
 * frame stays in the original image, then a cropping adorner fills the result image, which Photo
 * converts for the caller.
 */
namespace Badging.DataProvider.Common.Webcam
{
	using System;
	using System.Windows.Media.Imaging;
	using System.Linq;
	using System.Threading.Tasks;
	using System.IO;
	using System.Windows.Media;


	using DevExpress.Xpf.Core;
	using FlashCap;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Interop;

  public partial class WebCamDialog : ThemedWindow, IDisposable
	{
	  /// <summary>
	  /// Target width/height ratio; modes within 0.1 of it, from about 1.233 to 1.433, are offered.
	  /// </summary>
	  public const double AcpectRation4to3 = 4.0/3.0;

	  /// <summary>
	  /// One selectable capture mode: a device paired with one of its characteristics.
	  /// </summary>
	  private class VideoItem
	  {
	    public VideoItem(CaptureDeviceDescriptor device, VideoCharacteristics characteristic)
	    {
	      Device = device;	      Characteristic = characteristic;
	    }

	    public CaptureDeviceDescriptor Device { get; private set; }
	    public VideoCharacteristics Characteristic { get; private set; }
		
	    /// <summary>
	    /// Serves as the display text, the selected value and the key saved as the last device.
	    /// </summary>
	    public string Name => $"{Device.Name} - {Characteristic.Width}x{Characteristic.Height}";
		
	    public override string ToString()
	    {
	      return Name;
	    }
	  }

	  CaptureDevice _CaptureDevice;
	  CroppingAdorner _CroppingAdorner;
	  /// <summary>
	  /// Incremented on every preview request, so a slower, older open can tell it has been
	  /// superseded.
	  /// </summary>
	  int _ViewVersion;

	  public WebCamDialog()
	  {
	    InitializeComponent();

	    try
	    {
	      var devices =
	        new CaptureDevices()
	        .EnumerateDescriptors();

	      var list = new List<VideoItem>();
	      foreach (var x in devices)
	      {
	        if (x.DeviceType == DeviceTypes.DirectShow)
	        {
	          foreach (var characteristic in x.Characteristics)
	          {
	            // Example: 640x480 gives 1.333 and is kept, while 1280x720 gives 1.778 and is
	            // dropped.
	            var ratio = (float) characteristic.Width/(float) characteristic.Height;
	            if (characteristic.PixelFormat == FlashCap.PixelFormats.JPEG &&
	                ratio >= (AcpectRation4to3 - 0.1) && ratio <= AcpectRation4to3 + 0.1)
	            {
	              list.Add(new VideoItem(x, characteristic));
	            }
	          }
	        }
	      }

	      // With no usable mode, the list and the capture button are disabled; the empty list is
	      // still bound below.
	      if (list == null
	          || !list.Any())
	      {
	        _Message.Foreground = SystemColors.GrayTextBrush;
	        _Message.Text = "No Camera was found";
	        _DevicesList.IsEnabled = false;
	        _CaptureButton.IsEnabled = false;
	      }

	      _DevicesList.SelectedValuePath = "Name";
	      _DevicesList.DisplayMemberPath = "Name";
	      _DevicesList.ItemsSource = list;
	    }
	    catch (Exception ee)
	    {
	      MessageBox.Show(ee.Message, "Unable to get camera list", MessageBoxButton.OK, MessageBoxImage.Error);
	    }
	  }

	  protected override void OnSourceInitialized(EventArgs e)
	  {
	    base.OnSourceInitialized(e);

	    // The window must have a Win32 handle at this point, otherwise an exception is thrown.
	    var source = PresentationSource.FromVisual(this) as HwndSource;
	    if (source == null)
	    {
	      throw new Exception("Unable to handle current window");
	    }

	    if (_DevicesList.Items.Count > 0)
	    {
	      // A saved name that is no longer in the list leaves nothing selected, so the next check
	      // falls back to the first mode. Either assignment raises SelectionChanged and starts the
	      // preview.
	      if (!string.IsNullOrEmpty(Settings.Default.LastDevice))
	      {
	        _DevicesList.SelectedValue = Settings.Default.LastDevice;
	      }

	      if (_DevicesList.SelectedItem == null)
	      {
	        _DevicesList.SelectedIndex = 0;
	      }
	    }
	  }


	  public void Dispose()
	  {
	    _CaptureDevice?.Dispose();
	    _CaptureDevice = null;
	  }

	  private async void _DevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
	  {
	    await _ViewWebcamCapture();
	  }

	  private async Task _ViewWebcamCapture()
	  {
	    // The version is taken before any await, and later checks compare against it.
	    var version = ++_ViewVersion;
	    await _DisposeWebcamCapture();

	    if (_DevicesList.SelectedItem == null)
	    {
	      return;
	    }

	    var selected = _DevicesList.SelectedItem as VideoItem;
	    if (selected == null)
	    {
	      return;
	    }

	    _Message.Foreground = SystemColors.ControlTextBrush;
	    _Message.Text = "Initializing " + selected.Name + "...";

	    try
	    {
	      var device =
	        await selected.Device
	          .OpenAsync(
	            selected.Characteristic,
	            OnPixelBufferArrived);

	      // Another selection started while this one was opening, so this device is closed instead
	      // of replacing the newer one.
	      if (version != _ViewVersion)
	      {
	        device.Dispose();
	        return;
	      }

	      _CaptureDevice = device;
	      await _CaptureDevice.StartAsync();

	      // The choice is saved only after the stream has started.
	      Settings.Default.LastDevice = selected.Name;
	      Settings.Default.Save();
	    }
	    catch
	    {
	      // A failure of an earlier selection leaves the newer selection's camera alone.
	      if (version != _ViewVersion)
	        return;

	      await _DisposeWebcamCapture();
	      _Message.Foreground = new SolidColorBrush(Colors.Red);
	      _Message.Text = "Can't start video." + Environment.NewLine + "Try closing other programs that mightbe using your webcam.";
	    }
	  }

	  //This delegate is called by another thread. 
	  void OnPixelBufferArrived(PixelBufferScope bufferScope)
	  {
	    // Copy the frame out before the buffer is released back to the capture library.
	    var image = bufferScope.Buffer.CopyImage();

	    //Release the instance to be able to reuse the buffer quickly.
	    //If not using this statement, PixelBufferScope will be collected by 
	    //the GC safely, but the buffer is not reused and increase load on GC, 
	    //leading to frame drop.
	    bufferScope.ReleaseNow();

	    // Invoke is synchronous, so the capture thread waits until the UI thread has shown the
	    // frame.
	    base.Dispatcher.Invoke(
	     new Action(() =>
	     {
	       var img = _DecodeImage(image);

	       //Update UI with captured image (image/JPEG)
	       _LiveImage.Source = img;

	       // The original image keeps the latest frame, which becomes the snapshot once capture
	       // stops.
	       _OriginalImage.Source = img;

	     }));
	  }

	  /// <summary>
	  /// Decodes JPEG bytes into a frozen bitmap. Empty input or a decode error yields null, which
	  /// clears the images.
	  /// </summary>
	  private BitmapImage _DecodeImage(byte[] image)
	  {
	    if (image == null
	        || image.Length == 0)
	    {
	      return null;
	    }

	    try
	    {
	      var photo = new BitmapImage();
	      using (var mem = new MemoryStream(image))
	      {
	        mem.Position = 0;
	        photo.BeginInit();
	        photo.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
	        // OnLoad reads all pixels during EndInit, so the stream can be disposed right after.
	        photo.CacheOption = BitmapCacheOption.OnLoad;
	        photo.UriSource = null;
	        photo.StreamSource = mem;
	        photo.EndInit();
	      }

	      // Freezing lets the bitmap be used from threads other than the one that created it.
	      photo.Freeze();
	      return photo;
	    }
	    catch
	    {
	      return null;
	    }
	  }

	  private async Task _DisposeWebcamCapture()
	  {
	    if (_CaptureDevice != null)
	    {
	      await _CaptureDevice.StopAsync();

	      _CaptureDevice.Dispose();
	      _CaptureDevice = null;
	    }
	  }

	  private async void _CancelButton_Click(object sender, RoutedEventArgs e)
	  {
	    // Remove the adorner and stop the camera before the dialog closes with a false result.
	    _RemoveCropFrom();
	    await _DisposeWebcamCapture();

	    DialogResult = false;
	    Close();
	  }

	  private async void _CaptureButton_Click(object sender, RoutedEventArgs e)
	  {
	    if (_CaptureDevice == null)
	    {
	      return;
	    }

	    try
	    {
	      // Stopping the camera freezes the last frame in the original image, and that frame is
	      // the snapshot.
	      await _DisposeWebcamCapture();
	      _DevicesLabel.IsEnabled = _DevicesList.IsEnabled = false;

	      _PreProcessing.Visibility = Visibility.Hidden;
	      _PostProcessing.Visibility = Visibility.Visible;
	      _OkButton.Visibility = _BackButton.Visibility = Visibility.Visible;
	      _CaptureButton.Visibility = Visibility.Collapsed;

	      // Layout must run here so the image's ActualWidth and ActualHeight are current for the
	      // crop rectangle.
	      UpdateLayout();

	      _AddCropTo();
	      _RefreshCropImage();
	    }
	    catch (Exception ee)
	    {
	      MessageBox.Show(ee.Message, "Unable to get a snapshot", MessageBoxButton.OK, MessageBoxImage.Error);
	    }
	  }

	  private async void _BackButton_Click(object sender, RoutedEventArgs e)
	  {
	    _RemoveCropFrom();
	    _OriginalImage.Source = null;
	    _ResultImage.Source = null;

	    _DevicesLabel.IsEnabled = _DevicesList.IsEnabled = true;
	    _PreProcessing.Visibility = Visibility.Visible;
	    _PostProcessing.Visibility = Visibility.Hidden;
	    _OkButton.Visibility = _BackButton.Visibility = Visibility.Collapsed;
	    _CaptureButton.Visibility = Visibility.Visible;

	    UpdateLayout();
	    await _ViewWebcamCapture();
	  }

	  private void _OkButton_Click(object sender, RoutedEventArgs e)
	  {
	    DialogResult = true;
	    Close();
	  }

	  /// <summary>
	  /// Crop result as a GDI+ image, or null when nothing has been cropped; the WPF bitmap goes
	  /// through PNG in memory.
	  /// </summary>
	  public System.Drawing.Image Photo
	  {
	    get
	    {
	      var source = _ResultImage.Source as BitmapSource;
	      if (source == null)
	      {
	        return null;
	      }

	      using (var memory = new MemoryStream())
	      {
	        var encoder = new PngBitmapEncoder();
	        encoder.Frames.Add(BitmapFrame.Create(source));
	        encoder.Save(memory);
	        memory.Position = 0;

	        using (var bitmap = new System.Drawing.Bitmap(memory))
	        {
	          // Copy into a new Bitmap, because a GDI+ Bitmap made from a stream needs that stream
	          // kept open, and both are disposed here.
	          return new System.Drawing.Bitmap(bitmap);
	        }
	      }
	    }
	  }

	  private void _AddCropTo()
	  {
	    // Centers a rectangle the size of the result image on the displayed original: a 640x480
	    // original with a 300x400 result gives x 170 and y 40.
	    var rect = new Rect(_OriginalImage.ActualWidth/2 - _ResultImage.Width/2,
	      _OriginalImage.ActualHeight/2 - _ResultImage.Height/2,
	      _ResultImage.Width, _ResultImage.Height);

	    var aLayer = AdornerLayer.GetAdornerLayer(_OriginalImage);

	    _CroppingAdorner = new CroppingAdorner(_OriginalImage, rect);
	    _CroppingAdorner.SubscribeOnElement();
	    aLayer.Add(_CroppingAdorner);

	    // Show the initial crop at once; later moves arrive through CropChanged.
	    _ResultImage.Source = _CroppingAdorner.BpsCrop();

	    _CroppingAdorner.CropChanged += _CropChanged;
	  }

	  private void _RemoveCropFrom()
	  {
	    // Does nothing when no crop is shown, as on Cancel during live preview.
	    if (_CroppingAdorner == null)
	    {
	      return;
	    }

	    var aLayer = AdornerLayer.GetAdornerLayer(_OriginalImage);

	    _CroppingAdorner.UnsubscribeFromElement();
	    aLayer.Remove(_CroppingAdorner);

	    _CroppingAdorner = null;
	  }

	  private void _RefreshCropImage()
	  {
	    if (_CroppingAdorner != null)
	    {
	      var source = _CroppingAdorner.BpsCrop();
	      _ResultImage.Source = source;
	    }
	  }

	  private void _CropChanged(object sender, RoutedEventArgs rea)
	  {
	    _RefreshCropImage();
	  }
	}
}
