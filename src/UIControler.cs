/*
 * Runs the menu, the countdown and the start of each round. Awake restores the sound setting and
 * the level index from PlayerPrefs and shows only the matching map. Start binds the player and
 * fills the name field. startGame hides the menu and starts a repeating Timer that counts down and
 * then calls StartAction, which spawns eight enemies at random positions whose ranges depend on
 * levelNum. setPlayerSkin steps through textures or head prefabs and shows lockImg for locked
 * ones, and startGame refuses to begin while lockImg is shown. State is shared through the static
 * instance and levelNum and through Manager._instance and SDKManager._instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Threading;
using Pathfinding.RVO;
using UnityEngine.SceneManagement;
public class UIControler : MonoBehaviour
{
    public CameraManager cameraManager;
    public GameObject mainPanel;
    public GameObject resultPanel;
    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one other code reaches.
    /// </summary>
    public static UIControler instance;

    public Transform enemyPoint;
    public Material[] arr;
    /// <summary>
    /// Index of the player texture, kept in 0..9 by wrapping in setPlayerSkin.
    /// </summary>
    private int skinCount;
    public GameObject sound1;
    public GameObject sound2;
    [HideInInspector]
    public PlayerControler player;
    public Text TimerLabel;
    public GameObject Hint;
    [HideInInspector]
    public int sceneType;//1代表玩家 2代表敌人
    private int skinCountBtCount = 0; //记录点击皮肤次数
    [HideInInspector]
    public static int levelNum;
    public Transform maps;
    public GameObject enemys;
    public GameObject failPanel;
    public AudioSource bgm;    //背景音乐
    public AudioSource click;
    public GameObject jlStartButton;
    public GameObject jlAddLvButton;
    public GameObject jlcolorButton;
    public GameObject jlSkinButton;
    public Transform startButton;
    public InputField inputField;
    public GameObject gamePanel;
    public GameObject stuggleImg;
    public Transform headParent;
    public GameObject yanwuRight;
    public GameObject yanwuLeft;
    /// <summary>
    /// Index of the head prefab, kept in 0..12; index 0 means no head object is shown.
    /// </summary>
    private int skinCount2 = 0;

    public Toggle skinToggle;
    public Toggle colorToggle;

    public GameObject lockImg;

    private void Awake()
    {
        instance = this;
        if (PlayerPrefs.HasKey("audioSource"))
        {
            // A stored 1 means sound on, shown by sound1; any other value activates sound2, which
            // Update reads as muted.
            PlayAudio = PlayerPrefs.GetInt("audioSource");
            if (PlayAudio == 1)
            {
                sound1.SetActive(true);
                sound2.SetActive(false);
            }
            else
            {
                sound2.SetActive(true);
                sound1.SetActive(false);
            }
        }
        if (PlayerPrefs.HasKey("customsNum"))
        {
            levelNum = PlayerPrefs.GetInt("customsNum");
        }
        // With mapCount 3 the valid levels are 0..2, so a stored 3 or higher falls back to level
        // 0.
        if (levelNum >= mapCount)
        {
            levelNum = 0;
        }

        // Only the child of maps at index levelNum stays active. StartAction uses the same index
        // to pick enemy spawn ranges.
        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == levelNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // GameObject.Find returns null when no object is named "player", and the GetComponent call
        // then throws.
        player = GameObject.Find("player").GetComponent<PlayerControler>();
        // When ggType is 0 the jl buttons keep whatever state the scene gave them.
        if (Manager._instance.ggType != 0)
        {
            SetJlButton();
        }
        if (PlayerPrefs.HasKey("playerName"))
        {
            SDKManager._instance.playerName = PlayerPrefs.GetString("playerName");
        }
        inputField.text = SDKManager._instance.playerName;
        yanwuRight.SetActive(false);
        yanwuLeft.SetActive(false);
    }

    public void SetJlButton()
    {
        // ggType 1, 2 or 3 shows the three jl buttons; any other non-zero value hides them and
        // moves the start button to x = 0.
        if (Manager._instance.ggType == 2 || Manager._instance.ggType == 3 || Manager._instance.ggType == 1)
        {
            jlcolorButton.SetActive(true);
            jlStartButton.SetActive(true);
            jlAddLvButton.SetActive(true);
        }
        else
        {
            jlcolorButton.SetActive(false);
            jlStartButton.SetActive(false);
            jlAddLvButton.SetActive(false);
            Vector3 v = startButton.localPosition;
            v.x = 0;
            startButton.localPosition = v;
        }
    }

    public int PlayAudio = 1;
    // Update is called once per frame
    void Update()
    {
        // Runs every frame: sound1 being active is the single source of truth, and the result is
        // mirrored into both AudioSources and PlayerPrefs.
        if (sound1.activeSelf)
        {
            bgm.mute = false;
            click.mute = false;
            PlayerPrefs.SetInt("audioSource", 1);
        }
        else
        {
            bgm.mute = true;
            click.mute = true;
            PlayerPrefs.SetInt("audioSource", 0);
        }
    }

    int mapCount = 3; //地图个数
    private int skinTypeNum = 1;

    public void colorToggleClick(bool ison)
    {
        // Only the toggle being switched on acts; setPlayerSkin(0) re-applies the current index
        // and refreshes lockImg without stepping.
        if (ison)
        {
            skinTypeNum = 1;
            setPlayerSkin(0);
        }
    }

    public void skinToggleClick(bool ison)
    {
        if (ison)
        {
            skinTypeNum = 2;
            setPlayerSkin(0);
        }
    }

    public void setPlayerSkin(int i)
    {
        if (skinTypeNum == 1)
        {
            Material mat = PlayerControler.instance.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0];

            // i is added to the index and only one step past either end is wrapped: 0 + (-1) = -1
            // becomes 9, and 9 + 1 = 10 becomes 0.
            skinCount = skinCount + i;
            skinCountBtCount++;
            // Every second call on this counter (2, 4, 6, …) plays interstitial 1, but only when
            // ggType is 2 or 3; calls with i = 0 from the toggles count too.
            if (skinCountBtCount % 2 == 0)
            {
                if (Manager._instance.ggType == 2 || Manager._instance.ggType == 3)
                {
                    Manager._instance.InterstitialPlay(1);
                }
            }
            if (skinCount < 0)
            {
                skinCount = 9;
            }
            if (skinCount > 9)
            {
                skinCount = 0;
            }
            // Any character other than 'j' at the index marks that texture as locked; the string
            // needs at least 10 characters.
            if (SDKManager._instance.textureUnLockStr[skinCount] != 'j')
            {
                lockImg.SetActive(true);
            }
            else
            {
                lockImg.SetActive(false);
            }
            // Texture names are 1-based, so index 0 loads "man1" and index 9 loads "man10".
            PlayerControler.instance.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (skinCount + 1));
        }
        else if (skinTypeNum == 2)
        {
            skinCountBtCount++;
            if (skinCountBtCount % 2 == 0)
            {
                if (Manager._instance.ggType == 2 || Manager._instance.ggType == 3)
                {
                    Manager._instance.InterstitialPlay(1);
                }
            }
            skinCount2 = skinCount2 + i;
            if (skinCount2 < 0)
            {
                skinCount2 = 12;
            }
            if (skinCount2 > 12)
            {
                skinCount2 = 0;
            }
            // Same lock rule for heads; skinUnLockStr needs at least 13 characters.
            if (SDKManager._instance.skinUnLockStr[skinCount2] != 'j')
            {
                lockImg.SetActive(true);
            }
            else
            {
                lockImg.SetActive(false);
            }
            GameObject skinGo = Resources.Load("head/head_" + (skinCount2 + 1)) as GameObject;
            // Destroy takes effect at the end of the frame and removes only the first child of
            // headParent.
            if (headParent.childCount > 0)
            {
                Transform childGo = headParent.GetChild(0);
                Destroy(childGo.gameObject);
            }
            // The prefab for index 0 ("head_1") is loaded but never instantiated, so the first
            // entry shows the bare player.
            if (skinCount2 > 0)
            {
                GameObject go = GameObject.Instantiate(skinGo);

                go.transform.SetParent(headParent);
                go.transform.localPosition = new Vector3(0, 0.25f, 0);
                go.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    public void startGame(int i)
    {
        // lockImg is driven by setPlayerSkin, so a locked texture or head blocks the start.
        if (lockImg.activeInHierarchy)
        {
            Manager._instance.ShowPopupHint("请先解锁该皮肤");
            return;
        }
        // An empty field stores the default guest name, so a later Start has a saved name to
        // restore.
        if (inputField.text == string.Empty)
        {
            SDKManager._instance.playerName = "游客";
            PlayerPrefs.SetString("playerName", SDKManager._instance.playerName);
        }
        else
        {
            SDKManager._instance.playerName = inputField.text;
            PlayerPrefs.SetString("playerName", SDKManager._instance.playerName);
        }
        player.nameLabel.text = SDKManager._instance.playerName;
        cameraManager.PlayStartAnim();
        mainPanel.SetActive(false);
        TimerLabel.gameObject.SetActive(true);
        Hint.SetActive(true);
        timer = 3;
        TimerLabel.text = timer.ToString();
        // Timer only starts the round when the countdown reaches 0 while this flag is true;
        // StartAction clears it.
        isPause = true;
        // The repeating Timer keeps running after a round starts, so later calls only reset timer
        // and isPause and reuse it rather than adding a second repeat.
        if (isOne)
        {
            InvokeRepeating("Timer", 1, 1);
        }
    }
    private int timer = 3;
    [HideInInspector]
    public bool isPause = true;
    private bool isOne = true;

    /// <summary>
    /// 复活按钮
    /// </summary>
    public void OnWdButtonClick()
    {
        // ggType 1, 2 and 3 all play interstitial 2; other values do nothing.
        if(Manager._instance.ggType == 2 || Manager._instance.ggType == 1)
        {
            Manager._instance.InterstitialPlay(2);
        }
        else if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(2);
        }
    }

    /// <summary>
    /// 开启无敌功能
    /// </summary>
    /// <param name="str"></param>
    public void InvincivbleCall(string str)
    {
        // StartAction reads this flag to show wdEffect and to schedule CloseInvincible 20 seconds
        // later.
        player.isInvincible = true;
        print("开启无敌模式");
    }
    /// <summary>
    /// 挣脱按钮
    /// </summary>
    public void OnStuggleClick()
    {
        // Sets a flag on the player and hides the button's image.
        player.isMustGetOut = true;
        stuggleImg.SetActive(false);
    }
    /// <summary>
    /// 加等级按钮
    /// </summary>
    public void OnAddLevelClick()
    {
        // ggType 1, 2 and 3 all play interstitial 3; other values do nothing.
        if (Manager._instance.ggType == 2 || Manager._instance.ggType == 1)
        {
            Manager._instance.InterstitialPlay(3);
        }
        else if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(3);
        }
    }

    public void StartAction()
    {
        gamePanel.SetActive(true);
        yanwuRight.SetActive(true);
        yanwuLeft.SetActive(true);
        if(player.isInvincible)
        {
            player.wdEffect.SetActive(true);
            Invoke("CloseInvincible", 20);
        }
        isPause = false;
        PlayerControler.instance.setPlayerAnim();
        GameObject go = Resources.Load<GameObject>("Prefab/Player/enemy/enemy");
        // A new array of eight spawn points is stored on Manager, so its length sets enemyNum
        // below.
        Manager._instance.enemyPosList1 = new Vector3[8];
        // A levelNum outside 0..2 leaves every spawn point at Vector3.zero.
        if(levelNum == 0)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                // Random.Range with two ints excludes the maximum, so x is a whole number from -17
                // to 16 and z from -8 to 2.
                float x = UnityEngine.Random.Range(-17, 17);
                float z = UnityEngine.Random.Range(-8, 3);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        else if (levelNum == 1)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                // x uses the int overload (-7..7), while the float 5.5f makes z a float from -5.5
                // to 11, both ends included.
                float x = UnityEngine.Random.Range(-7, 8);
                float z = UnityEngine.Random.Range(-5.5f, 11);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        else if (levelNum == 2)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float x = UnityEngine.Random.Range(-15, 16);
                // The float -7f makes z a float from -7 to 8, while x is an int from -15 to 15.
                float z = UnityEngine.Random.Range(-7f, 8);
                Manager._instance.enemyPosList1[i] = new Vector3(x, 0, z);
            }
        }
        
        List<string> enemyHasNames = new List<string>();
        for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
        {
            GameObject enemy = GameObject.Instantiate(go);
            enemy.transform.SetParent(enemys.transform);
            enemy.transform.localPosition = Manager._instance.enemyPosList1[i];
            EnemyControl enemyControl = enemy.GetComponent<EnemyControl>();
            // Each enemy gets its own copy of enemyPoint, created at the same coordinates as its
            // spawn point.
            enemyControl.pointTran = Instantiate(enemyPoint, Manager._instance.enemyPosList1[i], Quaternion.identity);
            // The int range 1..10 picks textures "man1" to "man10", the same set the player can
            // choose.
            enemy.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + UnityEngine.Random.Range(1, 11));

            bool diff = false;
            int enemyNameCount =UnityEngine.Random.Range(0, SDKManager._instance.enemyNameArray.Length);
            // The used-name list is cleared once it holds every name, so the retry loop below can
            // end. With 5 names, enemies 1 to 5 get different names, the list is cleared at the
            // 6th, and enemies 6 to 8 may repeat earlier names.
            if (enemyHasNames.Count >= SDKManager._instance.enemyNameArray.Length)
            {
                enemyHasNames.Clear();
            }
            // Keeps drawing random indices until it finds a name that is not yet in the used list.
            while (true)
            {
                diff = true;
                for (int j = 0; j < enemyHasNames.Count; j++)
                {
                    if (enemyHasNames[j].Equals(SDKManager._instance.enemyNameArray[enemyNameCount]))
                    {
                        diff = false;
                        enemyNameCount = UnityEngine.Random.Range(0, SDKManager._instance.enemyNameArray.Length);
                        break;
                    }
                }
                if (diff == true)
                {
                    enemyHasNames.Add(SDKManager._instance.enemyNameArray[enemyNameCount]);
                    break;
                }
            }
            enemyControl.nameLabel.text = SDKManager._instance.enemyNameArray[enemyNameCount];
        }
        Manager._instance.isPlay = true;
        // Set to 8, the number of spawn points.
        Manager._instance.enemyNum = Manager._instance.enemyPosList1.Length;
    }

    private void CloseInvincible()
    {
        player.wdEffect.SetActive(false);
        player.isInvincible = false;
    }

    public void Timer()
    {

        // After startGame the ticks show 2, 1 and 0 one second apart, and the tick after 0 starts
        // the round, about four seconds after the click. After that, timer keeps counting down
        // past 0 because isPause is false.
        if (timer == 0 && isPause)
        {
            TimerLabel.gameObject.SetActive(false);
            Hint.SetActive(false);
            StartAction();
            timer = 3;
            TimerLabel.text = timer.ToString();
            return;
        }
        timer--;
        TimerLabel.text = timer.ToString();
    }

    public void backClick()
    {
        isOne = false;
        // LoadScene reloads "play", and Awake in the new scene re-reads levelNum and picks the map
        // again.
        if (levelNum > mapCount)
        {
            levelNum = 0;
        }
        for (int i = 0; i < maps.childCount; i++)
        {
            if (i == levelNum)
            {
                maps.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                maps.GetChild(i).gameObject.SetActive(false);
            }
        }
        resultPanel.SetActive(false);
        mainPanel.SetActive(true);
        SceneManager.LoadScene("play");
    }
    public void setResult1()
    {
        // Shows the result panel only, leaving Manager.isPlay and the animator unchanged.
        resultPanel.SetActive(true);
    }
    public void setResult()
    {
        resultPanel.SetActive(true);
        Manager._instance.isPlay = false;
        // The value 10 is written to the "isrun" animator parameter.
        PlayerControler.instance.animator.SetInteger("isrun", 10);
    }

    public void setSound()
    {
        // Silent when sound is off, because Update mutes this source.
        click.Play();
    }
}
