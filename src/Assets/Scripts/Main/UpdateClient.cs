/*
 * Drives the client update screen: it switches between the update prompt and a progress bar, then
 * downloads an APK while showing progress. A failed download quits the game and opens the URL
 * instead. A successful download writes the bytes under persistentDataPath, records that folder in
 * ServerData and passes the file path to the InstallApk call on PayControl.jaro. Any exception
 * during that step takes the same quit-and-open-URL path.
 */
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Assets.Scripts.General;
using System;

public class UpdateClient : MonoBehaviourSingleton<UpdateClient> {

    [SerializeField]
    private GameObject _updateGameObject;
    [SerializeField]
    private GameObject _progressGameObject;
    [SerializeField]
    private Slider _progressSlider;
    [SerializeField]
    private Text _valueText;
    [SerializeField]
    private Text _tipText;

    private void Init()
    {
        _updateGameObject.SetActive(false);
        _progressGameObject.SetActive(false);
    }

    //显示下载UI
    public void ShowUpdatePanel()
    {
        _updateGameObject.SetActive(true);
        _progressGameObject.SetActive(false);
    }

    //显示进度条
    public void ShowProgressBar()
    {
        _updateGameObject.SetActive(false);
        _progressGameObject.SetActive(true);
        ShowTipText(GameConst.StringDownloading);
        UpdateProgress(0);
    }

    //更新提示文本信息
    private void ShowTipText(string tipString)
    {
        _tipText.text = tipString;
    }

    //更新进度
    private void UpdateProgress(float value)
    {
        _progressSlider.value = value;
        // Progress 0..1 becomes a whole percent, truncated: 0.456 gives 45%.
        int num = (int)((value / 1) * 100);
        _valueText.text = string.Format("{0}%", num);
    }

    //开启安装apk，覆盖安装
    public IEnumerator InstallApk(string url, string apkName)
    {
        WWW www = new WWW(url);
        // The loop polls once per frame until the request reports done, refreshing the bar each
        // time.
        while (true)
        {
            UpdateProgress(www.progress);
            if (www.isDone)
            {
                ShowTipText(GameConst.StringLoadAPK);
                break;
            }
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("error:" + www.error);
            UILoginForm.Instance.QuitGame();
            Application.OpenURL(url);
            yield break;
        }

        try
        {
            // apkName is appended directly with no separator, so it has to carry its own leading
            // path separator.
            String data_path = Application.persistentDataPath + apkName;
            ServerData.UpdateApkPath(Application.persistentDataPath);
            File.WriteAllBytes(data_path, www.bytes);

            PayControl.jaro.Call("InstallApk", new object[] { data_path });
        }
        catch(Exception e)
        {
            Debug.Log("InstallApk Error " + e);
           
            UILoginForm.Instance.QuitGame();
            Application.OpenURL(url);
        }
    }
}
