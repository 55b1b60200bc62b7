/*
 * Packs connection settings into an HttpClient name and unpacks them again, so the factory
 * configurator can rebuild URL, login and password from the name alone. Each field is Base64 of
 * its UTF-8 bytes, and the Base64 alphabet contains no '-'.
 */
using System.Text;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.Intercom2N
{
	public class HttpClientNameHelper
	{
		public const string NamePrefix = "Intercom2N";
		public string GetHttpClientName(WebServerSettings model)
		{
			var url = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Url));
			var login = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Login));
			var password = Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Password));
			return $"{NamePrefix}-{url}-{login}-{password}";
		}

		public WebServerSettings GetSettings(string Name)
		{
			// A well-formed name therefore splits into exactly four parts: prefix, URL, login and
			// password. The prefix itself is not checked.
			var array = Name.Split('-');
			WebServerSettings settings = new WebServerSettings();
			if (array.Length != 4)
				return settings;
			settings.Url = Encoding.UTF8.GetString(Convert.FromBase64String(array[1]));
			settings.Login = Encoding.UTF8.GetString(Convert.FromBase64String(array[2]));
			settings.Password = Encoding.UTF8.GetString(Convert.FromBase64String(array[3]));
			return settings;
		}
	}
}
