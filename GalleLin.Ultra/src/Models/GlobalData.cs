using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.DriverLicenseModel;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.ReportCommon;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// The signed-in session shared by the whole client (registered as a singleton): the operator and its
    /// server, the license, rights and settings read at sign-in, and the window cache. Also the IServerUrl
    /// of the report data.
    /// </summary>
    public class GlobalData : INotifyPropertyChanged, IServerUrl
    {
        private readonly IServiceProvider serviceProvider;
        private ThreatLevel currentThreatLevel = ThreatLevel.Normal;

        public GlobalData(IServiceProvider serviceProvider, AppSettings settings, CacheHolder cache)
        {
            this.serviceProvider = serviceProvider;
            AppSettings = settings;
            Cache = cache;
            // The login form starts from the server and company of the last session.
            Operator = new CurrentOperator() { ServerUrl = settings.ServerUrl, CompanyName = settings.CompanyName };
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <inheritdoc/>
        public string ServerUrl => Operator.ServerUrl;

        public CacheHolder Cache { get; }

        /// <summary>
        /// The user settings (UserSettings.json).
        /// </summary>
        public AppSettings AppSettings { get; }

        public CurrentOperator Operator { get; }

        public LicenseInfo License { get; set; } = new();

        public OperatorLevel OperatorRights { get; set; } = new();

        public List<OperatorCommand> OperatorCommands { get; set; } = new();

        public List<EventColor> EventColors { get; set; } = new();

        public int ColorSchemeID { get; set; }

        public ImageVerificationSettings ImageVerificationSettings { get; set; } = new();

        /// <summary>
        /// A card holds ten access levels (field IDs 200-209 in the server's field list).
        /// </summary>
        private const int AccessLevelsPerCard = 10;

        public CardholderFormFields CardholderFormLabelFields { get; } = new(AccessLevelsPerCard);

        public CardholderFormFields VisitorFormLabelFields { get; } = new(AccessLevelsPerCard);

        public DefaultCardSetting DefaultCardSettings { get; } = new();

        public DriverLicenseSettings ScanDocumentSettings { get; set; }

        public OperatorPasswordPolicy PasswordPolicy { get; set; }

        /// <summary>
        /// Alarm definitions whose alarms pop up.
        /// </summary>
        public List<int> PopUpAlarms { get; } = new();

        /// <summary>
        /// Alarm definition ID to alarm sound ID.
        /// </summary>
        public Dictionary<int, int> SoundAlarms { get; } = new();

        /// <summary>
        /// Alarm definitions whose alarms pop up the live video.
        /// </summary>
        public List<int> PopupLiveVideo { get; } = new();

        public bool MultiCustomerMode { get; set; }

        public bool HideSupportExpiredMessageFor15Days { get; set; }

        public DateTime? SupportExpiredMessageVisibleAfter { get; set; }

        public bool DisableAlarmSound { get; set; }

        public bool WindowsPlatform { get; set; }

        public string DefaultTimeZone { get; set; } = string.Empty;

        public bool RestoreLayout { get; set; }

        public bool SSO { get; set; }

        public bool InstallationUrlOther { get; set; }

        public bool IsEmployeeIDRequired { get; set; }

        public bool IsExternalAlarmWindowAllowed { get; set; }

        public bool DomainNamePresent { get; set; }

        public string FENRIVEXTicket { get; set; } = string.Empty;

        public bool TFARequiredForAllOperators { get; set; }

        public string DigitalWatchdogCloudBasedAddress { get; set; } = string.Empty;

        /// <summary>
        /// Null until the CCTV settings were read.
        /// </summary>
        public bool? CreateClipOnAlarm { get; set; }

        public ThreatLevel CurrentThreatLevel
        {
            get { return currentThreatLevel; }
            set
            {
                currentThreatLevel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The password policy as a regular expression; empty (no check) while no policy is loaded.
        /// </summary>
        public string GetPasswordPolicyRegex()
        {
            var p = PasswordPolicy;
            if (p == null)
            {
                return string.Empty;
            }
            return $"^(?=(.*\\d){{{p.MinOfDigits}}})(?=(.*[a-z]){{{p.MinOfLowerCaseLetters}}})(?=(.*[A-Z]){{{p.MinOfUpperCaseLetters}}})(?=(.*[^a-zA-Z\\d]){{{p.MinOfSymbols}}}).{{{p.MinLength},}}$";
        }

        /// <summary>
        /// Ends the session on the server. Not awaited: a failure never blocks closing.
        /// </summary>
        public void Logoff(string SessionID)
        {
            if (string.IsNullOrEmpty(SessionID))
            {
                return;
            }
            _ = serviceProvider.GetRequiredService<IOperators>().LogOff(SessionID)
                .ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
