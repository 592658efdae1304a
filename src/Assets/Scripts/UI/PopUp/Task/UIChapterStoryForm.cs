/*
 * Plays a chapter's story card. Text and background fade in over StoryInTime, hold for
 * StoryStayTime, fade out over StoryOutTime, and then the form closes; all times are GameConfig
 * values in milliseconds. The coroutines chain by starting one another, and Close jumps to a
 * fade-out at half the usual length. Only the alpha of the colours captured in Init changes, so
 * their RGB values stay as set on the prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.UI.Base;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节故事界面
/// </summary>
public class UIChapterStoryForm : BaseForm
{
    [SerializeField]
    private Text _chapterName;

    [SerializeField]
    private Text _chapterDes;

    [SerializeField]
    private Image _chapertBg;

    private float _currentTextAlpha;
    private float _currentBgAlpha;
    private Color _baseNameTextColor;
    private Color _baseDesTextColor;
    private Color _baseBgImageColor;

    /// <summary>
    /// Set when a fade-out starts, so later Close presses do not restart it.
    /// </summary>
    private bool _isOut;
    public override void Init()
    {
        base.Init();
        _baseNameTextColor = _chapterName.color;
        _baseDesTextColor = _chapterDes.color;
        _baseBgImageColor = _chapertBg.color;
    }

    public override void OnFormShow(params object[] param)
    {
        base.OnFormShow(param);
        // The first argument must be a chapter id boxed as an int.
        var config= ChapterConfig.Get((int)param[0]);
        _chapterName.text = config.MapName;
        // Turns literal backslash-n pairs in the config text into real line breaks.
        _chapterDes.text = config.StoryDesc.Replace("\\n", "\n");
        _currentBgAlpha = _currentTextAlpha = 0;
        _isOut = false;               
        SetAlpha();
        // Stops any fade left from an earlier show before the new fade-in begins.
        StopAllCoroutines();
        StartCoroutine(ShowIn());
    }

    public override void OnClick(GameObject button)
    {
        base.OnClick(button);
        switch (button.name)
        {
            case "Close":
                if (!_isOut)
                {
                    // Stopping first also cancels Stay and the fade-out it would start.
                    StopAllCoroutines();
                    StartCoroutine(ShowOut(GameConfig.StoryOutTime / 1000f / 2f));
                }
                break;
        }
    }

    private void SetAlpha()
    {
        _baseBgImageColor.a = _currentBgAlpha;
        _baseDesTextColor.a = _currentTextAlpha;
        _baseNameTextColor.a = _currentTextAlpha;
        _chapterName.color = _baseNameTextColor;
        _chapterDes.color = _baseDesTextColor;
        _chapertBg.color = _baseBgImageColor;
    }

    private IEnumerator ShowIn()
    {
        float totalSecond = GameConfig.StoryInTime / 1000f;
        // Rate per second that reaches the max alpha when the time runs out; for example, max 0.8
        // over 400 ms gives 2 per second. After the loop, both alphas snap to their max.
        float offsetText =GameConfig.StoryTextMaxAlpha / totalSecond;
        float offsetBg = GameConfig.StoryBgMaxAlpha/ totalSecond;
        while (totalSecond>0)
        {
            totalSecond -= Time.deltaTime;
            _currentBgAlpha = Mathf.Min(GameConfig.StoryBgMaxAlpha, _currentBgAlpha+ Time.deltaTime * offsetBg);
            _currentTextAlpha = Mathf.Min(GameConfig.StoryTextMaxAlpha, _currentTextAlpha + Time.deltaTime * offsetText);
            SetAlpha();
            yield return null;            
        }
        _currentBgAlpha = GameConfig.StoryBgMaxAlpha;
        _currentTextAlpha = GameConfig.StoryTextMaxAlpha;
        SetAlpha();
        StartCoroutine(Stay());
    }

    private IEnumerator Stay()
    {
        yield return new WaitForSeconds(GameConfig.StoryStayTime/1000f);
        StartCoroutine(ShowOut(GameConfig.StoryOutTime / 1000f));
    }

    private IEnumerator ShowOut(float totalSecond)
    {
        _isOut = true;
        // The rate is based on the current alpha, so a fade-out started partway through the
        // fade-in still reaches 0 when the time runs out.
        float offsetText = _currentTextAlpha / totalSecond;
        float offsetBg = _currentBgAlpha / totalSecond;
        while (totalSecond > 0)
        {
            totalSecond -= Time.deltaTime;
            _currentBgAlpha = Mathf.Max(0, _currentBgAlpha - Time.deltaTime * offsetBg);
            _currentTextAlpha = Mathf.Max(0, _currentTextAlpha - Time.deltaTime * offsetText);
            SetAlpha();
            yield return null;
        }
        CloseForm();
    }    
}
