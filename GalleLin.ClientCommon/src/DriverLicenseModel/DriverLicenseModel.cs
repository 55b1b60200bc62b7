/*
 * Holds the fields read from a driver license scan as plain strings, and DriverPost pairs them
 * with a scan timestamp. Date fields stay unparsed strings; a DateTimeProperty attribute records
 * their "MMddyyyy" layout for whatever code reads it. The four address-part properties fall back
 * to the full address when their own value is null, so a scan carrying only a full address line
 * still fills them.
 */
namespace GalleLin.ClientCommon.DriverLicenseModel
{
  public class DriverLicenseData
  {
    /// <summary>
    /// Backing fields for the four address-part properties; null here means the part was not given,
    /// and the getter then returns kPPFullAddress instead.
    /// </summary>
    private string kppAddressStreet;
    private string kppAddressCity;
    private string kppAddressJurisdictionCode;
    private string kppAddressPostalCode;

    /// <summary>
    /// Kept as a string: the attribute states the expected layout of two digits for month, two for
    /// day and four for year, with no separators, but nothing in this class checks or parses it.
    /// </summary>
    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPDateOfBirth { get; set; }

    public string kPPHeightCm { get; set; }

    public string kPPWeightKilograms { get; set; }

    public string kPPCustomerMiddleName { get; set; }

    public string kPPCustomerIdNumber { get; set; }

    public string kPPOrganDonor { get; set; }

    public string kPPWeightPounds { get; set; }

    public string kPPAamvaVersionNumber { get; set; }

    public string kPPHeight { get; set; }

    public string kPPIssuerIdentificationNumber { get; set; }

    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPDocumentIssueDate { get; set; }

    public string kPPCustomerFamilyName { get; set; }

    /// <summary>
    /// Returns kPPFullAddress only when the backing field is null; an empty string set here is
    /// returned as is, not replaced.
    /// </summary>
    public string kPPAddressJurisdictionCode
    {
      get
      {
        if (kppAddressJurisdictionCode == null)
          return kPPFullAddress;
        else
          return kppAddressJurisdictionCode;
      }
      set
      {
        kppAddressJurisdictionCode = value;
      }
    }

    /// <summary>
    /// Uses the same null fallback as kPPAddressJurisdictionCode, so with only kPPFullAddress set,
    /// street, city, jurisdiction code and postal code all return that same full string.
    /// </summary>
    public string kPPAddressStreet
    {
      get
      {
        if (kppAddressStreet == null)
          return kPPFullAddress;
        else
          return kppAddressStreet;
      }
      set
      {
        kppAddressStreet = value;
      }
    }

    public string kPPNonResident { get; set; }

    public string kPPJurisdictionVehicleClass { get; set; }

    public string kPPIssuingJurisdiction { get; set; }

    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPDocumentExpirationDate { get; set; }

    public string kPPIssueTimestamp { get; set; }

    /// <summary>
    /// Falls back to kPPFullAddress like the other address parts; assigning null brings the
    /// fallback back.
    /// </summary>
    public string kPPAddressCity
    {
      get
      {
        if (kppAddressCity == null)
          return kPPFullAddress;
        else
          return kppAddressCity;
      }
      set
      {
        kppAddressCity = value;
      }
    }

    public string kPPHairColor { get; set; }

    public string kPPHeightIn { get; set; }

    public string kPPSex { get; set; }

    public string kPPJurisdictionVersionNumber { get; set; }

    public string kPPCustomerFullName { get; set; }

    public string kPPEyeColor { get; set; }

    public string kPPJurisdictionRestrictionCodes { get; set; }

    /// <summary>
    /// Falls back to kPPFullAddress like the other address parts, so a postal code read here may be
    /// the whole address line.
    /// </summary>
    public string kPPAddressPostalCode
    {
      get
      {
        if (kppAddressPostalCode == null)
          return kPPFullAddress;
        else
          return kppAddressPostalCode;
      }
      set
      {
        kppAddressPostalCode = value;
      }
    }

    public string kPPCustomerFirstName { get; set; }

    public string kPPStandardVehicleClassification { get; set; }

    public string kPPStandardEndorsementCode { get; set; }

    public string kPPStandardRestrictionCode { get; set; }

    /// <summary>
    /// Source of the fallback for the four address-part getters; if it is also null, they return
    /// null.
    /// </summary>
    public string kPPFullAddress { get; set; }

    public string kPPJurisdictionEndorsementCodes { get; set; }

    public string kPPNameSuffix { get; set; }

    /// <summary>
    /// Unlike the four address parts, kPPAddressStreet2 and the residence address properties are
    /// plain auto-properties with no fallback.
    /// </summary>
    public string kPPAddressStreet2 { get; set; }

    public string kPPFamilyNameTruncation { get; set; }

    public string kPPFirstNameTruncation { get; set; }

    public string kPPMiddleNameTruncation { get; set; }

    public string kPPCountryIdentification { get; set; }

    public string kPPDocumentDiscriminator { get; set; }

    public string kPPFederalCommercialVehicleCodes { get; set; }

    public string kPPRaceEthnicity { get; set; }

    public string kPPPlaceOfBirth { get; set; }

    public string kPPWeightRange { get; set; }

    public string kPPNamePrefix { get; set; }

    public string kPPResidenceStreetAddress { get; set; }

    public string kPPResidenceStreetAddress2 { get; set; }

    public string kPPResidenceCity { get; set; }

    public string kPPResidenceJurisdictionCode { get; set; }

    public string kPPResidencePostalCode { get; set; }

    /// <summary>
    /// These three are marked with the same MMddyyyy date layout as the other date fields.
    /// </summary>
    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPUnder18 { get; set; }

    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPUnder19 { get; set; }

    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPUnder21 { get; set; }

    public string kPPSocialSecurityNumber { get; set; }

    public string kPPAKASocialSecurityNumber { get; set; }

    public string kPPAKAFullName { get; set; }

    public string kPPAKAFamilyName { get; set; }

    public string kPPAKAMiddleName { get; set; }

    public string kPPAKAGivenName { get; set; }

    public string kPPAKASuffixName { get; set; }

    public string kPPVeteran { get; set; }

    public string kPPAKADateOfBirth { get; set; }

    public string kPPImageTimestamp { get; set; }

    public string kPPImageType { get; set; }

    /// <summary>
    /// Image and biometric content is held as a string like every other field; this class does not
    /// state its encoding.
    /// </summary>
    public string kPPPortraitImage { get; set; }

    public string kPPBDBFormatOwner { get; set; }

    public string kPPBDBFormatType { get; set; }

    public string kPPBiometricData { get; set; }

    public string kPPJurisdictionVehicleClassificationDescription { get; set; }

    public string kPPJurisdictionEndorsmentCodeDescription { get; set; }

    public string kPPJurisdictionRestrictionCodeDescription { get; set; }

    public string kPPInventoryControlNumber { get; set; }

    [GalleLin.ClientCommon.DriverLicenseModel.DateTimeProperty("MMddyyyy")]
    public string kPPCardRevisionDate { get; set; }

    public string kPPLimitedDurationDocument { get; set; }

    /// <summary>
    /// The short attribute name resolves to the same DateTimeProperty type as the fully qualified
    /// uses above, because the class sits in that namespace.
    /// </summary>
    [DateTimeProperty("MMddyyyy")]
    public string kPPPermitExpirationDate { get; set; }

    public string kPPPermitIdentifier { get; set; }

    [DateTimeProperty("MMddyyyy")]
    public string kPPPermitIssueDate { get; set; }

    public string kPPAuditInformation { get; set; }

    public string kPPComplianceType { get; set; }

    [DateTimeProperty("MMddyyyy")]
    public string kPPHAZMATExpirationDate { get; set; }

    public string kPPMedicalIndicator { get; set; }

    public string kPPUniqueCustomerId { get; set; }

    public string kPPNumberOfDuplicates { get; set; }

    public string kPPDataDiscriminator { get; set; }
  }

  /// <summary>
  /// Pairs a scan result with the time of the scan; the timestamp is kept as a string and is not
  /// parsed here.
  /// </summary>
  public class DriverPost
  {
    public string scanning_timestamp { get; set; }

    public DriverLicenseData scanning_result { get; set; }
  }
}
