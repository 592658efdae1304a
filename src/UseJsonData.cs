/*
 * Runs the client's sign-in pipeline over HTTP: guest, account and channel logins, version and
 * script checks, the server list, game-server login, player entry, character creation and the
 * fetch of player data. Each step sends a request through HttpHelper with a callback. The callback
 * parses the reply with LitJson, checks the "err" field, and then either starts the next step or
 * shows a tip and returns to login. Static headers carry the session, and ResoursePathBack fills
 * the version and path fields that later update steps read. ServerListBack must fill
 * _ServerContext before LoginServer runs, and PlayerEnterBack sets Secret before HmacSha1Sign can
 * run.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Login;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.DllUpdate;
using Assets.Scripts.UI.Tips;
using Assets.Scripts.UI.Base;

public class UseJsonData : MonoBehaviour
{
    public enum roleJsonID
    {
        roleID,
    }

    /// <summary>
    /// Backing field for Instance. Awake claims it for the first component and destroys the
    /// GameObject of any later duplicate.
    /// </summary>
    private static UseJsonData _instance;

    /// <summary>
    /// Headers for GET requests and game-server calls. ResetSession rebuilds it, and PlayerEnter
    /// adds channel keys to it in place.
    /// </summary>
    public static Dictionary<string, string> SessionHeader = new Dictionary<string, string>();
    /// <summary>
    /// Headers for calls made before a session exists; it carries only the JSON content type.
    /// </summary>
    public static readonly Dictionary<string, string> LoginHeader = new Dictionary<string, string>() { { "Content-type", "application/json" } };
    /// <summary>
    /// Session plus JSON content type, for POST bodies. ResetSession makes it as a separate copy,
    /// so keys that PlayerEnter later adds to SessionHeader never appear here.
    /// </summary>
    public static Dictionary<string, string> PostSessionHeader = new Dictionary<string, string>();
    /// <summary>
    /// Write-only; assigning a value rebuilds both session header dictionaries through
    /// ResetSession.
    /// </summary>
    public static string Session
    {
        set
        {
            ResetSession(value);
        }
    }
    /// <summary>
    /// Account status from the guest login reply, cast from the integer in its "status" field.
    /// </summary>
    public static AccountStatus Status = AccountStatus.Default;

    /// <summary>
    /// Key for HmacSha1Sign. It is taken from the decrypted "data" block of the player-enter reply
    /// and stays null until that reply arrives.
    /// </summary>
    public static string Secret;

    /// <summary>
    /// False while a server-list request is pending; ServerListBack sets it true only after it has
    /// parsed the reply.
    /// </summary>
    public bool IsServerConnected;

    /// <summary>
    /// Game version announced by the server. CompareVerSion reads it, and DownLoadNewApk uses it to
    /// name the APK file.
    /// </summary>
    private Version _serverVersion;
    /// <summary>
    /// Version numbers filled from the resource-path reply. _resourceVersion is appended to
    /// resource URLs, and _codeVersion selects the script archive.
    /// </summary>
    private int _codeVersion;
    private int _resourceVersion;
    private int _internalVersion;

    public static bool DebugLogEnable = false;
    public static bool BattleLogEnable = false;
    public static bool _isBackUp = false;

    /// <summary>
    /// Master APK and resource base URLs set by ResoursePathBack; the backup counterparts are
    /// static fields.
    /// </summary>
    private string _apkPath;
    private string _resoursePath;
    public static string BackUpApkPath;
    public static string BackUpResoursePath;

    /// <summary>
    /// Server list built by ServerListBack. The login, enter, init and game-data calls all read its
    /// current server, so it must be set before any of them.
    /// </summary>
    public ServerContext _ServerContext;

    /// <summary>
    /// Lazy accessor: it uses the cached component, otherwise one found in the scene, otherwise a
    /// new GameObject carrying a fresh component.
    /// </summary>
    public static UseJsonData Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null test, so only a field that was never
            // assigned triggers the scene search.
            if (ReferenceEquals(_instance, null))
            {
                _instance = GameObject.FindObjectOfType<UseJsonData>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("UseJsonData");
                    _instance = go.AddComponent<UseJsonData>();
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // The object is marked persistent across scene loads before the duplicate check; a
        // duplicate is destroyed right after anyway.
        DontDestroyOnLoad(gameObject);

        //Ensure that there’s only one instance 
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
        // This line runs even on a duplicate, so every new instance clears DataManager's loaded
        // flag.
        MonoBehaviourSingleton<DataManager>.Instance.IsDataLoaded = false;
    }

    /// <summary>
    /// The dictionary is cleared first so it holds exactly one "session" entry, since Add would
    /// throw if the key remained. The POST headers are then copied from it and get the content
    /// type. For example, session "abc" gives {session: abc} and {session: abc, Content-type:
    /// application/json}.
    /// </summary>
    public static void ResetSession(string session)
    {
        SessionHeader.Clear();
        SessionHeader.Add("session", session);
        Dictionary<string, string> postHeader = new Dictionary<string, string>(SessionHeader);
        postHeader.Add("Content-type", "application/json");
        PostSessionHeader = postHeader;
    }

    #region Guest

    /// <summary>
    /// Starts the guest flow: it shows the wait form, then posts the encrypted device payload with
    /// no session; guestDevice_Back closes the form.
    /// </summary>
    public void StartRequestServer()
    {
        MonoBehaviourSingleton<UIWaitForm>.Instance.ShowWaitForm();
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_Guest, guestDevice_Back, guestDeviceJson(ServerData.ChannelId, ServerData.DeviceCode, ServerData.GuestPassWord), LoginHeader);
    }

    /// <summary>
    /// Serialises the channel, device code, password, app version and payment signatures. It
    /// encrypts that JSON string with RSAControl and returns the result wrapped as {"data": ...} in
    /// UTF-8 bytes.
    /// </summary>
    private byte[] guestDeviceJson(int channelId, string deviceCode, string passWord)
    {
        string jsonSignatures = JsonMapper.ToJson(new DeviceJson()
        {
            channel = channelId,
            deviceCode = deviceCode,
            password = passWord,
            clientVersion = Application.version,
            signatures = MonoBehaviourSingleton<PayControl>.Instance.GetSignAtures()
        });

        RSAJson rsaJson = new RSAJson();
        rsaJson.data = RSAControl.Encrypt(jsonSignatures);

        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(rsaJson));
    }

    /// <summary>
    /// A reply with no "err" key, or with err 0, counts as success. Any non-zero code shows a tip,
    /// logs the reply and returns to the account-login UI.
    /// </summary>
    void guestDevice_Back(string str)
    {
        try
        {
            MonoBehaviourSingleton<UIWaitForm>.Instance.CloseWaitForm();
            JsonData retData = JsonMapper.ToObject(str);
            if (retData.Keys.Contains("err"))
            {
                int errCode = (int)retData["err"];
                if (errCode != 0)
                {
                    // Code 632 gets its own signatures tip; every other non-zero code gets the
                    // generic guest tip.
                    if (errCode == 632)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SIGNATURESERR);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_GUESTERROR);
                    }
                    Debug.LogError("Guest Back Error " + str);
                    MonoBehaviourSingleton<UILoginForm>.Instance.ShowAccountLoginUI(true);
                    return;
                }
            }

            // Setting Session rebuilds the headers before CheckVerSion, whose requests need them.
            // Missing "ret" fields throw and land in the catch below.
            JsonData retJsonData = retData["ret"];
            Session = (string)retJsonData["session"];
            Status = (AccountStatus)(int)retJsonData["status"];
            // The update chain starts only after a successful guest reply.
            ServerData.CheckGuestLogin();
            CheckVerSion();
        }
        catch (Exception ex)
        {
            // Parse failures and missing fields end the same way as a server error: a generic tip
            // and a return to account login.
            Debug.LogError("Guest Back Error " + ex + " Str " + str);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_GUESTERROR);
            MonoBehaviourSingleton<UILoginForm>.Instance.ShowAccountLoginUI(true);
        }
    }

    /// <summary>
    /// The credentials are stored in ServerData before posting, so BindGuestBack can save them on
    /// success. The request uses the session headers.
    /// </summary>
    public void BindGuest(string usename, string password, string phoneNum, long gameID)
    {
        ServerData.UseName = usename;
        ServerData.UsePassWord = password;
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_BindGuest, BindGuestBack, bindGuestJson(usename, password, phoneNum, gameID, Application.version), PostSessionHeader);
    }

    /// <summary>
    /// Builds the encrypted bind payload; a null or empty phone is replaced by a fixed digit string
    /// before serialising.
    /// </summary>
    private byte[] bindGuestJson(string usename, string password, string phoneNum, long id, string version)
    {
        BindAccount bindData = new BindAccount();
        bindData.username = usename;
        bindData.password = password;
        if (string.IsNullOrEmpty(phoneNum))
        {
            phoneNum = "00000000000";
        }
        bindData.phone = phoneNum;
        bindData.id = id;
        bindData.clientVersion = version;

        string jsonString = JsonMapper.ToJson(bindData);
        RSAJson rsaJson = new RSAJson();
        rsaJson.data = RSAControl.Encrypt(jsonString);
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(rsaJson));
    }

    /// <summary>
    /// Both the register form and the main form are looked up before parsing. Either may be absent,
    /// and each null is checked before use.
    /// </summary>
    private void BindGuestBack(string str)
    {
        BaseForm form = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIRegisterForm);

        UIRegister registerForm = null;

        if (form != null)
        {
            registerForm = form as UIRegister;
        }

        BaseForm uiMainForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);

        UIMainForm mainForm = null;

        if (uiMainForm != null)
        {
            mainForm = uiMainForm as UIMainForm;
        }

        try
        {
            JsonData retData = JsonMapper.ToObject(str);
            // err 0 saves the account and updates both forms. A non-zero code picks a tip and
            // clears the register input. A reply with no "err" key is treated as bad input.
            if (retData.Keys.Contains("err"))
            {
                int errCode = (int)retData["err"];
                if (errCode == 0)
                {
                    #region bind success
                    //Save account info 
                    ServerData.AccountHava = true;
                    // Persists the account flag and the credentials stored by BindGuest, so they
                    // are written only after the server accepts the bind.
                    ServerData.UpdateAccountHave(true);
                    ServerData.UpdateUseAccount(ServerData.UseName, ServerData.UsePassWord);
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_One("帐号升级成功", true);
                    if (registerForm != null)
                    {
                        registerForm.ShowSuccess();
                    }
                    if (mainForm != null)
                    {
                        mainForm.UpdateShowBindButton(false);
                    }
                    #endregion
                }
                else
                {
                    Debug.Log("BindGuestBack Error  " + str);
                    // Codes 606 and 618 map to their own tips; any other code gets the default
                    // retry tip.
                    switch (errCode)
                    {
                        case 606:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_ACCOUNTHAVE);
                            break;
                        case 618:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_INPUTERROR);
                            break;
                        default:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_One("帐号升级失败,请重试", false);
                            break;
                    }
                    if (registerForm != null)
                    {
                        //Clear
                        registerForm.ClearInput();
                    }
                }
            }
            else
            {
                Debug.Log("BindGuestBack Error  " + str);
                if (registerForm != null)
                {
                    //Clear
                    registerForm.ClearInput();
                }
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_INPUTERROR);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("BindGuestBack Error  " + str + " Exception:  " + ex);
            // On an exception the register form is hidden as well as cleared, whereas the
            // server-error paths leave it open.
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIRegisterForm);
            if (registerForm != null)
            {
                //Clear
                registerForm.ClearInput();
            }
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_INPUTERROR);
        }
    }


    #endregion

    #region Officl

    /// <summary>
    /// Posts the encrypted login payload with no session; the caller's callback receives the raw
    /// reply.
    /// </summary>
    public void OfficalAccount(string usename, string password, Action<string> back)
    {
        MonoBehaviourSingleton<UIWaitForm>.Instance.ShowWaitForm();
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_Offical, back, loginAccountJsono(usename, password), LoginHeader);
        if (string.IsNullOrEmpty(usename) ||
            string.IsNullOrEmpty(password))
        {
            Debug.LogError("OfficalAccount: usename:" + usename + " password empty:" + string.IsNullOrEmpty(password));
        }
    }

    /// <summary>
    /// Uses the same encryption wrapping as the guest payload, with username, password and payment
    /// signatures.
    /// </summary>
    private byte[] loginAccountJsono(string usename, string password)
    {
        string jsonSignatures = JsonMapper.ToJson(new LoginAccount()
        {
            username = usename,
            password = password,
            signatures = MonoBehaviourSingleton<PayControl>.Instance.GetSignAtures()
        });

        RSAJson rsaJson = new RSAJson();
        rsaJson.data = RSAControl.Encrypt(jsonSignatures);

        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(rsaJson));
    }

    /// <summary>
    /// Registers a new account using the no-session headers; the reply goes straight to the
    /// caller's callback.
    /// </summary>
    public void BindRegAccount(string usename, string password, string phoneNumber, Action<string> back)
    {
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_Register, back, registerAccountJsono(ServerData.ChannelId, usename, password, phoneNumber), LoginHeader);
    }

    /// <summary>
    /// Adds the channel, device code and client version to the credentials. An empty phone gets the
    /// same fixed digit string as the bind payload.
    /// </summary>
    private byte[] registerAccountJsono(int channelId, string usename, string password, string phoneNumber)
    {
        RegisterAccont registerAccount = new RegisterAccont();
        registerAccount.channel = channelId;
        registerAccount.username = usename;
        registerAccount.password = password;
        if (string.IsNullOrEmpty(phoneNumber))
        {
            phoneNumber = "00000000000";
        }
        registerAccount.phone = phoneNumber;
        registerAccount.deviceCode = ServerData.DeviceCode;
        registerAccount.clientVersion = Application.version;

        string jsonSignatures = JsonMapper.ToJson(registerAccount);

        RSAJson rsaJson = new RSAJson();
        rsaJson.data = RSAControl.Encrypt(jsonSignatures);
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(rsaJson));
    }

    #endregion


    #region Channel


    /// <summary>
    /// Channel logins leave body building to ChannelControl, which encodes the channel-specific
    /// content.
    /// </summary>
    public void ChannelAccount(ChannelType channel, JsonData contentJsonData, Action<string> back)
    {
        MonoBehaviourSingleton<UIWaitForm>.Instance.ShowWaitForm();
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_Channel, back, ChannelControl.ChannelContentBytes(channel, contentJsonData), LoginHeader);
    }

    #endregion

    #region Up

    /// <summary>
    /// Entry point of the update chain; every later step up to the server list is started from
    /// callbacks of this one request.
    /// </summary>
    public void CheckVerSion()
    {
        GetResoursePath();
    }

    /// <summary>
    /// GET request with the session headers; the server-data path comes from UrlData.
    /// </summary>
    private void GetResoursePath()
    {
        MonoBehaviourSingleton<UIWaitForm>.Instance.ShowWaitForm();
        HttpHelper.Instance.GetRequest(UrlData.urlRoot + UrlData.GetServerData(), ResoursePathBack, SessionHeader);
    }

    private void ResoursePathBack(string str)
    {
        try
        {
            MonoBehaviourSingleton<UIWaitForm>.Instance.CloseWaitForm();
            JsonData retDataJs = JsonMapper.ToObject(str);

            if (retDataJs.Keys.Contains("err"))
            {
                int errCode = (int)retDataJs["err"];

                if (errCode != 0)
                {
                    Debug.LogWarning(" ResoursePathBack Error: " + str);
                    ErrorCode.ErrorBackLogin(false);
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SESSION_INVALID);
                }
            }


            if (retDataJs.Keys.Contains("ret"))
            {
                JsonData jsonData = retDataJs["ret"];

                // Each block is read only when its key exists, so a reply missing one leaves the
                // earlier value in place.
                if (jsonData.Keys.Contains("apk"))
                {
                    _apkPath = string.Format(UrlData.StringUrlHttp, jsonData["apk"]["master"].ToString());
                    BackUpApkPath = string.Format(UrlData.StringUrlHttp, jsonData["apk"]["backup"].ToString());
                }

                // "resourceVersion" is read before "resource", and the order matters because the
                // backup resource path appends it. For example, version 12 gives backup/12.
                if (jsonData.Keys.Contains("resourceVersion"))
                {
                    _resourceVersion = (int)jsonData["resourceVersion"];
                }

                if (jsonData.Keys.Contains("codeVersion"))
                {
                    _codeVersion = (int)jsonData["codeVersion"];
                }

                if (jsonData.Keys.Contains("apkResourceVersion"))
                {
                }

                if (jsonData.Keys.Contains("resource"))
                {
                    // The master resource path is kept without the version; CompareCodeVersion and
                    // DownLoadResource append "/" and the version themselves.
                    _resoursePath = string.Format(UrlData.StringUrlHttp, jsonData["resource"]["master"].ToString());
                    BackUpResoursePath = string.Format(UrlData.StringUrlHttp, jsonData["resource"]["backup"].ToString()) + "/" + _resourceVersion;
                }

                // Indexing a missing "version" key throws, and the catch turns that into a
                // session-invalid return to login.
                GetVersion(jsonData["version"]);
            }
            else
            {
                ErrorCode.ErrorBackLogin(false);
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SESSION_INVALID);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(" ResoursePathBack Error  : " + str + ex);
            ErrorCode.ErrorBackLogin(false);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SESSION_INVALID);
        }
    }

    /// <summary>
    /// A null or empty version falls back to the local app version, so the comparison then finds no
    /// update. System.Version parses dotted numbers, and a malformed string throws into
    /// ResoursePathBack's catch.
    /// </summary>
    private void GetVersion(JsonData versionJsonData)
    {
        string gameVersion = versionJsonData == null ? string.Empty : versionJsonData.ToString();
        _serverVersion = string.IsNullOrEmpty(gameVersion) ? new Version(Application.version) : new Version(gameVersion);
        CompareVerSion();
    }

    /// <summary>
    /// Versions are compared part by part. Server 1.2.10 against local 1.2.9 counts as newer
    /// because 10 &gt; 9, so the download panel opens and the chain stops here. An equal or older
    /// version continues to the script check.
    /// </summary>
    private void CompareVerSion()
    {
        Version localGameVersion = new Version(Application.version);
        if (_serverVersion > localGameVersion)
        {
            MonoBehaviourSingleton<UILoginForm>.Instance.ShowDownLoadPanel();
        }
        else
        {
            CompareCodeVersion();
        }
    }


    private void CompareCodeVersion()
    {
        // Script updates run only on Android; other platforms go straight to resources.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Example URL: base path, resource version 12, code version 5 and channel id 0 give
            // .../12/data/<platform>/script/Script5.zip. A positive channel id inserts the
            // ChannelType name before the number.
            MonoBehaviourSingleton<ScriptVersionChecker>.Instance.SetServerUrl(_resoursePath + "/" + _resourceVersion + "/data/" + Utility.GetPlatformName() + "/script/Script" + (ServerData.ChannelId > 0 ? ((ChannelType)ServerData.ChannelId).ToString() : string.Empty) + _codeVersion + ".zip");
            // A true result from the checker starts the DLL download; otherwise the chain
            // continues with resources.
            if (MonoBehaviourSingleton<ScriptVersionChecker>.Instance.CompareVersion(_codeVersion))
            {
                MonoBehaviourSingleton<ScriptVersionChecker>.Instance.DownLoadDll(OnScriptDownLoadBack);
            }
            else
            {
                DownLoadResource();
            }
        }
        else
        {
            DownLoadResource();
        }
    }

    /// <summary>
    /// Code 0 opens the code-update panel, code 1 restarts the same download with this callback,
    /// and any other code does nothing.
    /// </summary>
    void OnScriptDownLoadBack(int code)
    {
        switch (code)
        {
            case 0:
                MonoBehaviourSingleton<UILoginForm>.Instance.ShowCodeUpdatePanel();
                break;
            case 1:
                MonoBehaviourSingleton<ScriptVersionChecker>.Instance.DownLoadDll(OnScriptDownLoadBack);
                break;
        }
    }

    /// <summary>
    /// Hands the versioned resource path to DataManager, then requests the server list without
    /// waiting for DataManager.
    /// </summary>
    private void DownLoadResource()
    {
        MonoBehaviourSingleton<DataManager>.Instance.DownloadSetting(_resoursePath + "/" + _resourceVersion);
        GetServerList();
    }

    private void CheckApkMasterOrBackUp()
    {
        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
        try
        {
            //检查master apk
            string[] masterAddress = _apkPath.Split('/');

            System.Net.NetworkInformation.PingReply reply = null;
            reply = pingSender.Send(masterAddress[2]);
            if (reply != null && reply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("Success" + masterAddress[2]);
            }
            else
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("Failed" + masterAddress[2]);
            }
        }
        catch (Exception ex)
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("Failed ex  " + ex);
        }
        finally
        {
            pingSender.Dispose();
        }
    }

    //是否可用
    public void DownLoadNewVersion()
    {
        // Chooses the APK mirror: it starts with the master path and switches to BackUpApkPath
        // when the ping fails, returns no reply or throws.
        bool isMaster = true;
        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
        try
        {
            //检查master apk
            string[] masterAddress = _apkPath.Split('/');
            System.Net.NetworkInformation.PingReply reply = null;
            reply = pingSender.Send(masterAddress[2]);
            if (reply == null || reply.Status != System.Net.NetworkInformation.IPStatus.Success)
            {
                isMaster = false;
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Failed DownLoadNewVersion " + ex);
            isMaster = false;
        }
        finally
        {
            // The ping is disposed in finally, so it is released on every path before the download
            // starts.
            pingSender.Dispose();
        }
        DownLoadNewApk(isMaster ? _apkPath : BackUpApkPath);
    }

    private void DownLoadNewApk(string urlPath)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the downloaded script is deleted before the new APK is fetched.
            MonoBehaviourSingleton<ScriptVersionChecker>.Instance.DeleteScript();
        }
        // The file name is a base name, plus "_" and the channel name when a channel is set, then
        // the server version. With no channel and version 1.3.0 it becomes /<base>1.3.0.apk,
        // appended to the mirror URL.
        string apkName = ServerData.channelType == ChannelType.None ? ("sycq") : (string.Format("sycq_{0}", ServerData.channelType.ToString()));
        string apkNewPath = string.Format("/{0}{1}.apk", apkName, _serverVersion);
        string apkAllPath = string.Format("{0}{1}", urlPath, apkNewPath);

        ChannelUpdate(apkAllPath, apkNewPath);
    }

    /// <summary>
    /// The two listed channels open a store page and quit the app. Every other channel downloads
    /// and installs the APK through an UpdateClient coroutine run on this component.
    /// </summary>
    private void ChannelUpdate(string apkPath, string apkName)
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Vivo:
            case ChannelType.Samsung:
                Application.OpenURL(ChannelUpdatePath(apkPath));
                Application.Quit();
                break;
            default:
                StartCoroutine(MonoBehaviourSingleton<UpdateClient>.Instance.InstallApk(apkPath, apkName));
                break;
        }
    }

    /// <summary>
    /// Store channels get a fixed store address; the default case returns the APK URL unchanged.
    /// </summary>
    private string ChannelUpdatePath(string apkPath)
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Vivo:
                return "http://appstore.vivo.com.cn/appinfo/downloadApkFile?id=2795429";
            case ChannelType.Samsung:
                string packageName = "com.talvevo.darksycq.samsung";
                return string.Format(@"http://apps.samsung.com/appquery/appDetail.as?appId={0}", packageName);
            default:
                return apkPath;
        }
    }
    #endregion

    #region Login

    /// <summary>
    /// ControlVersion 0 leaves out the s parameter. For example, app version 1.0 and channel 3 give
    /// ?v=1.0&amp;c=3, while ControlVersion 2 gives ?s=2&amp;v=1.0&amp;c=3.
    /// </summary>
    private void GetServerList()
    {
        IsServerConnected = false;
        string url;

        if (ServerData.ControlVersion == 0)
        {
            url = string.Format("{0}{1}?v={2}&c={3}", UrlData.urlRoot, UrlData.url_List, Application.version, ServerData.ChannelId);
        }
        else
        {
            url = string.Format("{0}{1}?s={2}&v={3}&c={4}", UrlData.urlRoot, UrlData.url_List, ServerData.ControlVersion, Application.version, ServerData.ChannelId);
        }

        MonoBehaviourSingleton<UIWaitForm>.Instance.ShowWaitForm();
        HttpHelper.Instance.GetRequest(url, ServerListBack, SessionHeader);
    }

    private void ServerListBack(string str)
    {
        try
        {
            MonoBehaviourSingleton<UIWaitForm>.Instance.CloseWaitForm();
            JsonData retData = JsonMapper.ToObject(str);
            // The context is created once and reset on later fetches, so the same object is reused
            // each time.
            if (_ServerContext == null)
            {
                _ServerContext = new ServerContext(retData);
            }
            else
            {
                _ServerContext.Reset(retData);
            }
            IsServerConnected = true;
            MonoBehaviourSingleton<UILoginForm>.Instance.ShowPlayGameUI();
        }
        catch (Exception ex)
        {
            // Any exception from parsing or building the context shows a tip and returns to login,
            // leaving IsServerConnected false.
            Debug.LogError(" Ex : " + ex);
            Debug.LogError(" ServerListBack Error :" + str);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("获取服务器列表失败..");
            ErrorCode.ErrorBackLogin(false);
        }
    }
    #endregion

    #region Account
    /// <summary>
    /// Posts the channel id and package name to the auth-sign path; the reply goes to the caller.
    /// </summary>
    public void GetSamSungLoginParams(string package, Action<string> callBack)
    {
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.GetAuthSign(), callBack, UrlData.AuthSignJson(ServerData.ChannelId, package), LoginHeader);
    }


    #endregion

    #region Player
    /// <summary>
    /// Requires ServerListBack to have filled _ServerContext, because loginJson reads its current
    /// server.
    /// </summary>
    public void LoginServer()
    {
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + UrlData.url_Login, LoginBack, loginJson(), PostSessionHeader);
    }

    private void LoginBack(string str)
    {
        try
        {
            JsonData retData = JsonMapper.ToObject(str);
            // A reply with no "err" key throws here, and the catch handles it like code 601.
            int errCode = (int)retData["err"];
            if (errCode == 0)
            {
                PlayerEnter();
            }
            else
            {
                // Every failure path re-enables PayControl.CANCLICK before showing its tip.
                PayControl.CANCLICK = true;
                Debug.Log("Login Failed " + str);
                switch (errCode)
                {
                    // Codes 612, 614 and 894 share the server-stop tip and stay on the current
                    // screen; code 601 returns to login.
                    case 612:
                    case 614:
                    case 894:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_SERVERSTOP);
                        break;
                    case 601:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
                        ErrorCode.ErrorBackLogin(true);
                        break;
                    default:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
                        Debug.LogError("LoginBack ErrorCode : " + errCode + " Info : " + str);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            PayControl.CANCLICK = true;
            Debug.LogError(" LoginBack Error : " + str + " Exception : " + ex);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
            ErrorCode.ErrorBackLogin(true);
        }
    }

    private byte[] loginJson()
    {
        Login login = new Login();
        // gameId is always 1. As a side effect, the real current id is stored in
        // ServerData.CurrentServerID, which PlayerEnter reads for its server header.
        login.gameId = 1;
        login.serverId = _ServerContext.GetCurrentServer().ServerId;
        login.deviceCode = ServerData.DeviceCode;
        login.clientVersion = Application.version;
        ServerData.CurrentServerID = _ServerContext.GetRealCurrnetId().ToString();
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(login));
    }

    private void PlayerEnter()
    {
        Dictionary<string, string> requestHead;
        // Builds a separate header set with the server id for ConnectServer, leaving SessionHeader
        // without it.
        Dictionary<string, string> postSessionHeater = new Dictionary<string, string>(SessionHeader);
        postSessionHeater.Add("server", ServerData.CurrentServerID);
        requestHead = postSessionHeater;

        ConnectServer.Instance.Reset(_ServerContext.GetCurrentServer().GetServerUrl(), SessionHeader, requestHead);

        // For the listed channel, the login credentials are written into SessionHeader with the
        // indexer, so repeated entries overwrite instead of throwing. They stay until the next
        // ResetSession.
        switch (ServerData.channelType)
        {
            case ChannelType.TencentYybao:
                SessionHeader["channel"] = "80011049";
                SessionHeader["openid"] = ChannelControl.channelLogin.content.openid;
                SessionHeader["openkey"] = ChannelControl.channelLogin.content.paykey;
                SessionHeader["platform"] = ChannelControl.channelLogin.content.platform;
                SessionHeader["pf"] = ChannelControl.channelLogin.content.pf;
                SessionHeader["pfkey"] = ChannelControl.channelLogin.content.pfkey;
                break;
        }

        // The enter request is sent with SessionHeader, including any channel keys just added.
        HttpHelper.Instance.GetRequest(_ServerContext.GetCurrentServer().GetServerUrl() + UrlData.url_Enter, PlayerEnterBack, SessionHeader);
    }

    /// <summary>
    /// Codes 801 and 613 return to login, and other non-zero codes except 894 only log and stop. A
    /// successful reply goes on to read the encrypted secret and the user block.
    /// </summary>
    public void PlayerEnterBack(string str)
    {
        try
        {
            JsonData retData = JsonMapper.ToObject(str);
            if (retData.Keys.Contains("err"))
            {
                int errCode = (int)retData["err"];
                if (errCode != 0)
                {
                    PayControl.CANCLICK = true;
                    Debug.Log("PlayerEnterBack Error errCode :" + str);
                    switch (errCode)
                    {
                        case 801:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
                            ErrorCode.ErrorBackLogin(true);
                            Debug.Log(" Session Error Refresh Login Account ");
                            return;
                        case 894:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SERVERSTOPLOGIN);
                            break;
                        case 613:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_FORBIDDEN);
                            ErrorCode.ErrorBackLogin(true, errCode.ToString());
                            return;
                        default:
                            Debug.Log("Error  Code: " + errCode);
                            return;

                    }
                }
            }

            if (retData.Keys.Contains("data"))
            {
                // The "data" field is RSA-decrypted, and its "secret" is kept in Secret for
                // HmacSha1Sign.
                string encryptedString = retData["data"].ToString();
                JsonData decrypteData = JsonMapper.ToObject(RSAControl.Decrypt(encryptedString));
                Secret = decrypteData["secret"].ToString();
            }

            if (retData.Keys.Contains("ret"))
            {
                JsonData retJsonData = retData["ret"];

                // The whole ret block is stored before "u" is checked, so it is kept even when the
                // user block is absent.
                ServerData.UseEnterJson = retJsonData;
                if (retJsonData.Keys.Contains("u"))
                {
                    JsonData roleData = retJsonData["u"];
                    // Element 2 of the u array is read as the user id through ToJson and
                    // long.Parse, then also passed to BuglyAgent.
                    ServerData.gameUseID = long.Parse(roleData[2].ToJson());
                    BuglyAgent.SetUserId(ServerData.gameUseID.ToString());

                    // If element 1 equals 1, the read-data progress bar is shown and the chain
                    // stops here. Any other value shows the loading bar and fetches game data.
                    if ((int)roleData[1] == 1)
                    {
                        PayControl.CANCLICK = true;
                        MonoBehaviourSingleton<UILoginForm>.Instance.ShowReadDataProgressBar();
                    }
                    else
                    {
                        MonoBehaviourSingleton<UILoginForm>.Instance.ShowProgressBar();
                        GameServerData();
                    }
                }
                else
                {
                    PayControl.CANCLICK = true;
                    Debug.Log("PlayerEnterBack Error :" + str);
                }
            }
            else
            {
                // A reply with no "ret" block returns to login.
                ErrorCode.ErrorBackLogin(true);
                Debug.LogError("PlayerEnterBack Error Not Contains ret Data :" + str);
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
            }
        }
        catch (Exception ex)
        {
            PayControl.CANCLICK = true;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETSERVERERROR);
            Debug.LogError("PlayerEnterBack Error: " + ex + "  Error : " + str);
        }
    }



    /// <summary>
    /// Posts the nickname, career, gender and avatar chosen in ServerData. It needs the session
    /// headers and a current server.
    /// </summary>
    public void PlayerInit()
    {
        HttpHelper.Instance.PostRequest(_ServerContext.GetCurrentServer().GetServerUrl() + UrlData.url_Init, PlayerInitBack, initJson(ServerData.NickName, ServerData.Career, ServerData.Gender, ServerData.Avatar), PostSessionHeader);
    }

    private void PlayerInitBack(string str)
    {
        // The flag is set first, so clicks are re-enabled whatever the result.
        PayControl.CANCLICK = true;
        try
        {
            JsonData retData = JsonMapper.ToObject(str);
            if (retData.Keys.Contains("err"))
            {
                int errCode = (int)retData["err"];
                switch (errCode)
                {
                    // Success saves the nickname and moves on to the game-data fetch, the same
                    // step PlayerEnterBack takes when element 1 is not 1.
                    case 0:
                        MonoBehaviourSingleton<UILoginForm>.Instance.ShowProgressBar();
                        ServerData.UpdateNickName(ServerData.NickName);
                        GameServerData();
                        break;
                    // Codes 804 and 888 only show tips, so the player can try again; code 801
                    // returns to login.
                    case 804:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAMEHAVE);

                        break;
                    case 888:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAME_INVALID);
                        break;
                    case 801:
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SESSION);
                        ErrorCode.ErrorBackLogin(true);
                        break;
                    default:
                        Debug.Log("PlayerInitBack Error " + str);
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_FORMATERROR);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("PlayerInitBack Error " + str + " \n Excepton: " + ex);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_FORMATERROR);
            ErrorCode.ErrorBackLogin(true);
        }
    }

    private byte[] initJson(string Nickname, int Career, int Gender, int Acatar)
    {
        Init init = new Init();
        init.nickname = Nickname;
        init.career = Career;
        init.gender = Gender;
        // The avatar is sent with 10000 subtracted, so 10002 goes out as 2.
        init.avatar = Acatar - 10000;
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(init));
    }

    /// <summary>
    /// GET request for player data; GameServerBack also reschedules it after an 801 reply.
    /// </summary>
    private void GameServerData()
    {
        HttpHelper.Instance.GetRequest(_ServerContext.GetCurrentServer().GetServerUrl() + UrlData.url_Game, GameServerBack, SessionHeader);
    }

    private void GameServerBack(string str)
    {
        try
        {
            // DataManager is reset before the reply is parsed, so old data is cleared even when
            // the request fails.
            MonoBehaviourSingleton<DataManager>.Instance.Reset();
            JsonData retDataJs = JsonMapper.ToObject(str);
            if (retDataJs.Keys.Contains("err"))
            {
                int errCode = (int)retDataJs["err"];
                if (errCode != 0)
                {
                    Debug.Log(" GameServerBack Error " + errCode);
                    if (errCode == 801)
                    {
                        // Invoke finds the method by its name string, so renaming GameServerData
                        // breaks this retry, which fires after 1.5 seconds.
                        Invoke("GameServerData", 1.5f);
                    }
                    else
                    {
                        ErrorCode.ErrorBackLogin(false);
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETSERVERERROR);
                        return;
                    }
                }
            }
            if (retDataJs.Keys.Contains("ret"))
            {
                ReadJson(retDataJs["ret"]);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("GameServerBack Error  Exception : " + ex + " Error InFo:" + str);
            ErrorCode.ErrorBackLogin(false);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETSERVERERROR);
        }
    }

    private void ReadJson(JsonData retData)
    {
        // Stores the player data and raises the finish flag; no method in this class reads either
        // one back.
        ServerData.playerJsonData = retData;
        ServerData.FINISH_READDATA = true;
    }

    #endregion

    #region   Debug

    public void ShowDebug(string url, string str)
    {
    }
    #endregion

    #region  CDkey

    /// <summary>
    /// Payload for code redemption: the player's id and the entered key.
    /// </summary>
    private class CDkeyStruct
    {
        public string uid;
        public string code;
    }

    /// <summary>
    /// Posts the encrypted key with the session headers. The uid comes from gameUseID, which
    /// PlayerEnterBack sets.
    /// </summary>
    public void GetCDKeyComfirm(string key, Action<string> callBack)
    {
        HttpHelper.Instance.PostRequest(UrlData.urlRoot + "/server/code", callBack, GetCDKeyJson(key), PostSessionHeader);
    }

    private byte[] GetCDKeyJson(string key)
    {
        string jsString = JsonMapper.ToJson(new CDkeyStruct() { uid = ServerData.gameUseID.ToString(), code = key });
        RSAJson rsaJson = new RSAJson();
        rsaJson.data = RSAControl.Encrypt(jsString);
        return Encoding.UTF8.GetBytes(JsonMapper.ToJson(rsaJson));
    }
    #endregion

    /// <summary>
    /// Uses Secret as the HMAC-SHA1 key, so PlayerEnterBack must have run first, and a null Secret
    /// makes GetBytes throw. The 20-byte digest becomes 40 lowercase hex characters.
    /// </summary>
    public string HmacSha1Sign(string strOrgData)
    {
        HMACSHA1 hmacsha1 = new HMACSHA1(Encoding.UTF8.GetBytes(Secret));

        byte[] hashData = Encoding.UTF8.GetBytes(strOrgData);
        var tmpArr = hmacsha1.ComputeHash(hashData);
        string szResult = string.Empty;
        string szTemp = string.Empty;

        for (int i = 0; i < tmpArr.Length; i++)
        {
            // Each byte is split into its high and low nibbles. For 0xAF (175): 175/16 = 10 gives
            // 'A' (10-10+0x41), and 175%16 = 15 gives 'F'. So "AF" is added and later lowered to
            // "af".
            long lTemp = tmpArr[i] / 16;
            if (lTemp > 9)
            {
                szTemp = ((char)(lTemp - 10 + 0x41)).ToString();
            }
            else
            {
                szTemp = ((char)(lTemp + 0x30)).ToString();
            }
            lTemp = tmpArr[i] % 16;
            if (lTemp > 9)
            {
                szTemp += ((char)(lTemp - 10 + 0x41)).ToString();
            }
            else
            {
                szTemp += ((char)(lTemp + 0x30)).ToString();
            }
            szResult += szTemp;
        }
        return szResult.ToLower();
    }

    /// <summary>
    /// Wrapper sent by every encrypted request: its data field holds the RSA output of the inner
    /// JSON.
    /// </summary>
    private class RSAJson
    {
        public string data;
    }
    private class DeviceJson
    {
        public int channel;
        public string deviceCode;
        public string password;
        public string clientVersion;
        public string signatures;
    }
    private class BindAccount
    {
        public string username;
        public string password;
        public string phone;
        public long id;
        public string clientVersion;
    }
    private class LoginAccount
    {
        public string username;
        public string password;
        public string signatures;
    }
    private class RegisterAccont
    {
        public int channel;
        public string username;
        public string password;
        public string phone;
        public string deviceCode;
        public string clientVersion;
    }
    /// <summary>
    /// Unencrypted login body, serialised directly by loginJson.
    /// </summary>
    private class Login
    {
        public int gameId;
        public int serverId;
        public string deviceCode;
        public string clientVersion;
    }
    /// <summary>
    /// Character-creation body; initJson has already offset its avatar.
    /// </summary>
    private class Init
    {
        public string nickname;
        public int career;
        public int gender;
        public int avatar;
    }
}
