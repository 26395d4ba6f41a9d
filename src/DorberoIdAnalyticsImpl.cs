/*
 * Turns overlay user actions into analytics events sent through BackOffice. Most methods build a
 * FunnelEvent from a place, an action, a trigger and the registered flag of the current account,
 * then pass it to Send. Send converts the event to CustomParams, logs the maps when debug is on,
 * and sends them under the funnel event name. OnError builds its params directly and sends them
 * under the error event name. Since the funnel methods read _currentAccount.IsRegistered,
 * SetAccount must first be given a non-null account.
 */
using System.Text;
using System.Collections.Generic;

namespace BackOfficeSDK
{
  internal class DorberoIdAnalyticsImpl : IDorberoIdAnalytics
  {
    private const string ACTION_CLICK = "click";

    private const string ACTION_OPEN = "open";

    private const string ACTION_SIGN_IN = "signIn";

    private const string ACTION_SIGN_OUT = "signOut";

    private const string ACTION_LINK = "link";

    private const string ACTION_UNLINK = "unlink";

    private const string ACTION_LINKED = "linked";

    private const string ACTION_UNLINKED = "unlinked";

    private const string PLACE_GAME_WINDOW = "gameWindow";

    private const string PLACE_LOGIN_WINDOW = "loginWindow";

    private const string PLACE_PROFILE_WINDOW = "profileWindow";

    private const string PLACE_SETTINGS_WINDOW = "settingsWindow";

    private const string PLACE_SIGN_OUT_WINDOW = "signOutWindow";

    private const string FUNNEL_EVENT_NAME = "WIDfunnel";

    private const string ERROR_EVENT_NAME = "WIDError";

    /// <summary>
    /// Source of the registered flag for each funnel event. It is set only by SetAccount.
    /// </summary>
    private Account _currentAccount;

    void IDorberoIdAnalytics.SetAccount(Account account)
    {
      _currentAccount = account;

      // Also passes the id and token to BackOffice. A null account clears them by passing id 0 and
      // a null token.
      if (account != null)
      {
        BackOffice.SetDorberoId(account.Id, account.Token);
      }
      else
      {
        BackOffice.SetDorberoId(0, null);
      }
    }

    void IDorberoIdAnalytics.OnClick()
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_GAME_WINDOW, ACTION_CLICK, "WID", _currentAccount.IsRegistered);
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnOverlayOpen()
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_GAME_WINDOW, ACTION_OPEN, "window", _currentAccount.IsRegistered);
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnConnectWindowAction(string triggerId)
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_LOGIN_WINDOW, ACTION_CLICK, triggerId, _currentAccount.IsRegistered);
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnSignInCompleted(string triggerId, bool success)
    {
      // A successful sign-in is reported as registered even when the stored account is not yet
      // registered. For example, success true with IsRegistered false still sends true.
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_LOGIN_WINDOW, ACTION_SIGN_IN, triggerId, success || _currentAccount.IsRegistered);
      funnelEvent.result = success;
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnWindowClickAction(AnalyticsWindowType windowType, string triggerId, string gameName)
    {
      string place = ConvertWindowTypeToPlace(windowType);
      FunnelEvent funnelEvent = new FunnelEvent(place, ACTION_CLICK, triggerId, _currentAccount.IsRegistered);
      funnelEvent.triggerSource = gameName;
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnSignOutCompleted(AnalyticsWindowType windowType, bool success)
    {
      string place = ConvertWindowTypeToPlace(windowType);
      // Where other events pass IsRegistered, this one passes !success. A successful sign-out
      // therefore sends false, and a failed one sends true.
      FunnelEvent funnelEvent = new FunnelEvent(place, ACTION_SIGN_OUT, "WID_off", !success);
      funnelEvent.result = success;
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnLinkClickAction(string triggerId)
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_SETTINGS_WINDOW, ACTION_LINK, triggerId, _currentAccount.IsRegistered);
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnUnlinkClickAction(string triggerId)
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_SETTINGS_WINDOW, ACTION_UNLINK, triggerId, _currentAccount.IsRegistered);
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnLinkCompleted(string triggerId, bool success)
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_SETTINGS_WINDOW, ACTION_LINKED, triggerId, _currentAccount.IsRegistered);
      funnelEvent.result = success;
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnUnlinkCompleted(string triggerId, bool success)
    {
      FunnelEvent funnelEvent = new FunnelEvent(PLACE_SETTINGS_WINDOW, ACTION_UNLINKED, triggerId, _currentAccount.IsRegistered);
      funnelEvent.result = success;
      Send(funnelEvent);
    }

    void IDorberoIdAnalytics.OnError(ErrorEvent errorEvent)
    {
      CustomParams customParams = new CustomParams();
      
      customParams.PutString("Action", errorEvent.action);

      // Action and Error are always added. Service, ServerError and ThirdPartyError are added only
      // when set, so a null service type or a zero code leaves its key out. For example,
      // internalServerErrorCode 0 omits ServerError.
      if (errorEvent.serviceType != null)
      {
        customParams.PutString("Service", errorEvent.serviceType);
      }
      
      customParams.PutInt("Error", (int)errorEvent.errorType);
      
      if (errorEvent.internalServerErrorCode != 0)
      {
        customParams.PutInt("ServerError", errorEvent.internalServerErrorCode);
      }
      
      if (errorEvent.thirdPartySdkErrorCode != 0)
      {
        customParams.PutLong("ThirdPartyError", errorEvent.thirdPartySdkErrorCode);
      }
      
      if (DorberoIdDebug.IsEnabled())
      {
        string debugMsg = string.Format("EVENT NAME: {0}\nDOUBLE MAP: {1}\nSTRING MAP: {2}\nLONG MAP: {3}", ERROR_EVENT_NAME, MapToString(customParams.MapDouble), MapToString(customParams.MapString), MapToString(customParams.MapLong));

        DorberoIdDebug.LogDebug(debugMsg);
      }
      
      BackOffice.SendEvent(ERROR_EVENT_NAME, customParams);
    }

    /// <summary>
    /// Maps a window type to its place string. An unmatched value gives null, which is then used as
    /// the place of the event.
    /// </summary>
    private string ConvertWindowTypeToPlace(AnalyticsWindowType windowType)
    {
      switch (windowType)
      {
        case AnalyticsWindowType.GameWindow:
          return PLACE_GAME_WINDOW;
        case AnalyticsWindowType.LoginWindow:
          return PLACE_LOGIN_WINDOW;
        case AnalyticsWindowType.ProfileWindow:
          return PLACE_PROFILE_WINDOW;
        case AnalyticsWindowType.SettingsWindow:
          return PLACE_SETTINGS_WINDOW;
        case AnalyticsWindowType.SignOutWindow:
          return PLACE_SIGN_OUT_WINDOW;
        default:
          return null;
      }
    }

    /// <summary>
    /// Every funnel event goes through here, so the debug log and the send always see the same
    /// params.
    /// </summary>
    private void Send(FunnelEvent funnelEvent)
    {
      CustomParams customParams = funnelEvent.ToCustomParams();
      
      if (DorberoIdDebug.IsEnabled())
      {
        string debugMsg = string.Format("EVENT NAME: {0}\nDOUBLE MAP: {1}\nSTRING MAP: {2}\nLONG MAP: {3}", FUNNEL_EVENT_NAME, MapToString(customParams.MapDouble), MapToString(customParams.MapString), MapToString(customParams.MapLong));

        DorberoIdDebug.LogDebug(debugMsg);
      }
      
      BackOffice.SendEvent(FUNNEL_EVENT_NAME, customParams);
    }

    /// <summary>
    /// Writes each entry as key=value followed by " / ", in the dictionary's enumeration order. For
    /// example, entries a=1 and b=2 give "a=1 / b=2 / ", and an empty map gives an empty string.
    /// </summary>
    private string MapToString<T>(Dictionary<string, T> map)
    {
      StringBuilder sb = new StringBuilder(string.Empty);
      
      foreach (KeyValuePair<string,T> kv in map)
      {
        sb.Append(kv.Key);
        sb.Append("=");
        sb.Append(kv.Value);
        sb.Append(" / ");
      }

      return sb.ToString();
    }
  }
}
