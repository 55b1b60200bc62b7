using System;
using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon;
using System.ComponentModel;

namespace GalleLin.Ultra.ViewModels.Settings
{
    /// <summary>
    /// License view model holding the installed and the available license.
    /// </summary>
    public class LicenseModel : BaseHardwareClass, IDisposable
    {
        private bool isDisposed = false; // To detect redundant calls

        /// <summary>
        /// Gets the installed license.
        /// </summary>
        public LicenseInfo InstalledLicense { get; }
        /// <summary>
        /// Gets the available license.
        /// </summary>
        public LicenseInfo AvailableLicense { get; }

        public LicenseModel()
        {
            InstalledLicense = new LicenseInfo();
            AvailableLicense = new LicenseInfo();
            // Both licenses start with empty lists rather than null.
            InstalledLicense.Hardware = new ObservableCollection<HardwareLicense>();
            InstalledLicense.OptionalFeatures = new ObservableCollection<OptionalFeatureLicense>();

            AvailableLicense.Hardware = new ObservableCollection<HardwareLicense>();
            AvailableLicense.OptionalFeatures = new ObservableCollection<OptionalFeatureLicense>();

            // Only the installed license is watched. Edits to the available license, or inside the
            // lists, do not set HasChanges.
            InstalledLicense.PropertyChanged += InstalledLicense_PropertyChanged;
        }

        #region IDisposable Support

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the managed resources that have been used in this Model.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // Unsubscribes on both the explicit and the finalizer path. Later calls do
                // nothing.
                InstalledLicense.PropertyChanged -= InstalledLicense_PropertyChanged;
            }

            isDisposed = true;
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~LicenseModel()
        {
            // Do not change this code. Put cleanup code in Dispose(disposing) above.
            Dispose(false);
        }

        #endregion IDisposable Support

        private void InstalledLicense_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A HasChanges notification from the installed license is ignored. Any other property
            // name marks this model changed.
            if (e.PropertyName != nameof(HasChanges))
                HasChanges = true;
        }

        public override bool AskForSaving()
        {
            return false;//There is not point in wasting time here.
        }
    }
}
