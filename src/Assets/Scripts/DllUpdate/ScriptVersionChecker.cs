/*
 * Keeps downloaded script data current: it polls the server for a code version, downloads and
 * LZMA-unpacks a newer package into ScriptsData.dat, and writes a config file beside it.
 * CheckCodeVerion starts polling; a newer server version starts DownLoadScript, whose result code
 * goes to OnDllDownLoadBack, which either retries or, on success, waits for normal level mode to
 * offer a restart. _isloading is shared by polling and downloading, so polling neither asks for
 * nor acts on a version while a download runs. On Awake the config is checked first, and a failed
 * check deletes both files and restarts the app.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Net;
using Assets.Scripts.General;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.Forms.Main;
using Assets.Scripts.UI.Tips;
using LitJson;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using SevenZip;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.DllUpdate
{
    public class ScriptVersionChecker : MonoBehaviourSingleton<ScriptVersionChecker>
    {
        /// <summary>
        /// Version of the script data the app runs now; only a strictly greater server version
        /// triggers a download.
        /// </summary>
        public const int CurrentVersion = 68;
        private bool _isloading = false;
        private string _url;
        /// <summary>
        /// Failures counted since Awake; once it exceeds 5, the next failure quits the app instead
        /// of retrying.
        /// </summary>
        private int _errorTimes = 0;
        
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        
            // Every scene load cancels pending Invoke calls, which stops the repeating version
            // poll until CheckCodeVerion is called again.
            SceneManager.sceneLoaded += OnSceneChanged;
            _errorTimes = 0;
            _isloading = false;
            // Runs before any download by this instance; a config that fails the check removes the
            // script data and config, then restarts.
            if (!IsScriptPassIdentify())
            {
                DeleteScript();
                MonoBehaviourSingleton<PayControl>.Instance.RestartApplication();
            }
        }

        private void OnSceneChanged(Scene arg0, LoadSceneMode arg1)
        {
            CancelInvoke();
        }

        public void SetServerUrl(string url)
        {
            this._url = url;
        }

        public bool CompareVersion(int version)
        {
            // While a download runs, report no newer version so polling does not start another.
            if (!_isloading)
                return CurrentVersion < version;
            return false;
        }

        /// <summary>
        /// 下载脚本
        /// </summary>
        /// <param name="callBack"></param>
        public void DownLoadDll(Action<int> callBack)
        {
            // Cancelling invokes also stops the version poll; in this class only another
            // CheckCodeVerion call schedules it again.
            CancelInvoke();
            StartCoroutine(DownLoadScript(callBack));
        }

        IEnumerator DownLoadScript(Action<int> callBack)
        {
            // Refreshes PayControl.SdCardSize, which SaveAssets compares with the payload size if
            // unpacking fails.
            MonoBehaviourSingleton<PayControl>.Instance.RefreshSdCardSize();
            _isloading = true;

            WWW www = new WWW(_url);
            yield return www;
            if (www.isDone)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    // Result codes are 0 saved, 2 save failed and 1 request failed;
                    // OnDllDownLoadBack retries on 1 and 2.
                    if (SaveAssets(www.bytes))
                    {
                        callBack(0);
                    }
                    else
                    {
                        // The count is checked before it is raised: six failures retry
                        // (_errorTimes 0 to 6), and the seventh sees 6 > 5, shows the tip after 3
                        // seconds, quits after 5 and never calls back.
                        if (_errorTimes > 5)
                        {
                            Invoke("ShowFailedTip", 3);
                            yield return new WaitForSeconds(5.0f);
                            Application.Quit();
                            yield break;
                        }
                        callBack(2);
                        _errorTimes += 1;
                    }

                    // Diagnostic only: logs whenever ExternalFilePath is unset or differs from
                    // persistentDataPath; the code already passed to callBack is unaffected.
                    if (string.IsNullOrEmpty(PayControl.ExternalFilePath) || !PayControl.ExternalFilePath.Equals(Application.persistentDataPath))
                    {
                        Debug.LogError("ExternalFilePath:" + PayControl.ExternalFilePath + " Application.persistentDataPath:" + Application.persistentDataPath);
                    }
                }
                else
                {
                    if (_errorTimes > 5)
                    {
                        Invoke("ShowFailedTip", 3);
                        yield return new WaitForSeconds(5.0f);
                        Application.Quit();
                        yield break;
                    }

                    Debug.LogError("下载dll失败！url:" + _url + " 错误：" + www.error);
                    callBack(1);
                    _errorTimes += 1;
                }
                _isloading = false;
            }
        }

        private void ShowFailedTip()
        {
            MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("数据更新失败");
        }

        void Restart()
        {
            MonoBehaviourSingleton<PayControl>.Instance.RestartApplication();
        }

        bool SaveAssets(byte[] bytes)
        {
            // Deleting first means no file from an earlier download stays at this path.
            string path = GetFilePath() + "/ScriptsData.dat";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            try
            {
                SevenZip.LZMA.DeCompress(bytes, path);

                FileInfo fileInfo = new FileInfo(path);
                // Last write time as Unix-epoch milliseconds; with the size, a fail count of 0 and
                // the app version, it forms the four config lines that IsScriptPassIdentify reads.
                var lastModify =
                    (fileInfo.LastWriteTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
                var length = fileInfo.Length;
                var failTime = 0;
                var confString = lastModify + "\n" + length + "\n" + failTime+"\n"+Application.version;
                WriteConfig(confString);
                return true;
            }
            catch (Exception ex)
            {
                // Only a payload larger than the free space refreshed at download start gets the
                // storage tip; every failure is logged and returns false.
                if (bytes.Length > PayControl.SdCardSize)
                {
                    MonoBehaviourSingleton<TipControl>.Instance.Tip_Login("存储空间不足，请清理！！！");
                }
                Debug.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void DeleteScript()
        {
            // Removes both the unpacked data and its config; each missing file is skipped, so with
            // nothing saved this does nothing.
            string path = GetFilePath() + "/ScriptsData.dat";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            path = GetFilePath() + "/config";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// 定时检查
        /// </summary>
        public void CheckCodeVerion()
        {
            CancelInvoke();
            // First poll after 10 seconds, then every 60; the CancelInvoke before it keeps a
            // single repeating poll scheduled.
            InvokeRepeating("RequestCodeVerion", 10.0f, 60.0f);
        }

        void RequestCodeVerion()
        {
            if (!_isloading)
                ConnectServer.Instance.GetServerCodeVersion(OnServerCodeVersionBack);
        }

        void OnServerCodeVersionBack(int code, JsonData data)
        {
            try
            {
                if (code != (int)SocketErrorCode.Msg_Success)
                {
                    return;
                }
                // data[0] must hold an int; any other shape throws, and the payload is logged
                // instead of a download starting.
                if (CompareVersion((int)data[0]))
                {
                    DownLoadDll(OnDllDownLoadBack);
                }
            } catch (Exception e)
            {
                Debug.LogError("Exc:" + e.Message + " data:" + data.ToJson());
            }
        }

        /// <summary>
        /// 下载最新脚本回调
        /// </summary>
        /// <param name="code">
        /// 0 ：成功
        /// 1 ：dll请求错误
        /// 2 ：保存错误
        /// </param>
        void OnDllDownLoadBack(int code)
        {
            switch (code)
            {
                case 0:
                    // Success does not restart at once; CheckRestart runs on each later game mode
                    // change.
                    MonoBehaviourSingleton<GameManager>.Instance.OnGameModeChanged += CheckRestart;
                    break;
                // Both failure codes retry at once; DownLoadScript quits the app once failures
                // exceed the limit.
                case 1:
                    DownLoadDll(OnDllDownLoadBack);
                    break;
                case 2:
                    DownLoadDll(OnDllDownLoadBack);
                    break;
            }
        }

        void CheckRestart()
        {
            if (MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal))
            {
                // Unsubscribes as soon as normal level mode is reached, so the restart prompt is
                // arranged at most once, even when the main form is absent.
                MonoBehaviourSingleton<GameManager>.Instance.OnGameModeChanged -= CheckRestart;
                BaseForm form = MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm);
                if (form != null)
                {
                    var mainform = form as UIMainForm;
                    if (mainform != null)
                    {
                        // While IsDiscover is true, the prompt waits for OnEnterMainForm instead.
                        if (!mainform.IsDiscover)
                        {
                            RestartInGame();
                        }
                        else
                        {
                            mainform.OnEnterMainForm += RestartInGame;
                        }
                    }
                }
            }
        }

        void RestartInGame()
        {
            var yesDelegate = new Action(Restart);
            // Restart is passed for both delegate arguments, so whichever one the confirm form
            // invokes restarts the app.
            MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIConfirmForm, GameConst.StringRestartApp, yesDelegate, yesDelegate);
        }

        string GetFilePath()
        {
            // Falls back to persistentDataPath when ExternalFilePath is empty; every file method
            // here goes through this so they agree on one folder.
            if (string.IsNullOrEmpty(PayControl.ExternalFilePath))
            {
                return Application.persistentDataPath;
            }
            return PayControl.ExternalFilePath;
        }

        bool IsScriptPassIdentify()
        {
            List<string> confs = ReadConfig();
            // No config means nothing was recorded, so stray script data is removed and startup
            // passes.
            if (confs == null)
            {
                DeleteScript();
                return true;
            }
            // Fewer than three lines fails; when the file is rewritten, the fourth line becomes
            // the current app version.
            if (confs.Count < 3)
            {
                return false;
            }

            var failTime = int.Parse(confs[2]);
            // A positive count is spent one per launch: 2 is rewritten as 1 and passes, 1 as 0 and
            // passes, and 0 fails.
            if (failTime > 0)
            {
                failTime--;
                WriteConfig(confs[0]+"\n"+ confs[1] + "\n" + failTime + "\n" + Application.version);
            }
            else return false;
            return true;
        }

        void WriteConfig(string buildString)
        {
            string path = GetFilePath() + "/config";
            FileStream fileStream;
            if (!File.Exists(path))
            {
                fileStream = File.Create(path);
            }
            else
            {
                // FileMode.Create truncates the existing file, so shorter content leaves no old
                // bytes behind.
                fileStream = File.Open(path, FileMode.Create);
                fileStream.Seek(0, SeekOrigin.Begin);
            }

            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(buildString);
            fileStream.Write(byteArray, 0, byteArray.Length);
            fileStream.Close();
        }

        List<string> ReadConfig()
        {
            string path = GetFilePath() + "/config";
            if (File.Exists(path))
            {
                var sr = new StreamReader(path, Encoding.UTF8);
                string line;
                var result = new List<string>();
                // Each line becomes one entry, in the order WriteConfig joined them with newlines.
                while ((line = sr.ReadLine()) != null)
                {
                    result.Add(line);
                }
                sr.Close();
                return result;
            }
            return null;
        }
    }
}
