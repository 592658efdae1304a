/*
 * Applies graphics quality presets by setting the target frame rate, plus the startup resolution
 * for High, then raises OnQualityChanged. Awake records the screen size once. SetResolution scales
 * from that stored size, so repeated scaling does not compound.
 */
using System;
using Assets.Scripts.General;
using UnityEngine;

public class QualityManager : MonoBehaviourSingleton<QualityManager>
{
    private GraphicsQualityType _currentQuality;
    private int _screenWidth;
    private int _screenHeight;

    public GraphicsQualityType CurrentQuality
    {
        get { return _currentQuality; }
    }

    public event Action OnQualityChanged;

    public void Init()
    {
        // Casts the stored level straight to the enum; a value matching no case is only stored and
        // still raises the event.
        SetQuality(((GraphicsQualityType)ServerData.QualityLevel));
    }

    protected override void Awake()
    {
        base.Awake();
        _screenWidth = Screen.width;
        _screenHeight = Screen.height;
    }

    /// <summary>
    /// 设置画质
    /// </summary>
    /// <param name="qualityType"></param>
    public void SetQuality(GraphicsQualityType qualityType)
    {
        _currentQuality = qualityType;
        switch (qualityType)
        {
            case GraphicsQualityType.High:
                SetFrameRate(60);
                // Restores the size captured in Awake, undoing any earlier SetResolution scaling;
                // Mid and Low leave the resolution as it is.
                Screen.SetResolution(_screenWidth, _screenHeight, true);
                break;
            case GraphicsQualityType.Mid:
                SetFrameRate(45);
                break;
            case GraphicsQualityType.Low:
                SetFrameRate(30);
                break;
            default:
                break;
        }

        if (OnQualityChanged != null)
        {
            OnQualityChanged();
        }
    }

    /// <summary>
    /// 设置帧率
    /// </summary>
    /// <param name="frameRate"></param>
    public void SetFrameRate(int frameRate)
    {
        Application.targetFrameRate = frameRate;
    }

    /// <summary>
    /// 设置分辨率
    /// </summary>
    /// <param name="resolutionRate"></param>
    public void SetResolution(float resolutionRate)
    {
        // Scales the startup size and truncates, e.g. 1920x1080 at 0.75 gives 1440x810; a rate of
        // 1 restores the original size.
        Screen.SetResolution((int)(_screenWidth * resolutionRate), (int)(_screenHeight * resolutionRate), true);
    }
}
