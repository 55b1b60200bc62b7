using System.Collections.ObjectModel;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// The site's license as the server reads it: the hardware allowed (with quantities), the optional
/// features and the freeze date. The client shows only what the license enables.
/// </summary>
public class LicenseInfo : BaseClass
{
    private string siteCode;
    private string siteKey;
    private DateTime systemFreezeDate;
    private bool isDemoVersion;

    public LicenseInfo()
    {
    }

    /// <summary>
    /// The client view of the server's license: its feature levels as hardware quantities, its
    /// optional features and its demo flag.
    /// </summary>
    public LicenseInfo(GalleLin.Common.License license) : this()
    {
        foreach (var item in license.LicenseFeatureLevel)
            Hardware.Add(new HardwareLicense { Hardware = item.Key, Quantity = item.Value });
        foreach (var item in license.OptionalFeatures)
            OptionalFeatures.Add(new OptionalFeatureLicense { Feature = item.Key, IsEnabled = item.Value });
        IsDemoVersion = license.IsDemoVersion;
    }

    public ObservableCollection<HardwareLicense> Hardware { get; set; } = new();

    public ObservableCollection<OptionalFeatureLicense> OptionalFeatures { get; set; } = new();

    public string SiteCode
    {
        get { return siteCode; }
        set { Set(ref siteCode, value); }
    }

    public string SiteKey
    {
        get { return siteKey; }
        set { Set(ref siteKey, value); }
    }

    /// <summary>
    /// After this date records can no longer be changed.
    /// </summary>
    public DateTime SystemFreezeDate
    {
        get { return systemFreezeDate; }
        set { Set(ref systemFreezeDate, value); }
    }

    public bool IsDemoVersion
    {
        get { return isDemoVersion; }
        set { Set(ref isDemoVersion, value); }
    }

    /// <summary>
    /// True when the license allows at least one device of any of the features.
    /// </summary>
    public bool IsHardwareEnabled(params LicenseFeature[] features)
    {
        return features.Any(f => Hardware?.Any(h => h.Hardware == f && h.Quantity > 0) == true);
    }

    /// <summary>
    /// A hardware family is licensed under the license feature of the same name.
    /// </summary>
    public bool IsHardwareEnabled(HardwareType hardwareType)
    {
        return Enum.TryParse(hardwareType.ToString(), out LicenseFeature feature) && IsHardwareEnabled(feature);
    }

    public bool IsFeatureEnabled(OptionalFeatures feature)
    {
        return OptionalFeatures?.Any(x => x.Feature == feature && x.IsEnabled) == true;
    }

    /// <summary>
    /// The hardware families the license allows.
    /// </summary>
    public List<HardwareType> GetAllowedHardwareTypes()
    {
        return Enum.GetValues<HardwareType>().Where(IsHardwareEnabled).Distinct().ToList();
    }

    /// <summary>
    /// A device type is enabled while some licensed hardware family is.
    /// </summary>
    public bool IsGlobalTypeEnabled(GlobalHardwareType globalHardwareType)
    {
        return GetAllowedHardwareTypes().Count > 0;
    }

    /// <summary>
    /// The CCTV systems whose optional feature is enabled.
    /// </summary>
    public List<OptionalFeatures> GetAllowedCCTV()
    {
        return OptionalFeatures?.Where(x => x.IsEnabled && x.Feature.ToString().EndsWith("CCTV")).Select(x => x.Feature).ToList() ?? new();
    }

    /// <summary>
    /// An ExTask module is licensed by the optional feature, or the license feature, of its name.
    /// </summary>
    public bool IsExTaskEnabled(ExTaskType type)
    {
        string name = type.ToString();
        return (Enum.TryParse(name, out OptionalFeatures feature) && IsFeatureEnabled(feature))
            || (Enum.TryParse(name, out LicenseFeature hardware) && IsHardwareEnabled(hardware));
    }
}
