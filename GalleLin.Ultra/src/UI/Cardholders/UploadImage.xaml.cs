/*
 * A dialog lets the user choose, replace or clear a photo and a signature image, copying each
 * chosen file into the temp folder under a fixed name. ImageSource and SignSource are dependency
 * properties that hold those fixed names. ImageAction and SignAction record whether each image was
 * added or updated, or deleted. The OK button alone sets DialogResult to true, so the caller can
 * tell confirmation from cancel before it reads the actions.
 */
using System;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using GalleLin.ClientCommon;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.UI.Cardholders;

/// <summary>
///     Interaction logic for UploadImage.xaml
/// </summary>
public partial class UploadImage
{
    #region Fields

    /// <summary>
    /// Fixed name of the staged photo, which is combined with the temp path for both copying and
    /// deleting.
    /// </summary>
    public const string ImageFile = "UploadImage.png";

    public const string SignFile = "UploadSign.png";

    #endregion

    #region Properties

    public ImageAction ImageAction;

    public ImageAction SignAction;

    #endregion

    #region Dependency Properties

    public static readonly DependencyProperty ImageSourceProperty
        = DependencyProperty.Register("ImageSource", typeof(string), typeof(UploadImage));

    public string ImageSource
    {
        get => (string)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public static readonly DependencyProperty SignSourceProperty
        = DependencyProperty.Register("SignSource", typeof(string), typeof(UploadImage));

    public string SignSource
    {
        get => (string)GetValue(SignSourceProperty);
        set => SetValue(SignSourceProperty, value);
    }

    #endregion
    private readonly IFilesHelper filesHelper;

    #region Methods

    public UploadImage(IFilesHelper filesHelper)
    {
        this.filesHelper = filesHelper;
        ImageAction = new ImageAction();
        SignAction = new ImageAction();

        // Both sources start as the bare file names and are set before InitializeComponent builds
        // the control tree.
        SignSource = SignFile;
        ImageSource = ImageFile;
        InitializeComponent();
    }

    private void ChangeImageButton_Click(object sender, RoutedEventArgs e)
    {
        var dlg = new OpenFileDialog
        {
            DefaultExt = ".jpg",
            Filter = "Images (*.jpg, *.png)|*.jpg;*.png|All files (*.*)|*.*"
        };

        // Display OpenFileDialog by calling ShowDialog method
        if (dlg.ShowDialog() == true)
        {
            try
            {
                // One handler serves both change buttons, and any sender other than ChangeImage is
                // treated as the signature button.
                if (sender == ChangeImage)
                {
                    // Overwrite is true, so choosing again replaces the staged copy instead of
                    // throwing because the file already exists.
                    File.Copy(dlg.FileName, Path.Combine(Path.GetTempPath(), ImageFile), true);

                    ImageAction = ImageAction.AddUpdate;
                    // The name never changes after a copy, and setting the same value again raises
                    // no property change, so clearing it first forces dependents to reload the new
                    // file.
                    ImageSource = "";
                    ImageSource = ImageFile;
                }
                else
                {
                    File.Copy(dlg.FileName, Path.Combine(Path.GetTempPath(), SignFile), true);
                    SignAction = ImageAction.AddUpdate;
                    SignSource = "";
                    SignSource = SignFile;
                }
            }
            catch (Exception ex)
            {
                // File.Copy runs before the action and source are assigned, so a failed copy
                // leaves both unchanged and only shows the error.
                ThemedMessageBox.Show("load Image", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                                      {
                                          Owner = GetWindow(this),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      });
            }
        }
    }

    private void DeleteImageButton_Click(object sender, RoutedEventArgs e)
    {
        // Same sender test as the change handler, and any other sender is treated as the signature
        // delete button.
        if (sender == DeleteImage)
        {
            ImageAction = ImageAction.Delete;
            var fileName = Path.Combine(Path.GetTempPath(), ImageFile);
            // The action becomes Delete even when no staged copy exists, and the file is removed
            // only if it is present.
            if (File.Exists(fileName))
                filesHelper.DeleteFile(fileName, false);


            ImageSource = "";
        }
        else
        {
            SignAction = ImageAction.Delete;
            var fileName = Path.Combine(Path.GetTempPath(), SignFile);
            if (File.Exists(fileName))
                filesHelper.DeleteFile(fileName, false);

            SignSource = "";
        }
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        // Only this path marks the dialog as confirmed.
        DialogResult = true;
        Close();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        // DialogResult stays unset here, but any action or temp-file change made earlier is not
        // undone.
        Close();
    }

    #endregion
}
