/*
 * Bridges the game to the Android activity and holds state that other classes read through the
 * static _instance, chiefly ggType and isPlay. Awake spawns the persistent SDKManager if none
 * exists, then asks the activity for an ad type through getGtp. In this class ggType is assigned
 * only in setGGtype, which parses a string, sets SDKManager's ad interval and timer, and may remap
 * the type. Start then schedules repeating banner calls, and the remaining methods forward ad and
 * exit requests to the activity or show a timed popup on the Canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour {

    public static Manager _instance;
    UIControler uiControler;
    /// <summary>
    /// 是否准备
    /// </summary>
    public bool isPlay;
    /// <summary>
    /// 敌人数量
    /// </summary>
    public int enemyNum;
    /// <summary>
    /// 广告类型
    /// </summary>
    public int ggType;
    public PlayerControler a;
    [HideInInspector]
    public PlayerControler playerCs;
    [HideInInspector]
    public Vector3[] enemyPosList1 = new Vector3[8];
    public AudioSource audioSource;
    public Transform resultPanel;
    void Awake()
    {
        // The prefab is loaded only when no object named SDKManager exists, and it survives scene
        // loads. Renaming the copy to the asset name removes Unity's "(Clone)" suffix, so this
        // Find matches it in later scenes.
        if (GameObject.Find("SDKManager") == null)
        {
            GameObject asset = Resources.Load("SDKManager") as GameObject;
            GameObject go = GameObject.Instantiate(asset);
            go.name = asset.name;
            DontDestroyOnLoad(go);
        }
        audioSource = GetComponent<AudioSource>();
        // Each Awake overwrites _instance, so the last Manager to wake is the one the other
        // classes reach.
        _instance = this;
        getGG();
    }

    /// <summary>
    /// 接收广告值
    /// </summary>
    public void getGG()
    {
        // The using blocks dispose the Java class and activity references once the call returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("getGtp");
        }
    }

    void Start()
    {
        uiControler = GetComponent<UIControler>();
        enemyNum = enemyPosList1.Length;
        // setBanner is invoked by name, first 2 s after Start and then every 120 s.
        InvokeRepeating("setBanner", 2, 120);
        // Requires a scene object named "player" that has a PlayerControler.
        playerCs = GameObject.Find("player").GetComponent<PlayerControler>();
    }

    /// <summary>
    /// 显示banner
    /// </summary>
    public void setBanner()
    {
        // Types 1, 2 and 3 all show the banner; any other value, including the default 0, shows
        // nothing.
        if (ggType == 1)
        {
            BannerPlay();
        }else if (ggType == 2)
        {
            BannerPlay();
        }else if (ggType == 3)
        {

            BannerPlay();
        }
    }
    /// <summary>
    /// 接收广告值
    /// </summary>
    /// <param name="id"></param>
    public void setGGtype(string id)
    {
        // A non-numeric id makes int.Parse throw, which leaves ggType unchanged and skips the rest
        // of the method.
        ggType = int.Parse(id);
        UIControler.instance.SetJlButton();
        Debug.Log("Unity取到参数：" + ggType);
        // Maps the type to an ad interval: 1 gives 60, 2 gives 30, 3 gives 10. Any other value
        // keeps the previous interval.
        if (ggType == 1)
        {
            SDKManager._instance.adInterval = 60;
        }
        else if (ggType == 2)
        {
            SDKManager._instance.adInterval = 30;
        }
        else if (ggType == 3)
        {
            SDKManager._instance.adInterval = 10;
        }
        // Type 1 is stored as 2 once its interval is chosen. For example, "1" yields an interval
        // of 60 but ggType 2. SetJlButton ran earlier and saw the unmapped value.
        if (ggType == 1)
        {
            ggType = 2;
        }
        // Restarts the timer at the interval chosen above.
        SDKManager._instance.timerNum = SDKManager._instance.adInterval;
    }

    /// <summary>
    /// 弹出提示信息框
    /// </summary>
    /// <param name="Msg">提示信息</param>
    public void ShowPopupHint(string Msg) {
        // Allows only one hint at a time. The check works because the copy is renamed to
        // "PopupHint" further down.
        if (GameObject.Find("Canvas").transform.Find("PopupHint") != null) return;
        SDKManager._instance.Shake();
        GameObject obj = Resources.Load("UI/PopupHint") as GameObject;
        GameObject g = GameObject.Instantiate(obj);
        Text text = g.transform.Find("Text").GetComponent<Text>();
        text.text = Msg;
        g.transform.SetParent(GameObject.Find("Canvas").transform);
        g.transform.localPosition = Vector3.zero;
        g.name = obj.name;
        // The hint is destroyed after 3.1 s, and only then can a new one appear.
        Destroy(g,3.1f);
    }

    /// <summary>
    /// 显示视频广告
    /// </summary>
    /// <param name="ggtp">广告类型</param>
    public void InterstitialPlay(int ggtp)
    {
        // Type 1 requests are dropped when IsShowAd() returns false. Every other type always
        // reaches ShowVideoAd.
        if (!SDKManager._instance.IsShowAd() && ggtp == 1)
        {
            
        }
        else
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ShowVideoAd", ggtp);
            }
            print("显示视频广告！");
        }
        
    }

    /// <summary>
    /// 观看视频广告获得红包
    /// </summary>
    /// <param name="ggTP">广告类型</param>
    public void videoAd(int ggTP)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Makes the same call as InterstitialPlay but without the IsShowAd check.
            jo.Call("ShowVideoAd", ggTP);
        }
    }

    /// <summary>
    /// 打开BannerAd广告
    /// </summary>
    public void BannerPlay()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("setBunnerAd");
        }
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void exitGame()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("exit");
        }
    }
}
