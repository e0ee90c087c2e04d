using UnityEngine;

/// <summary>
/// Kept across scene loads: the ad countdown, the vibration setting, the player's name and what is
/// unlocked.
/// </summary>
public class SDKManager : MonoBehaviour
{
    public static SDKManager _instance;
    /// <summary>
    /// 玩家被扔出
    /// </summary>
    [HideInInspector]
    public bool isDie;
    /// <summary>
    /// 是否震动 1开 0关
    /// </summary>
    public int isShake = 1;
    public string playerName = "";
    // One character for each colour man1..man10 and each head slot 0..12; 'j' means unlocked.
    public string textureUnLockStr = "jjjjjnnnnn";
    public string skinUnLockStr = "jjjjjjjnnnnnn";
    [HideInInspector]
    public int skinLockNum;
    public string[] enemyNameArray = { "小明", "阿强", "大壮", "小美", "老王", "二狗", "铁柱", "翠花", "阿飞", "小龙", "胖虎", "静香" };
    /// <summary>
    /// 广告间隔(秒)
    /// </summary>
    public int adInterval = 60;
    public int timerNum = 60;

    void Awake()
    {
        _instance = this;
        if (PlayerPrefs.HasKey("isShake"))
        {
            isShake = PlayerPrefs.GetInt("isShake");
        }
        InvokeRepeating("CountDown", 1, 1);
    }

    void CountDown()
    {
        if (timerNum > 0)
        {
            timerNum--;
        }
    }

    /// <summary>
    /// True once the countdown has run out; the countdown then starts again.
    /// </summary>
    public bool IsShowAd()
    {
        if (timerNum > 0)
        {
            return false;
        }
        timerNum = adInterval;
        return true;
    }

    /// <summary>
    /// 震动
    /// </summary>
    public void Shake()
    {
        if (isShake == 1)
        {
            Handheld.Vibrate();
        }
    }
}
