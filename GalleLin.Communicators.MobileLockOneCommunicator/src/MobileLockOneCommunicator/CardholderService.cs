/*
 * Resolves cardholder identities for the mobile lock service. It maps a card to its cardholder,
 * and it builds usernames by joining a prefix to "user" and the cardholder ID. The prefix is
 * cached in _PrefixName. On a cache miss it is read from a database configuration option, or
 * failing that, taken from the first cloud user's name and written back to the database. The
 * remaining methods pass cardholder list, read, update and delete requests straight to the SQL
 * access layer.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Collections.Generic;

using GalleLin.Common.MobileLockOne;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.Communicators.MobileLockOneCommon.API.Client;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.User;

using GalleLin.DataProvider.Models.MillenniumNet;
using ConfigurationOption = GalleLin.Common.MobileLockOne.ConfigurationOption;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
  public class CardholderService
  {
    // PrefixName can be obtained by various means, so we use the result of the first attempt and keep it here.
    private string _PrefixName = string.Empty;

    public CardholderService()
    {
    }

    public void ResetPrefix()
    {
      // The next GetUsername call will look the prefix up again from the database or the cloud.
      _PrefixName = string.Empty;
    }

    public async Task<int> GetCardholderId(int cardId)
    {
      GalleLin.DataProvider.Models.MillenniumNet.Card card = (await MobileLockOneCommunicator.Instance.SqlAccess.Cards_GetListAsync(cardId))?.FirstOrDefault();

      // A card ID with no matching card row yields 0 rather than an exception.
      if (card == null)
        return 0;

      return card.CardholderID;
    }

    public string GetUsernameWithoutPrefix(int cardholderID)
    {
      // For example, cardholder 42 gives "user42".
      return $"user{cardholderID}";
    }

    public async Task<string> GetUsername(int cardholderID)
    {
      // An empty value means the prefix has not been obtained yet. A failed lookup leaves it
      // empty, so every later call tries again.
      _PrefixName = (string.IsNullOrEmpty(_PrefixName))? await _GetPrefix(): _PrefixName;

      if (string.IsNullOrEmpty(_PrefixName))
      {
        CompanyLog.Instance.Log.Information("Username prefix cannot be obtained. See reasons above.");
        return string.Empty; // Force outer logic to break.
      }

      // With prefix "abc_" and cardholder 42, the result is "abc_user42".
      return (_PrefixName + GetUsernameWithoutPrefix(cardholderID));
    }

    private async Task<string> _GetPrefix()
    {
      // Trying from the database first.
      MobileLockOneConfigurationItem prefixConfigItem = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_GetConfigurationOptionAsync(ConfigurationOption.UsernamePrefix);

      // The cloud fallback is used both when the option is missing and when it exists with an
      // empty value.
      if ((prefixConfigItem == null) || string.IsNullOrEmpty(prefixConfigItem.Value))
      {
        // Trying from the cloud then.
        string prefix = await _GetPrefixFromCloud();

        // Saving prefix to the database for the better efficiency.
        if (!string.IsNullOrEmpty(prefix))
          await MobileLockOneCommunicator.Instance.CardholderService.SaveUsernamePrefix(prefix);

        // An empty prefix comes back here without being saved, and GetUsername treats it as a
        // failure.
        return prefix;
      }

      return prefixConfigItem.Value;
    }

    private async Task<string> _GetPrefixFromCloud()
    {
      UserListResponse response = await MobileLockOneCommunicator.Instance.ClientManager.Client.Users.GetUsers(1, 1);

      // Neither this method nor _GetPrefix catches these exceptions, so they reach whoever called
      // GetUsername.
      if (response == null)
        throw new Exception("Empty API result");

      if (response.ErrorCode != GalleLin.Communicators.MobileLockOneCommon.API.Models.ErrorCode.OK)
        throw new Exception($"{response.errcode} - {response.errmsg}");

      User firstUser = response.list?.FirstOrDefault();

      if (firstUser == null)
      {
        CompanyLog.Instance.Log.Warning("Unable to get username prefix from the cloud due to no users in it!");
        return string.Empty;
      }

      // The pattern takes the leading run of letters and digits up to and including the first
      // underscore. For example, "abc_user7" yields "abc_", and "_user7" yields just "_".
      Match regexMatch = Regex.Match(firstUser.username, @"^[a-zA-Z0-9]*_", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

      if (!regexMatch.Success)
      {
        CompanyLog.Instance.Log.Warning("Unable to get username prefix from the cloud: Username " + firstUser.username + " has unrecognizable prefix!");
        return string.Empty;
      }

      // The returned prefix keeps its trailing underscore, so GetUsername can join it directly to
      // "user" and the ID.
      return regexMatch.Value;
    }

    public async Task SaveUsernamePrefix(string prefix)
    {
      if (string.IsNullOrEmpty(prefix))
        return;

      // The prefix is written only when no option row exists at all; an existing row, even one
      // with an empty value, is left unchanged. Any failure is logged and swallowed, so the caller
      // still gets its prefix.
      try
      {
        // Checking if there's already a prefix saved.
        if (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_GetConfigurationOptionAsync(ConfigurationOption.UsernamePrefix) == null)
        {
          await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(ConfigurationOption.UsernamePrefix, prefix);
          CompanyLog.Instance.Log.Information("New username prefix (" + prefix + ") has been saved");
        }
      }
      catch (Exception ex)
      {
        CommonLog.Instance.WriteError("Saving username prefix failed:", ex);
      }
    }

    public async Task<IEnumerable<MobileLockOneCardholder>> GetList()
    {
      return await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardholders_GetListAsync();
    }

    public async Task<MobileLockOneCardholder> GetUser(int cardholderID)
    {
      // If no row matches the ID, the result is null.
      return (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardholders_GetListAsync(cardholderID)).FirstOrDefault();
    }

    public async Task Update(int cardholderID, string login, string username, string password, bool? remoteUnlock = null)
    {
      await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardholders_UpdateAsync(cardholderID, login, username, password, remoteUnlock);
    }

    public async Task Remove(int cardholderID)
    {
      await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardholders_DeleteAsync(cardholderID);
    }
  }
}
