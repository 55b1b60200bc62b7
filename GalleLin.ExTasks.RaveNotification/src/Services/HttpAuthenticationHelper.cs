/*
 * Builds a Basic authorization header from the login and password packed into a client name.
 * Example: login "b" and password "c" give "b:c" and the header value "Yjpj". Encoding.ASCII turns
 * any non-ASCII character into '?'.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.RaveNotification.Services;

public class HttpAuthenticationHelper : IHttpAuthentication
{
  private readonly HttpClientNameHelper nameHelper;

  public HttpAuthenticationHelper(HttpClientNameHelper nameHelper) => this.nameHelper = nameHelper;

  public AuthenticationHeaderValue GetAuthenticationHeader(string httpClientName)
  {
    WebServerSettings settings = this.nameHelper.GetSettings(httpClientName);
    return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(settings.Login + ":" + settings.Password)));
  }
}
