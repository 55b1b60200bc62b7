/*
 * Packs a server's URL, login and password into an HTTP client name and unpacks them again, so a
 * named client carries its own connection settings. Each part is the Base64 of its UTF-8 bytes,
 * and the parts are joined with dashes after NamePrefix. Base64 output never contains '-', so
 * splitting a well-formed name on dashes always gives four pieces.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GalleLin.ServerCommon.Models;
using GalleLin.Common.Interfaces;
using Dazinator.Extensions.Options;
using System.Net.Http;
using GalleLin.ServerCommon.Interfaces;
using Microsoft.Extensions.Http;

namespace GalleLin.ExTasks.RaveNotification;

public class HttpClientNameHelper
{
  public const string NamePrefix = "RaveNotification";

  public string GetHttpClientName(WebServerSettings model)
  {
    // Example: URL "a", login "b" and password "c" give "RaveNotification-YQ==-Yg==-Yw==". Equal
    // settings always give the same name.
    string name = $"{Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Url))}-{Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Login))}-{Convert.ToBase64String(Encoding.UTF8.GetBytes(model.Password))}";
    return $"{NamePrefix}-{name}";
  }

  public WebServerSettings GetSettings(string Name)
  {
    string[] strArray = Name.Split('-');
    WebServerSettings settings = new WebServerSettings();
    // A name that does not split into exactly four pieces returns an unfilled settings object. The
    // first piece is not checked, and a piece that is not valid Base64 makes FromBase64String
    // throw.
    if (strArray.Length != 4)
      return settings;
    settings.Url = Encoding.UTF8.GetString(System.Convert.FromBase64String(strArray[1]));
    settings.Login = Encoding.UTF8.GetString(System.Convert.FromBase64String(strArray[2]));
    settings.Password = Encoding.UTF8.GetString(System.Convert.FromBase64String(strArray[3]));
    return settings;
  }
}
