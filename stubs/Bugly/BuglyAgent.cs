// Stand-in for BuglyAgent (Tencent Bugly crash reporting SDK): reports nothing remote, only notes the calls in the log.
using UnityEngine;

public static class BuglyAgent
{
    public static void InitWithAppId(string appId) { Debug.Log("Bugly: init with app id " + appId); }

    public static void EnableExceptionHandler() { Debug.Log("Bugly: exception handler enabled"); }

    public static void SetUserId(string userId) { Debug.Log("Bugly: user id " + userId); }
}
