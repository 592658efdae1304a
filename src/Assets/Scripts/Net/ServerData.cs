/*
 * Holds account, device, channel, session and player login state, plus user settings, in static
 * fields. initAccountInfo fills the saved fields from PlayerPrefs at startup, but takes channel
 * and control version from BuildSetting. Each Update method sets its fields, writes the same
 * PlayerPrefs keys and saves at once, so memory and storage match. Server id, user id, the JSON
 * payloads and the login flags have no keys and last only for the run. Booleans are stored as the
 * ints 1 or 0.
 */
using LitJson;
using UnityEngine;
using Assets.Scripts.Build;

/// <summary>
/// 帐号、设备、渠道、会话与玩家的登录数据；需要保留的部分存在 PlayerPrefs 里
/// </summary>
public static class ServerData
{
    /// <summary>
    /// These are the PlayerPrefs key names. Renaming one leaves values saved under the old name
    /// unread, and the field falls back to its default.
    /// </summary>
    private const string KeyUseName = "UseName";
    private const string KeyUsePassWord = "UsePassWord";
    private const string KeyAccountHava = "AccountHava";
    private const string KeyDeviceCode = "DeviceCode";
    private const string KeyGuestPassWord = "GuestPassWord";
    private const string KeyChannelPlayerId = "ChannelPlayerId";
    private const string KeyNickName = "NickName";
    private const string KeyCareer = "Career";
    private const string KeyGender = "Gender";
    private const string KeyAvatar = "Avatar";
    private const string KeyApkPath = "ApkPath";
    private const string KeyAgreement = "Agreement";
    private const string KeyOpenMusic = "OpenMusic";
    private const string KeyOpenSound = "OpenSound";
    private const string KeyQualityLevel = "QualityLevel";
    private const string KeySkipLotteryAnimation = "SkipLotteryAnimation";

    #region 渠道与设备
    public static ChannelType channelType = ChannelType.None;

    public static int ChannelId
    {
        // This is the numeric value of channelType, so it follows the ChannelType enum numbering.
        get { return (int)channelType; }
    }

    /// <summary>
    /// 服务器列表控制版本
    /// </summary>
    public static int ControlVersion;

    public static string DeviceCode = string.Empty;
    public static string GuestPassWord = string.Empty;
    public static string ChannelPlayerId = string.Empty;
    #endregion

    #region 帐号
    public static string UseName = string.Empty;
    public static string UsePassWord = string.Empty;
    /// <summary>
    /// 是否已有正式帐号(非游客)
    /// </summary>
    public static bool AccountHava;
    /// <summary>
    /// 本次由玩家在登录界面输入帐号
    /// </summary>
    public static bool FIRST_LOGIN;
    /// <summary>
    /// 切换帐号后回到登录场景
    /// </summary>
    public static bool isSwiticAccount;
    #endregion

    #region 服务器与玩家
    public static string CurrentServerID = string.Empty;
    public static long gameUseID;
    public static JsonData UseEnterJson;
    public static JsonData playerJsonData;
    public static bool FINISH_READDATA;

    public static string NickName = string.Empty;
    public static int Career = 1;
    public static int Gender = 1;
    /// <summary>
    /// These field defaults match the PlayerPrefs defaults in initAccountInfo, so a field reads the
    /// same before and after loading on a fresh install.
    /// </summary>
    public static int Avatar = 10003;
    public static string ApkPath = string.Empty;
    #endregion

    #region 设置
    public static bool Agreement = true;
    public static bool OpenMusic = true;
    public static bool OpenSound = true;
    public static int QualityLevel = (int)GraphicsQualityType.High;
    public static bool SkipLotteryAnimation;
    #endregion

    /// <summary>
    /// 启动时读取本地保存的帐号信息
    /// </summary>
    public static void initAccountInfo()
    {
        // Channel and control version come from the build settings on every call, never from
        // PlayerPrefs.
        channelType = (ChannelType)BuildSetting.Instance.Channel;
        ControlVersion = BuildSetting.Instance.ControlVersion;

        UseName = PlayerPrefs.GetString(KeyUseName, string.Empty);
        UsePassWord = PlayerPrefs.GetString(KeyUsePassWord, string.Empty);
        // Only a stored 1 reads as true; any other number reads as false. The keys below that
        // default to 1, such as Agreement, read as true when never saved.
        AccountHava = PlayerPrefs.GetInt(KeyAccountHava, 0) == 1;
        DeviceCode = PlayerPrefs.GetString(KeyDeviceCode, string.Empty);
        GuestPassWord = PlayerPrefs.GetString(KeyGuestPassWord, string.Empty);
        ChannelPlayerId = PlayerPrefs.GetString(KeyChannelPlayerId, string.Empty);
        NickName = PlayerPrefs.GetString(KeyNickName, string.Empty);
        Career = PlayerPrefs.GetInt(KeyCareer, 1);
        Gender = PlayerPrefs.GetInt(KeyGender, 1);
        Avatar = PlayerPrefs.GetInt(KeyAvatar, 10003);
        ApkPath = PlayerPrefs.GetString(KeyApkPath, string.Empty);
        Agreement = PlayerPrefs.GetInt(KeyAgreement, 1) == 1;
        OpenMusic = PlayerPrefs.GetInt(KeyOpenMusic, 1) == 1;
        OpenSound = PlayerPrefs.GetInt(KeyOpenSound, 1) == 1;
        QualityLevel = PlayerPrefs.GetInt(KeyQualityLevel, (int)GraphicsQualityType.High);
        SkipLotteryAnimation = PlayerPrefs.GetInt(KeySkipLotteryAnimation, 0) == 1;

        // These two flags are not saved, and each load resets them.
        FINISH_READDATA = false;
        FIRST_LOGIN = false;
    }

    /// <summary>
    /// 游客登录成功：本机以设备号作游客帐号，不算正式帐号
    /// </summary>
    public static void CheckGuestLogin()
    {
        // UpdateAccountHave marks the guest as not a formal account and saves. Then the current
        // DeviceCode and GuestPassWord fields are written and saved again.
        FIRST_LOGIN = false;
        UpdateAccountHave(false);
        PlayerPrefs.SetString(KeyDeviceCode, DeviceCode);
        PlayerPrefs.SetString(KeyGuestPassWord, GuestPassWord);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 设备号与游客密码；已保存过的游客密码保持不变
    /// </summary>
    public static void UpdateDeviceData(string deviceCode, string guestPassWord)
    {
        DeviceCode = deviceCode;
        // The guest password is set only when none is held, so the first one sticks. For example,
        // with "abc" already loaded, a later call with "xyz" keeps "abc". The device code is
        // always replaced.
        if (string.IsNullOrEmpty(GuestPassWord))
        {
            GuestPassWord = guestPassWord;
        }
        PlayerPrefs.SetString(KeyDeviceCode, DeviceCode);
        PlayerPrefs.SetString(KeyGuestPassWord, GuestPassWord);
        PlayerPrefs.Save();
    }

    public static void UpdateUseAccount(string useName, string passWord)
    {
        UseName = useName;
        UsePassWord = passWord;
        PlayerPrefs.SetString(KeyUseName, useName);
        PlayerPrefs.SetString(KeyUsePassWord, passWord);
        // Saving after each change writes the value to storage at once instead of waiting for the
        // application to exit.
        PlayerPrefs.Save();
    }

    public static void UpdateAccountHave(bool have)
    {
        AccountHava = have;
        // Stored as 1 or 0 to match the == 1 read in initAccountInfo.
        PlayerPrefs.SetInt(KeyAccountHava, have ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void UpdateChannelPlayerId(string playerId)
    {
        ChannelPlayerId = playerId;
        PlayerPrefs.SetString(KeyChannelPlayerId, playerId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 创建角色时选择的职业、性别与头像
    /// </summary>
    public static void UpdateRoleData(int career, int gender, int avatar)
    {
        Career = career;
        Gender = gender;
        Avatar = avatar;
        PlayerPrefs.SetInt(KeyCareer, career);
        PlayerPrefs.SetInt(KeyGender, gender);
        PlayerPrefs.SetInt(KeyAvatar, avatar);
        // The three role values are written together and saved once.
        PlayerPrefs.Save();
    }

    public static void UpdateNickName(string nickName)
    {
        NickName = nickName;
        PlayerPrefs.SetString(KeyNickName, nickName);
        PlayerPrefs.Save();
    }

    public static void UpdateApkPath(string path)
    {
        ApkPath = path;
        PlayerPrefs.SetString(KeyApkPath, path);
        PlayerPrefs.Save();
    }

    public static void UpdateAgreement(bool agree)
    {
        Agreement = agree;
        PlayerPrefs.SetInt(KeyAgreement, agree ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void UpdateOpenMusic(bool open)
    {
        OpenMusic = open;
        PlayerPrefs.SetInt(KeyOpenMusic, open ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void UpdateOpenSound(bool open)
    {
        OpenSound = open;
        PlayerPrefs.SetInt(KeyOpenSound, open ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void UpdateQualitySetting(int level)
    {
        // The level is stored as given; nothing here checks it against GraphicsQualityType.
        QualityLevel = level;
        PlayerPrefs.SetInt(KeyQualityLevel, level);
        PlayerPrefs.Save();
    }

    public static void UpdateLotteryAnimation(bool skip)
    {
        SkipLotteryAnimation = skip;
        PlayerPrefs.SetInt(KeySkipLotteryAnimation, skip ? 1 : 0);
        PlayerPrefs.Save();
    }
}
