/*
 * Reads build settings once from a JSON TextAsset at Resources/BuildSetting with LitJson and keeps
 * them in a lazily created static instance. Each field is copied from the JSON key of the same
 * name.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Build
{
    /// <summary>
    /// 打包配置：随包发布的 Resources/BuildSetting 文件（帐号服地址、Bugly、渠道、RSA公钥）
    /// </summary>
    public class BuildSetting
    {
        private const string SettingPath = "BuildSetting";

        private static BuildSetting _instance;

        /// <summary>
        /// 帐号服务器地址
        /// </summary>
        public string UrlOffical;

        public string BuglyId;

        /// <summary>
        /// 渠道号(ChannelType)
        /// </summary>
        public int Channel;

        /// <summary>
        /// 服务器列表的控制版本，0为不控制
        /// </summary>
        public int ControlVersion;

        /// <summary>
        /// 登录数据加密用的RSA公钥(XML)
        /// </summary>
        public string RsaPublicKey;

        public static BuildSetting Instance
        {
            get
            {
                // If the file is missing, Load logs an error and returns a default instance. That
                // instance is cached, so later reads get empty fields without another load
                // attempt.
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        private static BuildSetting Load()
        {
            var setting = new BuildSetting();
            var asset = Resources.Load<TextAsset>(SettingPath);
            if (asset == null)
            {
                Debug.LogError("BuildSetting not found: Resources/" + SettingPath);
                return setting;
            }
            var json = JsonMapper.ToObject(asset.text);
            setting.UrlOffical = json["UrlOffical"].ToString();
            setting.BuglyId = json["BuglyId"].ToString();
            // Explicit casts from JsonData need numeric JSON values for these two keys.
            setting.Channel = (int)json["Channel"];
            setting.ControlVersion = (int)json["ControlVersion"];
            setting.RsaPublicKey = json["RsaPublicKey"].ToString();
            return setting;
        }
    }
}
