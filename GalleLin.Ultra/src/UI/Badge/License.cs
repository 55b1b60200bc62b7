/*
 * Reads a license through a FossKey handle and exposes it as a demo flag, per-feature levels,
 * optional feature switches and a support date. The constructor picks the master and user key pair
 * for the license type, fills every feature with defaults (level 0, disabled) and marks the
 * license as demo. Init creates the FossKey lazily and, on failure, logs the error and drops the
 * handle so that a later call tries again. Read, GetOption and GetLevel query the key only after
 * GetAuthorization2(0) returns 0, while GetSiteCode, SaveSiteKey and KillLicense need only a
 * successful Init.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Badging.Common.Helpers;
using GalleLin.ServerCommon.LicenseSDK;

namespace GalleLin.Ultra.UI.Badge
{
    internal class License
    {
        #region Properties
        public bool IsDemoVersion { get; set; }
        /// <summary>
        /// Keyed by every LicenseFeature except None; the constructor sets each to 0, and Read
        /// updates only Support.
        /// </summary>
        public Dictionary<LicenseHelper.LicenseFeature, int> LicenseFeatureLevel { get; set; }
        /// <summary>
        /// Keyed by every OptionalFeature except Undefined; each stays false unless Read gets an
        /// authorization.
        /// </summary>
        public Dictionary<LicenseHelper.OptionalFeature, bool> OptionalFeatures { get; set; }
        /// <summary>
        /// Holds the current time until Read loads the licensed date.
        /// </summary>
        public DateTime SupportDate { get; set; }
        #endregion
        public enum LicenseType
        {
            Badging = 0,
            VisitorManagement
        }
        private const string MasterKeyBadging = "1E9D74E24D3D4F9CF";
        private const string UserKeyBadging = "A025";

        private const string MasterKeyVisitorManagement = "12246C874742DC921";
        private const string UserKeyVisitorManagement = "8F47";

        /// <summary>
        /// Starts as the Badging pair, the constructor sets the pair for the chosen type, and Init
        /// passes both to InitFossKey.
        /// </summary>
        private string MasterKey = MasterKeyBadging;
        private string UserKey = UserKeyBadging;

        /// <summary>
        /// Null until Init succeeds, and null again after a failed InitFossKey, so every query goes
        /// through Init first.
        /// </summary>
        protected FossKey fossKey;
        /// <summary>
        /// Holds the explanation from the last ErrorLogger call; GetSiteCode returns it when no
        /// site code was read.
        /// </summary>
        protected string LastError = string.Empty;
        private readonly LicenseType licenseType;

        ~License()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only an explicit Dispose call releases the FossKey; the finalizer passes false and
        /// releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && fossKey != null)
            {
                fossKey.Dispose();
            }
        }

        public License(LicenseType licenseType)
        {
            this.licenseType = licenseType;
            switch (licenseType)
            {
                case LicenseType.Badging:
                    MasterKey = MasterKeyBadging;
                    UserKey = UserKeyBadging;
                    break;
                case LicenseType.VisitorManagement:
                    MasterKey = MasterKeyVisitorManagement;
                    UserKey = UserKeyVisitorManagement;
                    break;
            }
            SupportDate = DateTime.Now;
            OptionalFeatures = new Dictionary<LicenseHelper.OptionalFeature, bool>();
            LicenseFeatureLevel = new Dictionary<LicenseHelper.LicenseFeature, int>();

            // None is skipped, so it never gets a level entry.
            foreach (LicenseHelper.LicenseFeature option in Enum.GetValues(typeof(LicenseHelper.LicenseFeature)))
            {
                if (option != LicenseHelper.LicenseFeature.None)
                {
                    LicenseFeatureLevel.Add(option, 0);
                }
            }

            foreach (LicenseHelper.OptionalFeature option in Enum.GetValues(typeof(LicenseHelper.OptionalFeature)))
            {
                if (option != LicenseHelper.OptionalFeature.Undefined)
                {
                    OptionalFeatures.Add(option, false);
                }
            }

            // Stays true unless Read both initializes the key and gets authorization.
            IsDemoVersion = true;
        }
        public void Read()
        {
            // The && keeps GetAuthorization2 from running on a null handle; a return of 0 means
            // authorized.
            if (Init() && fossKey.GetAuthorization2(0) == 0)
            {
                IsDemoVersion = false;
                // The option count is the number of OptionalFeature values less one, so an enum
                // with five values passes 4.
                var maxNumber = Enum.GetValues(typeof(LicenseHelper.OptionalFeature)).Length - 1;
                foreach (LicenseHelper.OptionalFeature option in Enum.GetValues(typeof(LicenseHelper.OptionalFeature)))
                {
                    if (option != LicenseHelper.OptionalFeature.Undefined)
                    {
                        // The enum's numeric value is the option number, and only a return of
                        // exactly 1 enables the option.
                        bool enable = fossKey.GetOption(GroupID: 1, nNumberOfOptions: maxNumber, nOptionNumber: (int)option) == 1;
                        OptionalFeatures[option] = enable;
                    }
                }
                SupportDate = fossKey.GetDate(0);
                // The Support level stores the date as an OLE Automation day count; the int cast
                // drops the time of day.
                LicenseFeatureLevel[LicenseHelper.LicenseFeature.Support] = (int)SupportDate.ToOADate();
            }
        }

        protected bool Init()
        {
            if (fossKey == null)
            {
                fossKey = new FossKey();

                // Any other license type leaves the file name empty.
                string LicenceFileName = string.Empty;
                switch (licenseType)
                {
                    case LicenseType.Badging:
                        LicenceFileName = "Bioentry.rst";
                        break;
                    case LicenseType.VisitorManagement:
                        LicenceFileName = "VisitorManagement.rst";
                        break;
                }

                var exitCode = fossKey.InitFossKey(Assembly.GetExecutingAssembly().Location, MasterKey, UserKey, LicenceFileName);
                // A nonzero exit code is a failure; clearing fossKey makes this call return false.
                if (exitCode != 0)
                {
                    ErrorLogger(CKExplainEnum.CKInitializeError, nameof(fossKey.InitFossKey), exitCode);
                    fossKey = null;
                }
            }
            return fossKey != null;
        }
        /// <summary>
        /// A nonzero string in the target computer license file enables the facility. If FossKeyGetAuthorization fails during Init, it will return a zero. Calling this function should only require the GroupID, the nNumberOfOptions, and the nOptionNumber
        /// </summary>
        /// <param name="GroupID">Information group - 1 by convention</param>
        /// <param name="nNumberOfOptions">options encoded in the target computer license file</param>
        /// <param name="nOptionNumber">License to use.  Do not confuse this with GroupID or nNumberOfOptions</param>
        /// <returns></returns>
        public bool GetOption(int GroupID, int nNumberOfOptions, int nOptionNumber)
        {
            // Stays false when Init or the authorization check fails.
            bool result = false;
            if (Init() && fossKey.GetAuthorization2(0) == 0)
            {
                var exitCode = fossKey.GetOption(GroupID, nNumberOfOptions, nOptionNumber);
                result = exitCode == 1;
            }

            return result;
        }

        public int GetLevel(int GroupID, int nNumberOfOptions)
        {
            // Stays 0 when Init or the authorization check fails.
            int result = default;
            if (Init() && fossKey.GetAuthorization2(0) == 0)
            {
                result = fossKey.GetLevel(GroupID, nNumberOfOptions);
            }
            return result;
        }

        public string GetSiteCode()
        {
            string result = null;
            if (Init())
            {
                var exitCode = fossKey.GetSiteCode(ref result);
                if (exitCode != 0)
                {
                    ErrorLogger(CKExplainEnum.CKSiteCodeError, nameof(fossKey.GetSiteCode), exitCode);
                }
            }

            // When Init fails or no site code comes back, the caller gets LastError instead, which
            // is empty if no error was ever logged.
            if (result == null) result = LastError;
            return result;
        }

        public int SaveSiteKey(string SiteCode)
        {
            // Stays 0 when Init fails, and 0 is also the return that logs no error.
            var result = default(int);
            if (Init())
            {
                result = fossKey.SaveSiteKey(SiteCode);
                if (result != 0)
                {
                    ErrorLogger(CKExplainEnum.CKSaveSiteKeyError, nameof(SaveSiteKey), result);
                }
            }
            return result;
        }

        public int KillLicense()
        {
            var result = default(int);
            if (Init())
            {
                result = fossKey.KillLicense();
                if (result != 0)
                {
                    ErrorLogger(CKExplainEnum.CKSaveSiteKeyError, nameof(KillLicense), result);
                }
            }
            return result;
        }

        protected void ErrorLogger(CKExplainEnum explain, string MethodName, int error)
        {
            // Stores the text for the caller before writing the raw codes to the console.
            LastError = FossKey.ExplainErr(explain, error);
            Console.WriteLine($"ErrorLogger:{explain} Method:{MethodName} Error:{error}Expain:{(int)explain}:{explain}");
        }
    }
}
