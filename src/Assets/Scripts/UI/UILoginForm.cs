/*
 * Runs the login scene's UI: it shows one panel at a time (account login, registration, server
 * entry, role creation, progress bar, update and channel panels) by hiding every child but the
 * first through ReseatUI and then enabling the one it needs. Input is checked locally before calls
 * go to UseJsonData, whose HTTP replies come back to the callbacks here as LitJson objects with
 * "err" and "ret" keys; a good reply stores the session and status and continues with
 * CheckVerSion. Update polls the ReadData and LoadScence flags to move a progress bar against
 * DataManager state, and loads scene 1 once the data and ServerData.FINISH_READDATA are both
 * ready. The static PayControl.CANCLICK is shared with other classes and works as a click lock
 * that several handlers close and reopen.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Build;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.NetWork;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Event;
using Assets.Scripts.UI.Login;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp;
using Assets.Scripts.UI.Tips;
using LitJson;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

class UILoginForm : MonoBehaviourSingleton<UILoginForm>
{
    private LoginState _currentState;
    private Transform loginTrans;
    public Text VersionText;
    public GameObject VersionInFo;

    /// <summary>
    /// Index into the current role's ShowSuitID, ShowWeaponID and ShowWingID arrays that picks the
    /// displayed suit; ShowSelectRoleUI sets it to 2 and the "Toggle" click sets it to that
    /// toggle's sibling index.
    /// </summary>
    private int SuitID = 1;

    public Transform PlayGameUI;

    [Space(5)]
    public Transform AccountLoginUI;
    public InputField Text_UseName;
    public InputField Text_UsePassWord;

    [Space(5)]
    public Transform RegistereUI;
    public InputField RegisterName;
    public InputField EnterPass;
    public InputField ConfirmPass;
    public InputField TelPhoneNumber;

    [Space(5)]
    public Transform SelectRoleUI;
    public InputField NickName;

    [Space(10)]
    public GameObject ModeCamera;

    //公网入口
    [Space(10)]
    public GameObject TunnelPanel;
    [Space(10)]
    public InputField TunnelInput;
    [Space(10)]
    public GameObject TunnelBtn;

    //进度条
    [Space(10)]
    public Transform ProgressBar;
    public Slider ProgressSlider;
    [SerializeField]
    private Text progressValue;
    [SerializeField]
    private Text progressTip;
    /// <summary>
    /// Fill rate of the progress slider per second; every bar starts at 0.15, and once loading is
    /// done it grows by 0.05 each frame so the bar speeds up to finish.
    /// </summary>
    float progressSpeed = 0.15f;

    /// <summary>
    /// Progress lives in the slider itself: reads and writes go straight to ProgressSlider.value,
    /// which Unity clamps to the slider's minimum and maximum.
    /// </summary>
    private float fillAmout
    {
        get
        {
            return ProgressSlider.value;
        }
        set
        {
            ProgressSlider.value = value;
        }
    }

    //Show
    [Space(10)]
    public Transform EquipList;
    public Transform SelectHeroList;
    public Text[] SuitNameList;
    public Image[] SuitIconList;
    public Image[] RoleIconList;

    [Header("正常账户")]
    [SerializeField]
    private GameObject NormalAccount;
    public Text AccountName;
    public Text RigisterAccountTip;

    [Header("退出")]
    public Transform ExitParent;

    /// <summary>
    /// Created on the first Escape press by ShowExit and reused afterwards.
    /// </summary>
    private Transform ExitUI;

    [Header("公告")]
    [SerializeField]
    private GameObject uiLoginNoticeGameObject;

    private LoginRndName1Config name1Config;
    private LoginRndName2Config name2Config;

    /// <summary>
    /// Holds Time.timeSinceLevelLoad from the moment a waiting bar first reached full; values below
    /// 0.01 mean the timer has not started, and FialedDownLoadData sets it back to 0.
    /// </summary>
    private float _checkOverTime = 0;

    /// <summary>
    /// Model id of the last request in ShowMode; it starts at -1 so the first request always goes
    /// through.
    /// </summary>
    private int _suitId = -1;

    #region 选服
    [Header("选服")]
    [Space(10)]
    [SerializeField]
    private ServerPanel _serverPanel;
    [SerializeField]
    private ServerInfoItem _currentServerInfoItem;
    [SerializeField]
    private Sprite[] _serverStatusSprites;
    #endregion

    #region 版本更新
    [Header("版本更新")]
    [SerializeField]
    private GameObject _updateVersionPanel;
    #endregion

    #region 渠道登录
    [Header("代码更新")]
    [SerializeField]
    private GameObject _codeUpdatePanel;
    [Header("渠道登录提示")]
    [SerializeField]
    private GameObject _channelAccountTip;
    [SerializeField]
    private GameObject _normalLogin;
    [SerializeField]
    private GameObject _tencentLogin;

    #endregion

    #region 读取数据
    /// <summary>
    /// Polled every frame by Update; each flag is true only while its own progress bar is running,
    /// and a timeout clears both.
    /// </summary>
    bool ReadData = false;
    bool LoadScence = false;
    #endregion

    /// <summary>
    /// id must be a valid index into the inspector-assigned _serverStatusSprites array, or the
    /// access throws IndexOutOfRangeException.
    /// </summary>
    public Sprite GetStatusSprite(int id)
    {
        return _serverStatusSprites[id];
    }


    // Use this for initialization
    void Start()
    {
        // Caches the transform and clears both progress flags and the timeout timer, then shows
        // the version and initialises BuglyAgent with the id from BuildSetting.
        loginTrans = transform;
        LoadScence = false;
        ReadData = false;
        progressSpeed = 0.15f;
        _checkOverTime = 0;
        ShowVersion();
        BuglyAgent.InitWithAppId(BuildSetting.Instance.BuglyId);
        BuglyAgent.EnableExceptionHandler();
    }

    void ShowVersion()
    {
        // VersionInFo is hidden for channel ids None and Other1 and shown for every other channel
        // id.
        switch ((ChannelType)ServerData.ChannelId)
        {
            case ChannelType.None:
            case ChannelType.Other1:
                VersionInFo.SetActive(false);
                break;
            default:
                VersionInFo.SetActive(true);
                break;
        }
        // Joins GameConst.StringAppVersion, Application.version and the literal 68 in parentheses,
        // so version "1.2.0" ends up as "1.2.0(68)" after the prefix.
        VersionText.text = string.Format("{0}{1}({2})", GameConst.StringAppVersion, Application.version, 68);
    }

    /// <summary>
    /// 重置UI显示
    /// </summary>
    public void ReseatUI()
    {
        // The loop starts at child 1, so child 0 keeps its state while every other panel is
        // hidden; it also turns off the first Camera under ModeCamera and throws if there is none.
        if (loginTrans == null)
        {
            loginTrans = this.transform;
        }
        for (int i = 1; i < loginTrans.childCount; i++)
        {
            loginTrans.GetChild(i).gameObject.SetActive(false);
        }
        ModeCamera.GetComponentInChildren<Camera>().enabled = false;
    }

    #region 读取数据进度条
    public void ShowReadDataProgressBar()
    {
        // If DataManager is already initialised, the bar is skipped and role selection opens at
        // once; otherwise the ReadData bar starts at 0 for CheckReadData to advance.
        if (DataManager.Instance.IsInitial)
        {
            DataManager.Instance.LoadFormsData();
            ShowSelectRoleUI();
        }
        else
        {
            ReseatUI();
            progressSpeed = 0.15f;
            progressTip.text = GameConst.StringCheckAccount;
            fillAmout = 0;
            ProgressBar.gameObject.SetActive(true);
            ReadData = true;
        }
    }

    void CheckReadData()
    {
        // While data is not initialised the bar fills at half speed, 0.15 × 0.5 = 0.075 per
        // second, so it reaches full after about 13.3 s, and only then does CheckDownLoadOverTime
        // start its 20 s timer. Once data is ready the bar runs at full speed and the speed grows
        // by 0.05 per frame, so at 60 fps it is 3.15 after one second. It loads the forms and
        // opens role selection only when the bar is full.
        if (ReadData)
        {
            if (!DataManager.Instance.IsInitial)
            {
                fillAmout += Time.deltaTime * progressSpeed * 0.5f;
                //检查当前状态
                CheckDownLoadOverTime(fillAmout, true);
            }
            else
            {
                fillAmout += Time.deltaTime * progressSpeed;
                if (fillAmout >= 1.0f)
                {
                    ReadData = false;
                    DataManager.Instance.LoadFormsData();
                    ShowSelectRoleUI();
                }
                else
                {
                    progressSpeed += 0.05f;
                }
            }
            // Truncates to one decimal of percent and then drops it: 0.4567 × 1000 = 456, 456 / 10
            // = 45, giving "45%"; a full bar gives "100%".
            progressValue.text = ((int)(fillAmout * 1000) / 10).ToString() + "%";
        }
    }
    #endregion

    #region 加载场景进度条
    /// <summary>
    /// Starts the scene-loading bar that CheckLoadScence drives, and clears
    /// DataManager.IsDataLoaded before the load begins.
    /// </summary>
    public void ShowProgressBar()
    {
        ReseatUI();
        progressSpeed = 0.15f;
        progressTip.text = GameConst.StringLoadRes;
        fillAmout = 0;
        ProgressBar.gameObject.SetActive(true);
        LoadScence = true;
        DataManager.Instance.IsDataLoaded = false;
    }

    void CheckLoadScence()
    {
        if (LoadScence)
        {
            // While data is still downloading, the bar creeps at half speed with no timeout check.
            if (DataManager.Instance.IsDownLoadingData)
            {
                fillAmout += Time.deltaTime * progressSpeed * 0.5f;
            }
            else
            {
                fillAmout += Time.deltaTime * progressSpeed;
                if (DataManager.Instance.IsInitial)
                {
                    // A failed initialisation only ends through the timeout, which starts once the
                    // bar is full.
                    if (DataManager.Instance.InitialFailed)
                    {
                        CheckDownLoadOverTime(fillAmout, true);
                    }
                    else
                    {
                        if (fillAmout >= 1.0f)
                        {
                            // The scene switch needs initialised data with no failure, a full bar
                            // and ServerData.FINISH_READDATA. The flags are cleared and the click
                            // lock reopened before the player JSON is loaded and scene 1 starts
                            // loading. LoadScence is then cleared so this block runs only once.
                            if (ServerData.FINISH_READDATA)
                            {
                                ServerData.FINISH_READDATA = false;
                                PayControl.CANCLICK = true;
                                DataManager.Instance.LoadData(ServerData.playerJsonData);
                                SceneManager.LoadSceneAsync(1);
                                LoadScence = false;
                            }
                        }
                        else
                        {
                            // The bar speeds up only after the player data is finished, so it can
                            // sit full at 100% until FINISH_READDATA turns true.
                            if (ServerData.FINISH_READDATA)
                            {
                                progressSpeed += 0.05f;
                            }
                        }
                    }
                }
            }
            progressValue.text = ((int)(fillAmout * 1000) / 10).ToString() + "%";
        }
    }

    #endregion

    /// <summary>
    /// Does nothing below a full bar. The first full call records the time and changes the tip;
    /// later calls fail once 20 s have passed, so a bar full at 30 s fails on the first frame at or
    /// after 50 s. isInitData only chooses the log text, and both callers here pass true.
    /// </summary>
    void CheckDownLoadOverTime(float progress, bool isInitData)
    {
        if (progress < 1.0f)
        {
            return;
        }
        if (_checkOverTime < 0.01f)
        {
            _checkOverTime = Time.timeSinceLevelLoad;
            progressTip.text = "正在努力加载中...请稍后...";
        }
        else
        {
            if (Time.timeSinceLevelLoad - _checkOverTime >= 20)
            {
                Debug.LogError("OverTime Error: " + (Time.timeSinceLevelLoad - _checkOverTime) + " " + (isInitData ? "Failed Initial data !" : "Failed Download data !"));
                FialedDownLoadData();
            }
        }
    }

    /// <summary>
    /// Stops both bars, sets UseJsonData._isBackUp (the local backup restore, per the comment),
    /// shows the download error tip and resets the timer so the next bar times out from fresh, then
    /// goes back to the login panels.
    /// </summary>
    private void FialedDownLoadData()
    {
        LoadScence = false;
        ReadData = false;
        //恢复本地备份数据
        UseJsonData._isBackUp = true;
        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_DOWNFILEERROR);
        UseJsonData._isBackUp = true;
        LoadScence = false;
        _checkOverTime = 0;
        BackLoginUI();
    }

    // Update is called once per frame
    void Update()
    {
        // Both progress checks run every frame, whatever state they are in; Escape, which is also
        // what Unity reports for the Android back key, opens the exit flow.
        CheckReadData();
        CheckLoadScence();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowExit();
        }
    }

    /// <summary>
    /// Clears FINISH_READDATA and reopens the click lock so a new attempt starts unlocked. Channel
    /// accounts go back through PayControl.CheckLogin, and other accounts go to the login form
    /// filled with saved credentials.
    /// </summary>
    void BackLoginUI()
    {
        ServerData.FINISH_READDATA = false;
        PayControl.CANCLICK = true;
        ReseatUI();
        if (ChannelControl.IsChannelAccount())
        {
            //渠道验证
            //显示渠道选择界面
            MonoBehaviourSingleton<PayControl>.Instance.CheckLogin("err");
        }
        else
        {
            //显示账户登录界面
            ShowAccountLoginUI(true);
        }
    }

    /// <summary>
    /// A channel exit, when required, takes over completely. Otherwise UIExitForm is loaded from
    /// Resources once and its Close and Confirm children are wired to OnClick, which acts only
    /// while PayControl.CANCLICK is true. ExitParent's Canvas is enabled each time.
    /// </summary>
    void ShowExit()
    {
        //渠道退出.
        if (ChannelControl.IsNeedChannelExit())
        {
            ChannelControl.ShowChannelExit();
            return;
        }
        else
        {
            if (ExitUI == null)
            {
                ExitUI = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIExitForm"), ExitParent).transform;
                ExitUI.localPosition = GameConst.Vector3Zero;
                ExitUI.localScale = GameConst.Vector3One;
                ExitUI.GetComponent<UIExitForm>().enabled = true;
                UIExitForm UI_Exit = ExitUI.GetComponent<UIExitForm>();
                UI_Exit.InitUI();
                EventTriggerListener.Get(ExitUI.Find("Close").gameObject).OnClick = OnClick;
                EventTriggerListener.Get(ExitUI.Find("Confirm").gameObject).OnClick = OnClick;
            }
            else
            {
                ExitUI.gameObject.SetActive(true);
            }
            ExitParent.GetComponent<Canvas>().enabled = true;
        }
    }

    #region 进入选服界面
    /// <summary>
    /// Server entry screen. It marks the state as logged in, shows the chosen server and sets the
    /// agreement toggle from ServerData.Agreement. For non-channel accounts it shows the saved name
    /// only when UseName is non-empty and AccountHava is true; otherwise it shows the guest label
    /// with a register prompt.
    /// </summary>
    public void ShowPlayGameUI()
    {
        _currentState = LoginState.Logined;
        ReseatUI();
        PlayGameUI.gameObject.SetActive(true);
        RefreshCurrentServer();
        _agreemenToggle_play.isOn = ServerData.Agreement;
        if (ChannelControl.IsChannelAccount())
        {
            //渠道验证
            CheckAccount(true);
        }
        else
        {
            //账户
            CheckAccount(false);
            //显示账户名,先验证账户名，若账户不存在  则是游客
            if (!string.IsNullOrEmpty(ServerData.UseName) && ServerData.AccountHava)
            {
                AccountName.text = string.Format(GameConst.StringAccountName, ServerData.UseName);
                RigisterAccountTip.text = GameConst.StringSwitchAccount;
            }
            else
            {
                //游客
                AccountName.text = string.Format(GameConst.StringAccountName, GameConst.StringGuestAccount);
                RigisterAccountTip.text = GameConst.StringRegisterAccount;
            }
        }

        ShowNoticeUI();

        //初始化公网入口UI
        ShowTunnelPanel(false);
        // The tunnel panel always starts hidden, and its button is shown only for accounts with
        // WhiteList status.
        TunnelBtn.SetActive(UseJsonData.Status == AccountStatus.WhiteList);
    }

    /// <summary>
    /// Shows or hides the tunnel panel and clears the input whenever it is shown; the overload
    /// without an argument toggles it and keeps the text.
    /// </summary>
    void ShowTunnelPanel(bool value)
    {
        TunnelPanel.SetActive(value);
        if (value)
        {
            TunnelInput.text = string.Empty;
        }
    }
    //公网入口按钮响应
    public void OnTunnelBtnClick()
    {
        // Puts the typed text into UrlData.url_tunnel and sends a GET with the session header;
        // empty input shows a tip instead.
        if (!string.IsNullOrEmpty(TunnelInput.text))
        {
            HttpHelper.Instance.GetRequest(UrlData.urlRoot + string.Format(UrlData.url_tunnel, TunnelInput.text), ServerTunnelBack, UseJsonData.SessionHeader);
            return;
        }
        MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringInputNotEmpty);
    }

    public void ShowTunnelPanel()
    {
        TunnelPanel.SetActive(!TunnelPanel.activeSelf);
    }

    /// <summary>
    /// A missing "err" counts as 0, and success also needs "ret". It then replaces the session,
    /// status and channel data, sets AccountHava from "guest" == 1 and continues with CheckVerSion,
    /// as the login callbacks do. Parse and cast exceptions reach the caller, because the catch
    /// rethrows them.
    /// </summary>
    void ServerTunnelBack(string str)
    {
        JsonData backJson = JsonMapper.ToObject(str);
        int err = 0;
        if (backJson.Keys.Contains("err"))
        {
            err = (int)backJson["err"];
        }
        if (err == 0 && backJson.Keys.Contains("ret"))
        {
            try
            {
                JsonData jsonAccount = backJson["ret"];
                UseJsonData.Session = (string)jsonAccount["session"];
                UseJsonData.Status = (AccountStatus)(int)jsonAccount["status"];
                ChannelControl.SetChannelData((int)jsonAccount["channel"], (string)jsonAccount["sdkId"], (string)jsonAccount["sdkName"]);
                ServerData.AccountHava = ((int)jsonAccount["guest"] == 1);
                PayControl.CONNECTSERVER_CHECK = false;
                UseJsonData.Instance.CheckVerSion();
                MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTunnelSuccess);
            }
            catch (Exception)
            {
                throw;
            }
        }
        else
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(GameConst.StringTunnelFail);
        }
    }

    /// <summary>
    /// The normal-account block (name and switch prompt) is shown only for non-channel accounts.
    /// </summary>
    void CheckAccount(bool isChannel)
    {
        NormalAccount.SetActive(!isChannel);
    }

    void RefreshCurrentServer()
    {
        // Redraws the current server entry from what UseJsonData's server context reports as
        // current.
        _currentServerInfoItem.Init(UseJsonData.Instance._ServerContext.GetCurrentServer());
    }

    public void ChangeServerPage(int zoneIndex, int pageIndex)
    {
        _serverPanel.OnPageChange(zoneIndex, pageIndex);
    }

    public void ChangeServerZone(int zoneIndex)
    {
        _serverPanel.OnZoneChange(zoneIndex);
    }

    /// <summary>
    /// Closes the server list, records the choice, redraws the entry and shows PlayGameUI again,
    /// which ShowServerList had hidden through ReseatUI.
    /// </summary>
    public void ChangeCurrentServer(ServerInfo serverInfo)
    {
        _serverPanel.Close();
        _serverPanel.gameObject.SetActive(false);
        UseJsonData.Instance._ServerContext.SetChooseServer(serverInfo);
        RefreshCurrentServer();
        PlayGameUI.gameObject.SetActive(true);
    }
    #endregion

    #region 账户登录
    /// <summary>
    /// With normal true, saved credentials are filled in when a user name is stored and the login
    /// notice is requested; with false, both fields are cleared. Every caller in this class passes
    /// true.
    /// </summary>
    public void ShowAccountLoginUI(bool normal)
    {
        _currentState = LoginState.LoginAccount;
        ReseatUI();
        AccountLoginUI.gameObject.SetActive(true);
        if (normal)
        {
            if (!string.IsNullOrEmpty(ServerData.UseName))
            {
                RefreshInFo(ServerData.UseName, Text_UseName);
                RefreshInFo(ServerData.UsePassWord, Text_UsePassWord);
            }
            ShowNoticeUI();
        }
        else
        {
            RefreshInFo(null, Text_UseName);
            RefreshInFo(null, Text_UsePassWord);
        }
    }

    void RefreshInFo(string name, InputField obj)
    {
        obj.text = name;
    }

    /// <summary>
    /// A non-zero "err" shows ErrorCode.ErrorTip, and "ret" is still read afterwards, but the
    /// overload then stops on the non-zero code. A parse exception is logged and becomes code -1
    /// with no payload.
    /// </summary>
    void GetNoticeBack(string str)
    {
        int errorCode = 0;
        JsonData ret = null;
        try
        {

            JsonData backJson = JsonMapper.ToObject(str);
            if (backJson.Keys.Contains("err"))
            {
                errorCode = (int)backJson["err"];
                if (errorCode != 0)
                {
                    ret = null;
                    ErrorCode.ErrorTip(errorCode);
                }
            }
            if (backJson.Keys.Contains("ret"))
                ret = backJson["ret"];
        }
        catch (Exception e)
        {
            Debug.LogError("GetNoticeBack Exception : " + e + " Error InFo:" + str);
            errorCode = -1;
            ret = null;
        }
        GetNoticeBack(errorCode, ret);
    }

    private void ShowNoticeUI()
    {
        // Requests the notice only while the network is reachable and no notice has been shown;
        // ShowAccountLoginUI and ShowPlayGameUI both call this, and the flag is checked again when
        // the reply arrives.
        if (Application.internetReachability != NetworkReachability.NotReachable && !PayControl.SHOWNOTICE)
        {
            HttpHelper.Instance.GetRequest(UrlData.urlRoot + UrlData.GetLoginNotice(), GetNoticeBack, UseJsonData.SessionHeader);
        }
    }

    private void GetNoticeBack(int code, JsonData jsonStr)
    {
        if (code != 0)
        {
            Debug.LogWarning("GetNoticeBack : " + code);
            return;
        }
        else
        {
            // Shows the notice only for a non-empty payload, only once (SHOWNOTICE is set before
            // building it), and not after the game scene has been entered. The form is placed
            // under this transform at zero offset with unit scale and zero sizeDelta, so its size
            // comes from its anchors.
            if (jsonStr != null && jsonStr.Count > 0 && PayControl.SHOWNOTICE == false && HttpClient.IsInGameScene == false)
            {
                PayControl.SHOWNOTICE = true;
                RectTransform noticeTrs = UnityEngine.Object.Instantiate(uiLoginNoticeGameObject, transform).GetComponent<RectTransform>();
                noticeTrs.localPosition = GameConst.Vector3Zero;
                noticeTrs.localScale = GameConst.Vector3One;
                noticeTrs.anchoredPosition3D = GameConst.Vector3Zero;
                noticeTrs.sizeDelta = GameConst.Vector3Zero;

                UILoginNotice script = noticeTrs.GetComponent<UILoginNotice>();
                script.ShowNoticeForm(jsonStr);
            }
        }
    }
    #endregion

    #region 角色选择界面
    /// <summary>
    /// Wires EquipList children to OnClick, whose "Toggle" case picks a suit, and SelectHeroList
    /// children to OnClickSelect. It resets role data with fixed arguments and SuitID 2, then draws
    /// the icons, the model and a random nickname.
    /// </summary>
    public void ShowSelectRoleUI()
    {
        ReseatUI();
        SelectRoleUI.gameObject.SetActive(true);

        for (int i = 0; i < EquipList.childCount; i++)
        {
            EventTriggerListener.Get(EquipList.GetChild(i).gameObject).OnClick = OnClick;
        }

        for (int i = 0; i < SelectHeroList.childCount; i++)
        {
            EventTriggerListener.Get(SelectHeroList.GetChild(i).gameObject).OnClick = OnClickSelect;
        }

        
        //初始化
        ServerData.UpdateRoleData(1, 1, 10003);
        SuitID = 2;

        ShowRoleInFoIcon();
        ShowMode(SuitID);
        RandomNickName();
    }

    RoleClassConfig _roleClassConfig;
    GodSuitConfig godSuitConfig;
    int _cacheModelIndex = 0;
    void RandomNickName()
    {
        // Unity's integer Random.Range excludes its maximum, so with a name table of 50 entries
        // the index falls between 1 and 48.
        int index1 = UnityEngine.Random.Range(1, LoginRndName1Config.GetDictionary().Count-1);
        int index2 = UnityEngine.Random.Range(1, LoginRndName2Config.GetDictionary().Count-1);
        name1Config = LoginRndName1Config.Get(index1);
        name2Config = LoginRndName2Config.Get(index2);

        // The nickname is the two looked-up parts joined together; it goes into ServerData and the
        // NickName field.
        ServerData.NickName = name1Config.Name1 + name2Config.Name2;
        RefreshInFo(ServerData.NickName, NickName);
    }

    void ShowRoleInFoIcon()
    {
        // Reads the three suits ShowSuitID[0..2] of the current career for icons and names, while
        // the role icons always come from role ids 1 to 3, whatever the career. All three UI
        // arrays and ShowSuitID need at least three entries.
        _roleClassConfig = RoleClassConfig.Get(ServerData.Career);
        for (int i = 0; i < 3; i++)
        {
            godSuitConfig = GodSuitConfig.Get(_roleClassConfig.ShowSuitID[i]);

            SuitIconList[i].sprite = Resources.Load<Sprite>("Icon/" + godSuitConfig.SuitIcon);
            SuitNameList[i].text = godSuitConfig.LiteName;

            var roleClassConfig = RoleClassConfig.Get(i + 1);
            RoleIconList[i].sprite = Resources.Load<Sprite>("Icon/" + roleClassConfig.HeadIcon);
        }
    }

    private UIAgreementForm _agreement;

    void ShowMode(int modelIndex)
    {
        // Returns early when the chosen suit's model id equals the last requested one. Otherwise
        // it caches the index for ShowModel and asks ResourcesManager to preload the model, with
        // ShowModel as the callback.
        int newModelId = GodSuitConfig.Get(_roleClassConfig.ShowSuitID[modelIndex]).SuitModel;
        if (_suitId == newModelId)
        {
            return;
        }
        _suitId = newModelId;
        _cacheModelIndex = modelIndex;
        MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(_suitId, ShowModel);
    }

    private void ShowModel(int modelId)
    {
        // The preload can finish after the selection has changed or after this object is
        // destroyed; the callback then does nothing. That covers the case where the current role
        // and _cacheModelIndex no longer map to modelId, and Unity's destroyed-object null checks
        // on transform and gameObject.
        if (GodSuitConfig.Get(_roleClassConfig.ShowSuitID[_cacheModelIndex]).SuitModel != modelId
            || transform == null || gameObject == null)
        {
            return;
        }

        // Loads the model, weapon and wing by the cached index, shows them in ChoosePose through
        // ModelMaker, and plays the particle for the role id cast to Occupation.
        PlayerModel model = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<PlayerModel>
            ("Player/" + modelId, false);
        model.SetWeapon(MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<Transform>
            ("Weapon/" + _roleClassConfig.ShowWeaponID[_cacheModelIndex], false));
        model.SetWing(MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<Transform>
            ("Wing/" + _roleClassConfig.ShowWingID[_cacheModelIndex], false));
        MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(model, DarkAnimationState.ChoosePose, true);
        model.ShowRoleParticle((Occupation)_roleClassConfig.Id);
    }
    #endregion

    #region 账户注册
    public void ShowRegistereUI()
    {
        ReseatUI();
        RegistereUI.gameObject.SetActive(true);
        // All four registration fields are cleared each time the form opens.
        RegisterName.text = string.Empty;
        EnterPass.text = string.Empty;
        ConfirmPass.text = string.Empty;
        TelPhoneNumber.text = string.Empty;
        _currentState = LoginState.CreateAccount;
    }
    #endregion

    #region Button点击响应
    void ShowServerList()
    {
        ReseatUI();
        // ReseatUI also hides PlayGameUI here; ChangeCurrentServer shows it again.
        _serverPanel.Show();
    }

    private enum LoginState
    {
        CheckVersion,
        CheckResourse,
        CreateAccount,
        LoginAccount,
        LoginVisitor,
        Logined,
        ChooseServer,
        CreateRole,
        EnterGame,
    }

    #region 创建新角色
    public void OnClickSelect(GameObject button)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
        // PayControl.CANCLICK is a shared lock that is closed on entry. "Button_Random" and
        // "ToggleRole" reopen it at once, while "Button_Login" leaves it to CreateNickName.
        if (PayControl.CANCLICK)
        {
            PayControl.CANCLICK = false;
            switch (button.name)
            {
                case "Button_Login":
                    //进入游戏
                    CreateNickName();
                    break;
                case "Button_Random":
                    PayControl.CANCLICK = true;
                    RandomNickName();
                    break;
                case "ToggleRole":
                    PayControl.CANCLICK = true;
                    // The role id is the toggle's sibling index plus 1; only ids 1 to 3 are used.
                    // Role 1 passes 1 as the second argument to UpdateRoleData, and the other
                    // roles pass 0.
                    int curRoleId = button.transform.GetSiblingIndex() + 1;
                    if (curRoleId < 4)
                    {
                        _roleClassConfig = RoleClassConfig.Get(curRoleId);
                        if (curRoleId == 1)
                            ServerData.UpdateRoleData(curRoleId, 1, _roleClassConfig.HeadIcon);
                        else
                            ServerData.UpdateRoleData(curRoleId, 0, _roleClassConfig.HeadIcon);
                        ShowRoleInFoIcon();
                        ShowMode(SuitID);
                    }
                    break;
            }
        }
    }

    void CreateNickName()
    {
        ServerData.NickName = NickName.text;
        if (string.IsNullOrEmpty(NickName.text))
        {
            PayControl.CANCLICK = true;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAME_EMPTY);
            return;
        }
        if (NickName.text.Length < 2)
        {
            PayControl.CANCLICK = true;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAME_LENGTH);
            return;
        }
        if (Regex.IsMatch(NickName.text, "^[0-9]+$"))
        {
            PayControl.CANCLICK = true;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAME_FRAME);
            return;
        }
        if (Regex.IsMatch(NickName.text, "^[a-zA-Z0-9\\u4e00-\\u9fa5]+$"))
        {
            UseJsonData.Instance.PlayerInit();
        }
        else
        {
            PayControl.CANCLICK = true;
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NICKNAME_INVALID);
        }
    }
    #endregion

    /// <summary>
    /// 监听UI事件
    /// </summary>
    /// <param name="button"></param>
    public void OnClick(GameObject button)
    {
        // The sound plays before the lock check, so clicks still sound while every case is ignored
        // during PayControl.CANCLICK being false; that includes the exit dialog's Close and
        // Confirm.
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(button.name.Equals("Button_Login") ? SoundList.StartGame : SoundList.Click);
        if (PayControl.CANCLICK)
        {
            switch (button.name)
            {
                case "Button_Login":
                    //进入游戏
                    EnterGame();
                    break;
                case "Button_Replace":
                    //show serverList
                    //验证服务器是否连接
                    if (UseJsonData.Instance.IsServerConnected)
                    {
                        ShowServerList();
                    }
                    break;
                case "SwitchAccount":
                    ShowAccountLoginUI(true);
                    break;
                case "Toggle":
                    // The toggle's sibling index becomes the suit index used by ShowMode.
                    SuitID = button.transform.GetSiblingIndex();
                    ShowMode(SuitID);
                    break;
                case "Close":
                    ExitUI.gameObject.SetActive(false);
                    break;
                case "Confirm":
                    PlayerPrefs.Save();
                    Application.Quit();
                    break;
                case "Upgrade":
                    UpgradeClient();
                    break;
                case "Cancel":
                    QuitGame();
                    break;
                case "Restart":
                    // Asks PayControl to restart and then hides the code update panel.
                    MonoBehaviourSingleton<PayControl>.Instance.RestartApplication();
                    _codeUpdatePanel.SetActive(false);
                    break;
            }
        }
    }

    void EnterGame()
    {
        // The checks run in order: agreement accepted, server connected, server not in
        // maintenance, account not Forbidden. Only then is the click lock closed and LoginServer
        // called. With no connection nothing happens and no tip is shown.
        if (!ServerData.Agreement)
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_One(ErrorCode.TIP_AGREEMENTNOTAGREE);
            return;
        }
        if (UseJsonData.Instance.IsServerConnected)
        {
            if (UseJsonData.Instance._ServerContext.GetCurrentServer().IsMaintainece())
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SERVERSTOP);
                return;
            }
            if (UseJsonData.Status == AccountStatus.Forbidden)
            {
                //账户被封
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_FORBIDDEN);
                return;
            }
            PayControl.CANCLICK = false;
            UseJsonData.Instance.LoginServer();
        }
    }

    //"退出游戏"按钮响应
    public void QuitGame()
    {
        Application.Quit();
    }
    #endregion

    #region 版本更新
    void UpgradeClient()
    {
        // Hides the entry screen, shows UpdateClient's progress bar and starts downloading the new
        // version.
        PlayGameUI.gameObject.SetActive(false);
        MonoBehaviourSingleton<UpdateClient>.Instance.ShowProgressBar();
        UseJsonData.Instance.DownLoadNewVersion();
    }

    public void ShowDownLoadPanel()
    {
        // Hides the other panels before showing the version update panel through UpdateClient.
        ReseatUI();
        _updateVersionPanel.SetActive(true);
        MonoBehaviourSingleton<UpdateClient>.Instance.ShowUpdatePanel();
    }
    #endregion

    #region 注册界面相应按钮
    public void OnClickRegister(GameObject obj)
    {
        // Unlike OnClick and OnClickSelect, this handler does not check the click lock.
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
        switch (obj.name)
        {
            case "Button_Register":
                Register();
                break;
            case "Button_Cancel":
                ShowAccountLoginUI(true);
                break;
        }
    }

    /// <summary>
    /// The name must be 6 to 12 characters. Both passwords must be non-empty, 6 to 12 characters
    /// and equal, and the phone must pass the IsMobilePhone extension. For example, a 5-character
    /// name stops at the length tip, and "abcdef" with "abcdeg" stops at the confirm tip. The reply
    /// goes to CheckAccountReg.
    /// </summary>
    private void Register()
    {
        if (string.IsNullOrEmpty(RegisterName.text))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_ACCOUNTEMPTY);
            return;
        }
        if (RegisterName.text.Length < 6 || RegisterName.text.Length > 12)
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_ACOUNTNAMELENGTH);
            return;
        }
        if (string.IsNullOrEmpty(EnterPass.text) || string.IsNullOrEmpty(ConfirmPass.text))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_PASSFORMATERROR);
            return;
        }
        if (EnterPass.text.Length < 6 || EnterPass.text.Length > 12)
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_PASSSTRINGLENGTH);
            return;
        }
        if (!EnterPass.text.Equals(ConfirmPass.text))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_ERRORCONFIRMPASS);
            return;
        }
        if (!TelPhoneNumber.text.IsMobilePhone())
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_PHONE_ERR);
            return;
        }

        UseJsonData.Instance.BindRegAccount(RegisterName.text, EnterPass.text, TelPhoneNumber.text, CheckAccountReg);
    }
    #endregion

    #region 账户登录界面响应
    public void OnClickAccount(GameObject obj)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySound(SoundList.Click);
        switch (obj.name)
        {
            case "GoLogin":
                Login();
                break;
            case "GoRegister":
                ShowRegistereUI();
                break;
            case "GuestLogin":
                // Guest login marks the account as absent before asking UseJsonData to start the
                // server request.
                ServerData.UpdateAccountHave(false);
                UseJsonData.Instance.StartRequestServer();
                break;
        }
    }

    private void Login()
    {
        if (string.IsNullOrEmpty(Text_UseName.text))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_ACCOUNTEMPTY);
            return;
        }
        if (string.IsNullOrEmpty(Text_UsePassWord.text))
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_PASSWORDEMPTY);
            return;
        }
        // FIRST_LOGIN tells CheckAccountLogin to save the typed credentials when the login
        // succeeds.
        ServerData.FIRST_LOGIN = true;
        UseJsonData.Instance.OfficalAccount(Text_UseName.text, Text_UsePassWord.text, CheckAccountLogin);
    }
    #endregion

    #region 回调
    /// <summary>
    /// Code 606 shows the account-exists tip and any other non-zero code the input error tip. On
    /// success the registered name and password are saved and FIRST_LOGIN is cleared, so the
    /// follow-up login through CheckAccountLogin keeps them and does not overwrite them from the
    /// login form's fields. Any exception shows the input error tip.
    /// </summary>
    private void CheckAccountReg(string str)
    {
        try
        {
            JsonData backJson = JsonMapper.ToObject(str);
            if (backJson.Keys.Contains("err"))
            {
                int errorCode = (int)backJson["err"];
                if (errorCode != 0)
                {
                    switch (errorCode)
                    {
                        case 606:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_ACCOUNTHAVE);
                            break;
                        default:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_INPUTERROR);
                            break;
                    }
                    return;
                }
            }

            if (backJson.Keys.Contains("ret"))
            {
                ServerData.UseName = RegisterName.text;
                ServerData.UsePassWord = EnterPass.text;
                ServerData.UpdateUseAccount(ServerData.UseName, ServerData.UsePassWord);
                ServerData.FIRST_LOGIN = false;
                ServerData.AccountHava = true;
                ServerData.UpdateAccountHave(true);

                JsonData jsonAccount = backJson["ret"];
                UseJsonData.Session = (string)jsonAccount["session"];
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SUCCESSREGISTER);
                UseJsonData.Instance.OfficalAccount(ServerData.UseName, ServerData.UsePassWord, CheckAccountLogin);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(" CheckAccountRegBack : " + str + " Exception " + e);
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_INPUTERROR);
        }
    }

    public void CheckAccountLogin(string str)
    {
        // The wait form is closed first, whatever the reply holds.
        MonoBehaviourSingleton<UIWaitForm>.Instance.CloseWaitForm();
        try
        {
            JsonData backJson = JsonMapper.ToObject(str);
            if (backJson.Keys.Contains("err"))
            {
                int errorCode = (int)backJson["err"];
                if (errorCode != 0)
                {
                    PayControl.CONNECTSERVER_CHECK = false;
                    // Maps codes 617, 607 and 632 to their own tips and everything else, 618
                    // included, to the input error tip. Every failure clears CONNECTSERVER_CHECK
                    // and shows the login form again.
                    switch (errorCode)
                    {
                        case 617:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_PASSERROR);
                            break;
                        case 607:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_OFFICALACCOUNT_NULL);
                            break;
                        case 618:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_INPUTERROR);
                            break;
                        case 632:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SIGNATURESERR);
                            break;
                        default:
                            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_INPUTERROR);
                            break;
                    }
                    ShowAccountLoginUI(true);
                    return;
                }
            }

            if (backJson.Keys.Contains("ret"))
            {
                // Typed credentials are saved only when FIRST_LOGIN is set by Login; after
                // registration the flag is false, and the registered values stay.
                if (ServerData.FIRST_LOGIN)
                {
                    ServerData.UseName = Text_UseName.text;
                    ServerData.UsePassWord = Text_UsePassWord.text;
                    ServerData.UpdateUseAccount(ServerData.UseName, ServerData.UsePassWord);
                    ServerData.UpdateAccountHave(true);
                }
                // Stores the session and status, clears CONNECTSERVER_CHECK and continues with the
                // version check. A reply with neither a non-zero "err" nor a "ret" only closes the
                // wait form.
                JsonData jsonAccount = backJson["ret"];
                UseJsonData.Session = (string)jsonAccount["session"];
                UseJsonData.Status = (AccountStatus)(int)jsonAccount["status"];

                PayControl.CONNECTSERVER_CHECK = false;
                UseJsonData.Instance.CheckVerSion();
            }

        }
        catch (Exception e)
        {
            Debug.LogError("CheckAccountLogin ex:" + e + " str:" + str);
            if (PayControl.CONNECTSERVER_CHECK)
            {
                PayControl.CONNECTSERVER_CHECK = false;
            }
            // An exception during parsing shows a network tip when the device has no connection
            // and a server tip otherwise, then reopens the login form.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETWORKERROR);
            }
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETSERVERERROR);
            ShowAccountLoginUI(true);
        }
    }

    #region 代码更新
    public void ShowCodeUpdatePanel()
    {
        // Shown on top of the current panel, because ReseatUI is not called here.
        _codeUpdatePanel.SetActive(true);
    }
    #endregion

    #region 渠道代码
    /// <summary>
    /// 渠道登录验证
    /// </summary>
    public void ShowChannelAccountTip()
    {
        // Hides the other panels first. Only the channel type with its own case shows the
        // _tencentLogin group; every other value, None and Other1 included, shows _normalLogin.
        ReseatUI();
        _channelAccountTip.gameObject.SetActive(true);
        switch ((ChannelType)ServerData.ChannelId)
        {
            case ChannelType.None:
            case ChannelType.Other1:
                _normalLogin.SetActive(true);
                _tencentLogin.SetActive(false);
                break;
            case ChannelType.TencentYybao:
                _tencentLogin.SetActive(true);
                _normalLogin.SetActive(false);
                break;
            default:
                _normalLogin.SetActive(true);
                _tencentLogin.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 渠道选择
    /// </summary>
    /// <param name="obj"></param>
    public void OnChannelAccountClick(GameObject obj)
    {
        // "Confirm" retries the current channel login, and the two platform buttons ask PayControl
        // for a fresh channel login with their own platform string; like registration, this does
        // not check the click lock.
        switch (obj.name)
        {
            case "Confirm":
                MonoBehaviourSingleton<PayControl>.Instance.RefreshChannelLogin();
                break;
            case "Button_QQ":
                MonoBehaviourSingleton<PayControl>.Instance.ReChannelLogin("QQ");
                break;
            case "Button_Winxin":
                MonoBehaviourSingleton<PayControl>.Instance.ReChannelLogin("WX");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 渠道验证回调
    /// </summary>
    /// <param name="str"></param>
    public void CheckChannelLogin(string str)
    {
        // Follows CheckAccountLogin, but failures and exceptions go back through
        // ErrorCode.ErrorBackLogin and not to the account form, and only code 632 has its own tip.
        MonoBehaviourSingleton<UIWaitForm>.Instance.CloseWaitForm();
        try
        {
            JsonData backJson = JsonMapper.ToObject(str);
            if (backJson.Keys.Contains("err"))
            {
                int errorCode = (int)backJson["err"];
                if (errorCode != 0)
                {
                    PayControl.CONNECTSERVER_CHECK = false;
                    Debug.LogError("CheckChannelLogin Error Code : " + errorCode);
                    if (errorCode == 632)
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_SIGNATURESERR);
                    }
                    else
                    {
                        MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_LOGINFRAIED);
                    }
                    ErrorCode.ErrorBackLogin(false, "err");
                    return;
                }
            }

            if (backJson.Keys.Contains("ret"))
            {
                // On success the channel tip panel is hidden. The channel data, status, session
                // and player id (from "sdkId") are stored, the account is marked as present, and
                // the version check follows.
                _channelAccountTip.gameObject.SetActive(false);

                JsonData jsonAccount = backJson["ret"];
                ChannelControl.SetChannelData((int)jsonAccount["channel"], (string)jsonAccount["sdkId"], (string)jsonAccount["sdkName"]);
                UseJsonData.Status = (AccountStatus)(int)jsonAccount["status"];
                UseJsonData.Session = (string)jsonAccount["session"];

                ServerData.UpdateChannelPlayerId((string)jsonAccount["sdkId"]);
                ServerData.UpdateAccountHave(true);

                PayControl.CONNECTSERVER_CHECK = false;
                UseJsonData.Instance.CheckVerSion();
            }

        }
        catch (Exception e)
        {
            Debug.LogError("CheckChannelLogin ex:" + e + " str:" + str);
            if (PayControl.CONNECTSERVER_CHECK)
            {
                PayControl.CONNECTSERVER_CHECK = false;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETWORKERROR);
            }
            else
                MonoBehaviourSingleton<TipControl>.Instance.Tip_Login(ErrorCode.TIP_NETSERVERERROR);
            ErrorCode.ErrorBackLogin(false, "err");
        }
    }
    #endregion
    #endregion

    #region 用户协议
    public void ShowAgreement()
    {
        // The form is built only on the first call; later calls reuse it through ShowForm(true).
        // The local variable named transform hides the component's property, which is why the
        // parent is given as this.transform.
        if (_agreement == null)
        {
            RectTransform transform = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UIAgreementForm"), this.transform).GetComponent<RectTransform>();
            _agreement = transform.GetComponent<UIAgreementForm>();
            transform.localPosition = GameConst.Vector3Zero;
            transform.localScale = GameConst.Vector3One;
            transform.anchoredPosition3D = GameConst.Vector3Zero;
            transform.sizeDelta = GameConst.Vector3Zero;
        }
        else
        {
            _agreement.ShowForm(true);
        }
    }

    [SerializeField]
    private Toggle _agreemenToggle_play;
    public void OnToggleValueChangePlay(bool value)
    {
        // Reads the toggle's isOn instead of the value argument and stores it with
        // ServerData.UpdateAgreement; ShowPlayGameUI sets the toggle back from
        // ServerData.Agreement.
        ServerData.UpdateAgreement(_agreemenToggle_play.isOn);
    }
    #endregion
}
