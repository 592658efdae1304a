/*
 * Holds a player's state parsed from a positional JSON array by Refresh. It turns the server's end
 * timestamps for a damage bonus and a revive cooldown into local deadlines measured on
 * Time.realtimeSinceStartup. Once Refresh has set those deadlines, the text methods, IsAddition
 * and IsCoolDown compare them with the current real time, so they count down without more server
 * data.
 */
using Assets.Scripts.General;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

public class DefencePlayerData
{
    public ObscuredInt RankId;
    public ObscuredInt Skip;
    /// <summary>
    /// Three slots. Refresh divides each incoming entry by 100, so 75 is stored as 0.75.
    /// </summary>
    public float[] HpRatio = new float[3];
    public ObscuredInt Score;
    public ObscuredInt Amount;
    public int Process = 1;
    /// <summary>
    /// This is a local deadline in realtimeSinceStartup seconds, not a duration, and only
    /// UpdateDamgageTime sets it.
    /// </summary>
    private ObscuredFloat _damageTime;
    public ObscuredFloat DamageAddtionTime;
    public ObscuredLong ClearCoolDownTime;
    private ObscuredFloat _reviveTime;
    public bool IsKillingMode;
    public long CurrentTime;
    /// <summary>
    /// Seconds left before the damage deadline, clamped at zero once it has passed.
    /// </summary>
    public float AdditionTime
    {
        get
        {
            float ret = _damageTime - Time.realtimeSinceStartup;
            return ret > 0 ? ret : 0;
        }
    }


    /// <summary>
    /// Reads indices 0 to 8 of the array. The end times at 6 and 7 become durations by subtracting
    /// the server time at 8, so end 1000 and current 940 give 60 seconds, and then become local
    /// deadlines. When isEnter is true, the damage deadline keeps its earlier value. The revive
    /// deadline is always rewritten, and an end value of zero or below makes it expire at once.
    /// </summary>
    public void Refresh(JsonData jsonData, bool isEnter)
    {
        RankId = (int)jsonData[0];
        Skip = (int)jsonData[1];
        for (int i = 0; i < jsonData[2].Count; ++i)
        {
            HpRatio[i] = float.Parse(jsonData[2][i].ToString()) / 100;
        }
        Score = (int)jsonData[3];
        Amount = (int)jsonData[4];
        Process = (int)jsonData[5];
        long damageAddtionEnd = long.Parse(jsonData[6].ToString());
        DamageAddtionTime = (float)damageAddtionEnd;
        ClearCoolDownTime = long.Parse(jsonData[7].ToString());
        CurrentTime = long.Parse(jsonData[8].ToString());
        if (!isEnter)
        {
            if (DamageAddtionTime > 0)
            {
                UpdateDamgageTime(damageAddtionEnd - CurrentTime);
            }
            else
            {
                UpdateDamgageTime(0);
            }
        }
        if (ClearCoolDownTime > 0)
        {
            UpdateReviveTime(ClearCoolDownTime - CurrentTime);
        }
        else
        {
            UpdateReviveTime(0);
        }
    }

    public string GetTimeText()
    {
        // Truncates to whole seconds, then splits into minutes and seconds: 125 gives 2 and 5.
        int time = (int)(_damageTime - Time.realtimeSinceStartup);
        return time > 0 ? string.Format(GameConst.StringBossDamageAdditionTimeText, (int)(time / 60), (int)(time % 60)) : GameConst.StringBossDamageAddtionText;
    }

    public string GetAdditionTimeText()
    {
        int time = (int)(_damageTime - Time.realtimeSinceStartup);
        return time > 0 ? string.Format(GameConst.StringTimeText, (int)(time / 60), (int)(time % 60)) : string.Empty;
    }

    public string GetReviveText()
    {
        int time = (int)(_reviveTime - Time.realtimeSinceStartup);
        return time > 0 ? string.Format(GameConst.StringBossReviveText, (int)(time / 60), (int)(time % 60)) : string.Empty;
    }

    public bool IsAddition()
    {
        return _damageTime - Time.realtimeSinceStartup > 0;
    }

    public bool IsCoolDown()
    {
        return _reviveTime - Time.realtimeSinceStartup > 0;
    }

    /// <summary>
    /// Takes a duration in seconds and stores the current real time plus that duration. Zero or a
    /// negative value leaves the timer already expired.
    /// </summary>
    public void UpdateReviveTime(float time)
    {
        _reviveTime = time + Time.realtimeSinceStartup;
    }

    public void UpdateDamgageTime(float time)
    {
        _damageTime = time + Time.realtimeSinceStartup;
    }
}
