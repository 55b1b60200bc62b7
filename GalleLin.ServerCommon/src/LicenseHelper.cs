using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.LicenseSDK;

namespace GalleLin.ServerCommon
{
    /// <summary>
    /// The services' ILicense: each call reads the company's site key from the master database
    /// through FossKey. A company without a key that decodes is unlicensed: a demo licence with no
    /// levels, no options and an end date in the past.
    /// </summary>
    public class LicenseHelper : ILicense
    {
        // The product's master and user keys are not in the repository, and none is made here. With
        // no key InitFossKey fails (CKInitMasterKeyCRCFail), so every company reads as unlicensed.
        private const string MasterKey = "";
        private const string UserKey = "";

        private readonly IServiceScopeFactory scopeFactory;
        private readonly ILogger<LicenseHelper> logger;

        public LicenseHelper(IServiceScopeFactory scopeFactory, ILogger<LicenseHelper> logger)
        {
            this.scopeFactory = scopeFactory;
            this.logger = logger;
        }

        public License GetLicense(int CompanyID)
        {
            var result = new License { IsDemoVersion = true, EndDate = DateTime.MinValue };
            var fossKey = InitFossKey(CompanyID);
            if (fossKey == null)
            {
                return result;
            }
            var nRet = fossKey.GetAuthorization2(0);
            if (nRet != 0)
            {
                logger.LogWarning("Company {0} is not licensed: {1}", CompanyID, FossKey.ExplainErr(CKExplainEnum.CKAuthError, nRet));
                return result;
            }

            // The key's word layout is not in the repository. It is read here as one word per
            // LicenseFeature at the feature's position, the end date as days in the EndDate word,
            // and the optional features as bits of the word after the last feature, option 1 in the
            // top bit, as the badge licence reads its options.
            result.IsDemoVersion = false;
            var features = Enum.GetValues<LicenseFeature>();
            foreach (var feature in features)
            {
                result.LicenseFeatureLevel[feature] = fossKey.GetLevel((int)feature, 0, 0);
            }
            var options = Enum.GetValues<OptionalFeatures>().Where(x => x != OptionalFeatures.Undefined).ToArray();
            foreach (var option in options)
            {
                result.OptionalFeatures[option] = fossKey.GetOption(features.Length, options.Length, (int)option) == 1;
            }
            result.EndDate = fossKey.GetDate((int)LicenseFeature.EndDate);
            return result;
        }

        /// <summary>
        /// Stores the site key when it decodes for this installation, then returns the company's
        /// licence as stored.
        /// </summary>
        public License ValidateLicense(int CompanyID, string SiteKey)
        {
            var fossKey = InitFossKey(CompanyID);
            if (fossKey != null)
            {
                var nRet = fossKey.SaveSiteKey(SiteKey);
                if (nRet != 0)
                {
                    logger.LogError("Site key of company {0} not saved: {1}", CompanyID, FossKey.ExplainErr(CKExplainEnum.CKSaveSiteKeyError, nRet));
                }
            }
            return GetLicense(CompanyID);
        }

        /// <summary>
        /// Empty when the site code can not be made.
        /// </summary>
        public string GetSiteCode(int CompanyID)
        {
            string siteCode = string.Empty;
            var fossKey = InitFossKey(CompanyID);
            if (fossKey != null)
            {
                var nRet = fossKey.GetSiteCode(ref siteCode);
                if (nRet != 0)
                {
                    logger.LogError("Site code of company {0} not made: {1}", CompanyID, FossKey.ExplainErr(CKExplainEnum.CKSiteCodeError, nRet));
                }
            }
            return siteCode;
        }

        /// <summary>
        /// Turning a site code into a site key is the vendor's; it is not done here.
        /// </summary>
        public string Authorize(int CompanyID, string SiteCode)
        {
            throw new NotSupportedException("Site keys are issued by the vendor.");
        }

        private FossKey? InitFossKey(int CompanyID)
        {
            var fossKey = new FossKey(scopeFactory, logger);
            var nRet = fossKey.InitFossKey(MasterKey, UserKey, CompanyID);
            if (nRet != 0)
            {
                logger.LogWarning("Licence of company {0} can not be read: {1}", CompanyID, FossKey.ExplainErr(CKExplainEnum.CKInitializeError, nRet));
                return null;
            }
            return fossKey;
        }
    }
}
