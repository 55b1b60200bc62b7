/*
 * Packs a server's URL, login and password into an HTTP client name and unpacks them again. This
 * lets the handler configurator rebuild the settings from the name alone.
 */
using System;
using System.Text;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV
{
    public class HttpClientNameHelper
    {
        public const string NamePrefix = "DigitalWatchdog";

        public string GetHttpClientName(WebServerSettings model)
        {
            var serviceUrl = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Url));
            var login = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Login));
            var password = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Password));
            return $"{NamePrefix}-{serviceUrl}-{login}-{password}";
        }

        public WebServerSettings GetSettings(string Name)
        {
            // Base64 has no '-', so a name made by GetHttpClientName always splits into four
            // parts. Empty values give "DigitalWatchdog---", which decodes to three empty strings.
            // Any other part count returns a fresh, unfilled settings object.
            var names = Name.Split('-');
            var settings = new WebServerSettings();
            if (names.Length != 4)
            {
                return settings;
            }
            settings.Url = Encoding.UTF8.GetString(Convert.FromBase64String(names[1]));
            settings.Login = Encoding.UTF8.GetString(Convert.FromBase64String(names[2]));
            settings.Password = Encoding.UTF8.GetString(Convert.FromBase64String(names[3]));

            return settings;
        }
    }
}
