using System;
using System.Collections;
using Torlaro.RequestResponseParameters;
using MesaUtilities;
namespace Torlaro
{
  /// <summary>
  /// Per-session state kept by the server and copied for monitoring; dates may be held as UTC or
  /// local time, see ConvertDates.
  /// </summary>
  [Serializable]
  public class LoggedInUserInfo
  {

    #region Private Variables
    private Guid sessionId = Guid.Empty;
    private string userName = String.Empty;
    private bool showInactiveObjects = false;
    private bool ready = false;
    private bool readOnly = false;
    private bool userIsAdmin = false;
    private string userPermissions = String.Empty;
    private Guid mesaUserId = Guid.Empty;
    private DateTime lastActivity = DateTime.MinValue;
    private DateTime loginTime = DateTime.MinValue;
    private DateTime logoutTime = DateTime.MinValue;
    private string hostApplication = string.Empty;
    private System.TimeZone userTimeZone;
    #endregion


    #region Public Variables
    /// <summary>
    /// A hastable to hold the request stats related to a particular user
    /// </summary>
    public Hashtable HshtblUserStats = new Hashtable(64);

    public MyInfo MyInformation = new MyInfo();
    #endregion

    public LoggedInUserInfo(string userName, Guid mesaUserId, string hostApplication)
    {
      // A new guid should be created for every login instance
      sessionId = Guid.NewGuid();

      // We store the username for those areas that only have access to the SessionId
      this.userName = userName;

      // We store the mesa user info
      this.mesaUserId = mesaUserId;

      // We store the host application
      this.hostApplication = hostApplication;

    }

    /// <summary>
    /// Provide a cloning function to return a snapshot of the connection stats 
    /// for stats monitoring whether or not hte underlying connection changes
    /// </summary>
    public LoggedInUserInfo(LoggedInUserInfo loggedInUserInfo)
    {
      // Copy constructor. The stats table is cloned shallowly so later counts do not show in the
      // snapshot. MyInformation is not copied and starts fresh.
      sessionId = loggedInUserInfo.SessionId;
      mesaUserId = loggedInUserInfo.MesaUserId;
      userName = loggedInUserInfo.UserName;
      userIsAdmin = loggedInUserInfo.UserIsAdmin;
      ready = loggedInUserInfo.Ready;
      readOnly = loggedInUserInfo.ReadOnly;
      showInactiveObjects = loggedInUserInfo.ShowInactiveObjects;
      loginTime = loggedInUserInfo.LoginTime;
      logoutTime = loggedInUserInfo.LogoutTime;
      lastActivity = loggedInUserInfo.LastActivity;
      hostApplication = loggedInUserInfo.HostApplication;
      HshtblUserStats = (Hashtable)loggedInUserInfo.HshtblUserStats.Clone();
      userPermissions = loggedInUserInfo.UserPermissions;
      userTimeZone = loggedInUserInfo.UserTimeZone;

    }

    public Guid SessionId
    {
      get
      {
        return sessionId;

      }
      set
      {
        sessionId = value;

      }

    }

    public string UserName
    {
      get
      {
        return userName;

      }
      set
      {
        userName = value;

      }

    }

    /// <summary>
    /// Used to retrieve the logged in user's connection key based on 
    /// their user name and host application
    /// </summary>
    public string ConnectedKey
    {
      get
      {
        // Two users share a key only if both name and host match, for example "jsmith_Outlook".
        return string.Format("{0}_{1}", UserName, HostApplication);
      }
    }

    public bool ShowInactiveObjects
    {
      get
      {
        return showInactiveObjects;
      }
      set
      {
        showInactiveObjects = value;
      }
    }

    /// <summary>
    /// An empty SessionId always reads as not ready, and clears the stored flag so it stays false
    /// after that.
    /// </summary>
    public bool Ready
    {
      get
      {
        if (SessionId == Guid.Empty)
        {
          ready = false;
        }
        return ready;

      }
      set
      {
        ready = value;

      }

    }

    public bool ReadOnly
    {
      get
      {
        return readOnly;
      }
      set
      {
        readOnly = value;
      }
    }

    public bool UserIsAdmin
    {
      get
      {
        return userIsAdmin;
      }
      set
      {
        userIsAdmin = value;
      }
    }

    /// <summary>
    /// Indicates if the user is a system admin
    /// </summary>
    public bool UserIsSysAdmin
    {
      get
      {
        // Compares against a single fixed user id rather than any stored flag.
        return this.mesaUserId == new Guid("A3F13D51-9F5A-4088-BF5E-F701CD31BC59");
      }
    }

    /// <summary>
    /// Stores the user permissions required to perform given actions
    /// </summary>
    public string UserPermissions
    {
      get
      {
        return userPermissions;
      }
      set
      {
        userPermissions = value;
      }
    }

    /// <summary>
    /// Stream Id for the user session.
    /// </summary>
    public Guid Id
    {
      // Another name for SessionId; there is no setter.
      get
      {
        return sessionId;

      }

    }

    /// <summary>
    /// Mesa User Id in the User Table (not to be confused with the windows user id).
    /// </summary>
    public Guid MesaUserId
    {
      get
      {
        return mesaUserId;

      }
      set
      {
        mesaUserId = value;

      }

    }

    public DateTime LastActivity
    {
      get
      {
        return lastActivity;
      }
      set
      {
        lastActivity = value;
        // LogoutTime moves with every activity; at 08:00 UTC it becomes 20:00 UTC. This is the
        // only way LogoutTime is set.
        logoutTime = lastActivity.AddHours(12); // extend by 12 hours to compensate for users logging into MESA but forgetting to logout at night.
      }
    }

    public DateTime LoginTime
    {
      get
      {
        return loginTime;
      }
      set
      {
        loginTime = value;
      }
    }

    public DateTime LogoutTime
    {
      get
      {
        return logoutTime;
      }
    }

    public string HostApplication
    {
      get
      {
        return hostApplication;
      }
      set
      {
        hostApplication = value;
      }
    }

    /// <summary>
    /// localize to display in gui, place back in server object to serialize
    /// </summary>
    public System.TimeZone UserTimeZone
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return this.userTimeZone;
      }

      [System.Diagnostics.DebuggerStepThrough]
      set
      {
        this.userTimeZone = value;
      }
    }

    public int TimeZoneOffSet
    {
      get
      {
        int offset = 0;

        if (userTimeZone != null)
        {
          // Only whole hours are kept; a +5:30 zone gives 5. The offset is taken at the current
          // moment, so it shifts across daylight saving.
          offset = userTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
        }

        return offset;
      }
    }

    override public string ToString()
    {
      return userName;
    }

    /// <summary>
    /// The table is keyed by enum values of both types, so the same number under different enum
    /// types stays a separate entry.
    /// </summary>
    public void HasActivity(Torlaro.RequestResponseParameters.RequestType requestType, Torlaro.RequestResponseParameters.RequestMethodId requestMethodId)
    {
      int count = 1;
      if (HshtblUserStats.ContainsKey(requestType))
      {
        count = (int)HshtblUserStats[requestType] + 1;
      }

      // Save the request type stats
      HshtblUserStats[requestType] = count;

      count = 1;
      if (HshtblUserStats.ContainsKey(requestMethodId))
      {
        count = (int)HshtblUserStats[requestMethodId] + 1;
      }

      HshtblUserStats[requestMethodId] = count;

      // Uses UTC, which also pushes LogoutTime out 12 hours.
      LastActivity = DateTime.UtcNow;

    }

    public MesaUtilities.NameGuidType GetCurrentUserNameType()
    {
      return new MesaUtilities.NameGuidType() { GuidId = this.mesaUserId, Name = this.userName, Type = 1 };

    }

    public void Disconnect()
    {
      MyInformation.Clear();

    }

    /// <summary>
    /// DateTime.MinValue means unset and is skipped so it cannot shift out of range. Calling this
    /// twice in the same direction converts again based on DateTime.Kind.
    /// </summary>
    public void ConvertDates(bool local)
    {
      if (local)
      {
        if (lastActivity != DateTime.MinValue) lastActivity = lastActivity.ToLocalTime();
        if (loginTime != DateTime.MinValue) loginTime = loginTime.ToLocalTime();
        if (logoutTime != DateTime.MinValue) logoutTime = logoutTime.ToLocalTime();
      }
      else
      {
        if (lastActivity != DateTime.MinValue) lastActivity = lastActivity.ToUniversalTime();
        if (loginTime != DateTime.MinValue) loginTime = loginTime.ToUniversalTime();
        if (logoutTime != DateTime.MinValue) logoutTime = logoutTime.ToUniversalTime();
      }
    }
  }

}
