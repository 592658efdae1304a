// Stand-in for the game's Android (Java) side that AndroidJavaClass/AndroidJavaObject reach: the Unity player's
// activity with the game's SDK methods, the package manager, the window. Methods that Java answers by calling Unity
// back send the message to the callback GameObject on the next frame; a purchase is answered unpaid (see AndroidBilling).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    // The payment SDK's answer: a purchase is answered unpaid (payFailed). Only a test's own call may set Paid, to check the
    // grant path; no start, setting or data file does.
    public static class AndroidBilling
    {
        public static bool Paid;
    }

    internal static class AndroidSide
    {
        private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        private const string Activity = "android.app.Activity";
        private const string PackageManager = "android.content.pm.PackageManager";
        private const string PackageInfo = "android.content.pm.PackageInfo";
        private const string Signature = "android.content.pm.Signature";
        private const string Window = "android.view.Window";
        private const string LayoutParams = "android.view.WindowManager$LayoutParams";
        private const int GET_SIGNATURES = 64;

        private static readonly AndroidJavaObject s_Activity = new AndroidJavaObject(Activity);
        private static readonly AndroidJavaObject s_PackageManager = new AndroidJavaObject(PackageManager);
        private static readonly AndroidJavaObject s_Window = new AndroidJavaObject(Window);
        private static readonly AndroidJavaObject s_Attributes = new AndroidJavaObject(LayoutParams);
        private static string s_CallbackObject;
        private static string s_Clipboard = "";

        private static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>
        {
            { UnityPlayer + ".currentActivity", s_Activity },
            { PackageManager + ".GET_SIGNATURES", GET_SIGNATURES },
        };

        private static readonly Dictionary<string, Func<AndroidJavaObject, object[], object>> s_Methods =
            new Dictionary<string, Func<AndroidJavaObject, object[], object>>
        {
            { Activity + ".setCallbackClass", (o, a) => { s_CallbackObject = (string)a[0]; return null; } },
            { Activity + ".onHideSplash", (o, a) => null },
            { Activity + ".GetPhoneDevice", (o, a) => CallBack("getDeviceID", DeviceId()) },
            { Activity + ".GetExternalFilePath", (o, a) => CallBack("GetExternalFilePath", Application.persistentDataPath) },
            { Activity + ".getSdAvailableSize", (o, a) => CallBack("GetSdAvailableSize", FreeSpace()) },
            { Activity + ".ChannelLogin", (o, a) => SdkLogin(null) },
            { Activity + ".IsLogin", (o, a) => SdkLogin(null) },
            { Activity + ".ChannelPlatLogin", (o, a) => SdkLogin((string)a[0]) },
            { Activity + ".SamSungBeginLogin", (o, a) => SdkLogin(null) },
            { Activity + ".ChannelLogOut", (o, a) => { File.Delete(SdkRecord()); return CallBack("LogoutOfGame", ""); } },
            { Activity + ".letUserLogout", (o, a) => { File.Delete(SdkRecord()); return CallBack("LogoutOfGame", ""); } },
            { Activity + ".copyTextToClipboard", (o, a) => { s_Clipboard = (string)a[0]; Debug.Log("Android: toast " + a[1]); return null; } },
            { Activity + ".pastTextFromClipboard", (o, a) => CallBack("GetPastText", s_Clipboard) },
            // pay(product, name, amount, sign, base, info, orderId[, payChannel]): unpaid, unless a test's own call set Paid.
            { Activity + ".pay", (o, a) => CallBack(AndroidBilling.Paid ? "paySuccess" : "payFailed", (string)a[6]) },
            { Activity + ".savePlayerInfo", (o, a) => null },
            { Activity + ".InstallApk", (o, a) => { Debug.Log("Android: install " + a[0] + " (not possible off the device)"); return null; } },
            { Activity + ".RestartApplication", (o, a) => { Debug.Log("Android: restart asked; the process ends"); Application.Quit(); return null; } },
            { Activity + ".exit", (o, a) => { Application.Quit(); return null; } },
            { Activity + ".runOnUiThread", (o, a) => { ((AndroidJavaRunnable)a[0])(); return null; } },
            { Activity + ".getPackageManager", (o, a) => s_PackageManager },
            { Activity + ".getWindow", (o, a) => s_Window },
            { PackageManager + ".getPackageInfo", (o, a) => PackageInfoOf((string)a[0], (int)a[1]) },
            // The app's signing certificate: it has no real value off the device, so a fixed one.
            { Signature + ".toByteArray", (o, a) => Encoding.ASCII.GetBytes("stand-in signing certificate") },
            { Window + ".getAttributes", (o, a) => s_Attributes },
            { Window + ".setAttributes", (o, a) => null },
        };

        internal static object Call(AndroidJavaObject obj, string method, object[] args)
        {
            Func<AndroidJavaObject, object[], object> handler;
            if (s_Methods.TryGetValue(obj.className + "." + method, out handler)) return handler(obj, args);
            Debug.LogWarning("Android: no method " + obj.className + "." + method);
            return null;
        }

        internal static object GetStatic(string className, string field)
        {
            object value;
            if (s_Statics.TryGetValue(className + "." + field, out value)) return value;
            Debug.LogWarning("Android: no static field " + className + "." + field);
            return null;
        }

        // Java answers through UnitySendMessage, which Unity delivers on the next frame.
        private static object CallBack(string method, string arg)
        {
            var target = s_CallbackObject;
            Engine.s_NextFrame.Add(() =>
            {
                var go = GameObject.Find(target);
                if (go == null) Debug.LogWarning("Android: callback object " + target + " not found for " + method);
                else go.SendMessage(method, arg);
            });
            return null;
        }

        private static AndroidJavaObject PackageInfoOf(string packageName, int flags)
        {
            var info = new AndroidJavaObject(PackageInfo);
            info.Set("packageName", packageName);
            if ((flags & GET_SIGNATURES) != 0) info.Set("signatures", new[] { new AndroidJavaObject(Signature) });
            return info;
        }

        // A device id like ANDROID_ID: stable for this machine and app folder, kept in the persistent folder.
        private static string DeviceId()
        {
            var path = Path.Combine(Application.persistentDataPath, "device_id");
            if (File.Exists(path)) return File.ReadAllText(path).Trim();
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
            var id = new StringBuilder();
            for (int i = 0; i < 15; i++) id.Append(hash[i] % 10);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, id.ToString());
            return id.ToString();
        }

        private static string FreeSpace()
        {
            return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace.ToString();
        }

        // The channel SDK's login, kept as its record (the platform logged in with) in the app's folder. Without a record,
        // Tencent's YSDK (a build for channel 80011049) has the game show its QQ/WeChat choice (CheckLogin), which comes
        // back as ChannelPlatLogin("QQ" or "WX"); the other SDKs' own login screens let the user in at once.
        private static object SdkLogin(string platform)
        {
            var record = SdkRecord();
            if (platform == null && File.Exists(record)) platform = File.ReadAllText(record);
            if (platform == null && BuildChannel() == 80011049) return CallBack("CheckLogin", "");
            platform = platform ?? "SDK";
            File.WriteAllText(record, platform);
            return CallBack("ChannelAccountLogin", ChannelLoginData(platform));
        }

        // The channel the app was built for (its BuildSetting), which the Java side is built with too.
        private static int BuildChannel()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType("Assets.Scripts.Build.BuildSetting");
                if (type != null) return (int)type.GetField("Channel").GetValue(type.GetProperty("Instance").GetValue(null));
            }
            return 0;
        }

        private static string SdkRecord() { return Path.Combine(Application.persistentDataPath, "sdk_login"); }

        // What a channel SDK hands over after its login: the user's id (one per platform) and tokens, under the names each
        // channel uses, and the platform.
        private static string ChannelLoginData(string platform)
        {
            var id = (platform == "SDK" ? "" : platform.ToLowerInvariant()) + DeviceId();
            var keys = new[] { "uid", "playerId", "ssoid", "openid", "umid", "uin", "ts", "playerLevel", "playerSSign",
                "token", "authtoken", "session_id", "code", "session", "paykey", "openkey", "platform", "pf", "pfkey",
                "sid", "gameId", "sessionId", "AccessToken", "access_token", "channel_code", "sdk", "app", "sess",
                "Authorization" };
            var json = new StringBuilder("{");
            foreach (var key in keys) json.Append(json.Length > 1 ? "," : "").Append('"').Append(key).Append("\":\"").Append(key == "platform" ? platform : id).Append('"');
            return json.Append('}').ToString();
        }
    }
}
