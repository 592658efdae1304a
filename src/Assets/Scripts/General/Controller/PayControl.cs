/*
 * Bridges the game and the hosting Android activity for start-up, channel login, payment callbacks
 * and device queries. Awake stores the current activity in the static jaro, registers "PayControl"
 * as its callback class and requests the external files path. Start then runs StartGame, which
 * hides the splash (after 3 s for the listed channels) and checks the network, retrying from
 * Update every 3 s while offline. getDeviceID continues into StartAccountLogin, and the public
 * one-string methods such as paySuccess, GetSdAvailableSize and SetScreenTop store or act on
 * values passed in, mostly into static fields read elsewhere.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Channel;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Settings;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Tips;


using Assets.Scripts.UI.PopUp.Set;

public class PayControl : MonoBehaviourSingleton<PayControl>
{
    public static string ExternalFilePath;
    public static long SdCardSize = 0;
    /// <summary>
    /// Shared by every native call in this class; Awake must have run before those calls, except
    /// GetSignAtures, which fetches the activity itself when this is null.
    /// </summary>
    public static AndroidJavaObject jaro;
    /// <summary>
    /// Set only while offline; Update uses it with _checkTime to retry CheckNetWork every 3 seconds
    /// of level time.
    /// </summary>
    private bool _checkNetwork;
    private float _checkTime = 0;
    public static bool CONNECTSERVER_CHECK = false;
    /// <summary>
    /// This class only ever sets it back to true: on a mismatched order, a failure, a cancel, or
    /// cancelling the test pay form.
    /// </summary>
    public static bool CANCLICK;
    public static bool SHOWNOTICE = false;

    [HideInInspector]
    public bool SuccessPop;
    [HideInInspector]
    public string Language;

    public static bool IsDebug = false;

    public static int AndroidScreenTop = 0;

    public static UserPayType UserType;

    public static string PayOrderID = string.Empty;

    private AndroidJavaObject packageManager;

    protected override void Awake()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jaro = jc.GetStatic<AndroidJavaObject>("currentActivity");


        // The public single-string methods below have the shape needed to be called back by this
        // registered class name.
        jaro.Call("setCallbackClass", "PayControl");
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// .NET allows only two concurrent HTTP connections per host by default; 100 lets parallel
		// web requests run instead of queueing.
		ServicePointManager.DefaultConnectionLimit = 100;

        // Only a request; ExternalFilePath stays null until GetExternalFilePath is called with the
        // path.
        RefreshExternalFilePath();
        IsDebug = false;
    }

    private void Start()
    {
        SHOWNOTICE = false;
        _checkNetwork = false;
        CONNECTSERVER_CHECK = false;
        CANCLICK = true;
        
		CheckUrlRoot();
        ServerData.initAccountInfo();
        StartGame();
        // Every other object tagged PayControl is destroyed, so only this instance survives scene
        // loads through DontDestroyOnLoad below.
        var list = GameObject.FindGameObjectsWithTag("PayControl");
        if (list.Length > 0)
        {
            foreach (var o in list)
            {
                if (o != gameObject)
                {
                    DestroyObject(o);
                }
            }
        }
        DontDestroyOnLoad(gameObject);
        GetScreenTop();
    }

    private void Update()
    {
        // Example: offline at 1.0 s sets _checkTime to 1.0; the retry runs at 4.0 s and, if still
        // offline, moves _checkTime to 4.0 for a try at 7.0 s.
        if (_checkNetwork && Time.timeSinceLevelLoad - _checkTime >= 3.0f)
        {
            CheckNetWork();
        }
    }

    private void CheckUrlRoot()
    {
        UrlData.urlRoot = UrlData.UrlWarrior;
	}

	private void StartGame()
    {
        // During an account switch the splash step is skipped and the network check runs at once.
        if (!ServerData.isSwiticAccount)
        {
            switch (ServerData.channelType)
            {
                case ChannelType.Samsung:
                case ChannelType.UC:
                case ChannelType.Qihu360:
				case ChannelType.TencentYybao:
				case ChannelType.TT:
				case ChannelType.QK:
				case ChannelType.Vivo:
				case ChannelType.VivoAd:
				case ChannelType.YiJie:
				case ChannelType.YJHuawei:
			    case ChannelType.GuardQk :
                case ChannelType.GuildChannel:
                case ChannelType.Huawei:
				case ChannelType.Oppo:
			    case ChannelType.Dangle:
				case ChannelType.Mi:
				case ChannelType.Baidu:
				case ChannelType.Nubiya:
			    case ChannelType.Meizu:
					// Invoke finds HideSplash by name, so renaming that method stops the splash
					// closing on these channels.
					Invoke("HideSplash", 3.0f);
                    break;
                default:
                    HideSplash();
                    break;
            }
        }
        else
        {
            CheckNetWork();
        }
    }
	#region 打开隐藏闪屏

	private void HideSplash()
	{
		jaro.Call("onHideSplash");
		CheckNetWork();
	}
	#endregion
	#region 检查语言
	/// <summary>
	/// A saved choice wins; otherwise Chinese system languages give CN and all others EN, and
	/// saving it makes later calls return at the first check.
	/// </summary>
	private void SetLanguage()
    {
        Language = PlayerPrefs.GetString("Language");
        if (!string.IsNullOrEmpty(Language)) return;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                Language = "CN";
                break;
            case SystemLanguage.English:
                Language = "EN";
                break;
            default:
                Language = "EN";
                break;
        }
        PlayerPrefs.SetString("Language",Language);
    }
    #endregion
    #region 检查网络
    private void CheckNetWork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _checkNetwork = true;
            _checkTime = Time.timeSinceLevelLoad;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETWORKERROR);
        }
        else
        {
            // Clearing the flag stops Update from retrying once the network is back.
            _checkNetwork = false;
            jaro.Call("GetPhoneDevice");
        }
    }
    #endregion
    #region 重启本应用

    public void RestartApplication()
    {
        jaro.Call("RestartApplication");
    }
	#endregion
	#region 获取DEVICEID
	/// <summary>
	/// An empty id falls back to the last 15 characters of Unity's device identifier; a
	/// 40-character identifier yields characters 25 to 39. The result fills both device fields
	/// before login starts.
	/// </summary>
	public void getDeviceID(string id)
    {
        var deviceID = id;
        if (string.IsNullOrEmpty(deviceID))
        {
            try
            {
                string uid = SystemInfo.deviceUniqueIdentifier;
                if (uid.Length >= 15)
                {
                    deviceID = uid.Substring(uid.Length - 15, 15);
                }
                else
                {
                    for (int i = 0; i < 15 - uid.Length; i++)
                    {
                        deviceID += UnityEngine.Random.Range(0, 9);
                    }
                }
            }
            catch (Exception ex)
            {
                for (int i = 0; i < 15; i++)
                {
                    deviceID = UnityEngine.Random.Range(0, 9).ToString();
                }
            }
        }
        ServerData.UpdateDeviceData(deviceID, deviceID);
        StartAccountLogin();
    }

    /// <summary>
    /// SDK channels log in through the activity, Baidu and QK call IsLogin, and the remaining
    /// listed channels use the account stored in ServerData; unlisted types do nothing.
    /// </summary>
    private void StartAccountLogin()
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Huawei:
		    case ChannelType.Samsung:
    		case ChannelType.UC:
			case ChannelType.Qihu360:
			case ChannelType.TencentYybao:
			case ChannelType.TT:
			case ChannelType.Vivo:
			case ChannelType.VivoAd:
				case ChannelType.YiJie:
			case ChannelType.YJHuawei:
			case ChannelType.GuildChannel:
			case ChannelType.Oppo:
			case ChannelType.Dangle:
			case ChannelType.Mi:
			case ChannelType.Nubiya:
			case ChannelType.Meizu:
				jaro.Call("ChannelLogin");
                break;
            case ChannelType.GuardQk:
                // GuardQk skips the SDK login while an account switch is in progress.
                if (!ServerData.isSwiticAccount)
                {
                    jaro.Call("ChannelLogin");
                }
                break;
            case ChannelType.Baidu:
			case ChannelType.QK:
				jaro.Call("IsLogin");
			    break;
		    case ChannelType.None:
            case ChannelType.Other1:
            case ChannelType.ChannelCt:
            case ChannelType.GuardAliWx:
			case ChannelType.Ztezx:
			case ChannelType.Preloaded:
				// Auto-login needs both a saved user name and the account flag; the saved name and
				// password go to the server with UILoginForm's check as callback. Otherwise the
				// account is marked absent and StartRequestServer runs instead.
				if (!string.IsNullOrEmpty(ServerData.UseName) && ServerData.AccountHava)
                {
                    ServerData.UpdateAccountHave(true);
                    ServerData.FIRST_LOGIN = false;
                    CONNECTSERVER_CHECK = true;
                    UseJsonData.Instance.OfficalAccount(ServerData.UseName, ServerData.UsePassWord, MonoBehaviourSingleton<UILoginForm>.Instance.CheckAccountLogin);
                }
                else
                {
                    ServerData.UpdateAccountHave(false);
                    UseJsonData.Instance.StartRequestServer();
                }
                break;
        }
    }
	#endregion
	#region 官方账户验证

	public void ChannelAccountLogin(string channelData)
    {
        ServerData.FIRST_LOGIN = true;
        // LitJson throws on text that is not valid JSON, and nothing here catches it.
        var jsonData = JsonMapper.ToObject(channelData);
        UseJsonData.Instance.ChannelAccount(ServerData.channelType, jsonData, MonoBehaviourSingleton<UILoginForm>.Instance.CheckChannelLogin);
    }
	#endregion
	#region 检查角色创建面板
	public void CheckLogin(string state)
    {
        MonoBehaviourSingleton<UILoginForm>.Instance.ShowChannelAccountTip();
        // An empty state only shows the account tip; LogoutOfGame uses this by passing
        // string.Empty.
        if (!string.IsNullOrEmpty(state)) ChannelControl.CheckLoginErrorTip(state);
    }
    #endregion
    #region 切换账户
    /// <summary>
    /// Unlike StartAccountLogin, Baidu and QK rerun ChannelLogin here, and TencentYybao is not
    /// included.
    /// </summary>
    public void RefreshChannelLogin()
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Huawei:
		    case ChannelType.Samsung:
    		case ChannelType.UC:
            case ChannelType.Qihu360:
		    case ChannelType.TT:
			case ChannelType.QK:
			case ChannelType.Vivo:
			case ChannelType.VivoAd:
				case ChannelType.YiJie:
			case ChannelType.YJHuawei:
                case ChannelType.GuardQk:
                case ChannelType.GuildChannel:
			case ChannelType.Oppo:
			case ChannelType.Dangle:
			case ChannelType.Mi:
		    case ChannelType.Baidu:
			case ChannelType.Nubiya:
			case ChannelType.Meizu:
				jaro.Call("ChannelLogin");
                break;
        }
    }
    #endregion
    #region 重启SDK
    /// <summary>
    /// Only TencentYybao forwards the platform string; Huawei and all other channels do nothing.
    /// </summary>
    public void ReChannelLogin(string plat)
    {
        switch (ServerData.channelType)
        {
            case ChannelType.Huawei:
                break;
            case ChannelType.TencentYybao:
                jaro.Call("ChannelPlatLogin", plat);
                break;
        }
    }
    #endregion
    #region 得到SdCard
    public void RefreshSdCardSize()
    {
        jaro.Call("getSdAvailableSize");
    }

    public void GetSdAvailableSize(string size)
    {
        // long.Parse throws on empty or non-numeric text, leaving the previous size.
        SdCardSize = long.Parse(size);
    }
    #endregion
    #region 得到FilesPath
    public void RefreshExternalFilePath()
    {
        jaro.Call("GetExternalFilePath");
    }

    public void GetExternalFilePath(string path)
    {
        ExternalFilePath = path;
    }
    #endregion
    #region 退出游戏
    public void LogoutOfGame(string value)
    {
        // value is not read; the branch depends only on whether the player is in game.
        if (ErrorCode.IsInGame())
        {
            ErrorCode.OutOfGame();
        }
        else
        { 
            CheckLogin(string.Empty);
        }
    }

    public void YsdkLogOutGame()
    {
        jaro.Call("ChannelLogOut");
    }

    public void ExitGameSendData(string message)
    {

    }
    #endregion
    #region Yybao
    public void TencentLogout()
    {
        jaro.Call("letUserLogout");
    }
	#endregion
	#region 三星
	public void GetSamSungSign(string packageName)
	{
		UseJsonData.Instance.GetSamSungLoginParams(packageName, OnSamSungLoginBack);

	}
	public void OnSamSungLoginBack(string str)
	{
		try
		{
			var loginJson = LitJson.JsonMapper.ToObject(str);
			var ret = loginJson["ret"].ToString();
			// ret reaches the SDK before err is checked, so a reply carrying err still starts the
			// login and err is only logged.
			jaro.Call("SamSungBeginLogin", ret);
			if (loginJson.Keys.Contains("err"))
			{
				var retValue = (int)loginJson["err"];
				Debug.LogError(" OnSamSungLoginBack Error: " + retValue);
			}
		}
		catch (Exception)
		{
			// A parse failure or a missing ret key ends here with the login-failed tip.
			MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
		}
	}

	#endregion
	#region 粘帖板
	public void CopyTextToClipboard(string text, string tipString)
	{
        jaro.Call("copyTextToClipboard", text, tipString);
    }

    public void GetPastTextFromClpboard()
    {
        jaro.Call("pastTextFromClipboard");
    }

	public void GetPastText(string text)
	{
        var setForm = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UISetForm) as UISetForm;
        if (setForm!=null)
        {
            setForm.InputCdKey(text);
        }
    }

	#endregion
	#region 屏幕缩放比
	private void GetScreenTop()
	{
		AndroidScreenTop = 0;
	}
	public void SetScreenTop(string size)
	{
		// int.Parse throws on non-numeric text; GetScreenTop resets this to 0 during Start.
		AndroidScreenTop = int.Parse(size);
	}
	#endregion
	#region 支付成功
	public void paySuccess(string orderId)
    {
        // Only an id equal to PayOrderID starts the result check; a mismatch is logged and
        // clicking re-enabled.
        if (orderId.Equals(PayOrderID))
        {
            StartCoroutine(CheckPayStay(5f));
        }
        else
        {
            Debug.LogError(" OrderID : " + orderId + " PayOrderId : " + PayOrderID);
            CANCLICK = true;
        }
    }

    /// <summary>
    /// Waits the delay plus one frame, then checks PayOrderID as it stands at that moment rather
    /// than the id given to paySuccess.
    /// </summary>
    IEnumerator CheckPayStay(float dlayTime)
    {
        yield return new WaitForSeconds(dlayTime);
        yield return null;
        MonoBehaviourSingleton<PayResault>.Instance.CheckPayResault(PayOrderID);
    }
    #endregion
    #region 支付失败
    public void payFailed(string orderId)
	{
		CANCLICK = true;
	}
#endregion
#region 支付取消
	public void payCancel(string orderId)
	{
		CANCLICK = true;
	}

#endregion
#region 匹配支付通道
	public void GoToPay(JsonData payJsonData, string payName, PayChannelType payChannelType = PayChannelType.None)
	{
        MonoBehaviourSingleton<ChannelPayControl>.Instance.CheckChannelPay(payJsonData, payName, payChannelType);
	}
#endregion

#region 测试服白名单检查
	public void CheckPayForUseType(PayType type, int payLevel, Action<int, JsonData> back, string tipString, int priceAmount = 0, PayChannelType payChannelType = PayChannelType.None)
	{
		#region 充值补偿返利

		// Any positive amount switches ChannelPayControl into beta-pay mode, and the amount
		// travels with the pay request.
		int betaPay = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.CheckBetaPayAmount();

		ChannelPayControl.IsBetaPay = betaPay > 0;

		#endregion
		switch (UserType)
		{
			case UserPayType.WightList:
			    
				// White-listed users confirm through the test form: confirm sends the pay request,
				// cancel re-enables clicking.
				MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.TestPayForm, tipString, new Action(() =>
				{
                        ConnectServer.Instance.GetPayPay((int)type, payLevel, betaPay, back, payChannelType);
				}), new Action(() =>
				{
					CANCLICK = true;
				}));
                break;
            default:
                // Beta players confirm through UIBetaPlayerConfirm first; everyone else requests
                // payment at once.
                if (ChannelPayControl.IsBetaPay)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIBetaPlayerConfirm, type, payLevel, priceAmount, back);
                }
                else
                {
                    ConnectServer.Instance.GetPayPay((int)type, payLevel, betaPay, back, payChannelType);
                }

			    break;
		}
	}
#endregion
	//获取签名
	public string GetSignAtures()
	{
		if (jaro == null)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jaro = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		// The package manager is cached after the first call.
		if (packageManager == null)
		{
		    packageManager = jaro.Call<AndroidJavaObject>("getPackageManager");
		}
		int GET_SIGNATURES = packageManager.GetStatic<int>("GET_SIGNATURES");

		string packageName = Application.identifier;
		AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);

		AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");

		// Only the first signature is hashed; no signatures or empty bytes give string.Empty.
		byte[] v = (signatures != null && signatures.Length > 0) ? signatures[0].Call<byte[]>("toByteArray") : null;
		if (v != null && v.Length > 0 )
		{
			return Md5Sum(v);
		}
		return string.Empty;
	}

	private string Md5Sum(byte[] input)
	{
		System.Security.Cryptography.MD5 hash = System.Security.Cryptography.MD5.Create();
		byte[] result = hash.ComputeHash(input);
		StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0;i < result.Length;i++)
		{
			// x2 writes two lowercase hex digits per byte, so byte 10 becomes 0a and the 16-byte
			// MD5 becomes 32 characters.
			sb.Append(result[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
