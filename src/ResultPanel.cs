/*
 * Runs when the result screen opens. OnEnable, which precedes Start, hides the game panel and
 * requests a type-1 video ad for ad types 1 to 3. It then advances the level counter and saves it
 * under "customsNum". Start hides the reward panels unless ggType is 2 or 3. ShowSkinLock scans
 * SDKManager.textureUnLockStr for the first character that is not 'j', shows that skin on the
 * preview model and records its index. OnFreeGetSkin requests a type-4 video ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour {

    public GameObject showTheContainer;
    public Transform headParent;
	public GameObject gamePanel;
    public GameObject jlPanel;
    GameObject model;
    void OnEnable()
    {
        print(transform.name);

        gamePanel.SetActive(false);
        // InterstitialPlay drops these type-1 requests itself when IsShowAd() is false.
        if (Manager._instance.ggType == 1 || Manager._instance.ggType == 2)
        {
            Manager._instance.InterstitialPlay(1);
        }
        else if (Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(1);
        }
        // Cycles through 0, 1, 2: from 2 it increments to 3 and wraps to 0.
        UIControler.levelNum++;
        if(UIControler.levelNum >= 3)
        {
            UIControler.levelNum = 0;
        }
        PlayerPrefs.SetInt("customsNum", UIControler.levelNum);
    }

    void Start () {
        if (Manager._instance.ggType != 2 && Manager._instance.ggType != 3)
        {
            jlPanel.SetActive(false);
            showTheContainer.SetActive(false);
        }
        model = showTheContainer.transform.Find("Model").gameObject;
        ShowSkinLock();
	}

    /// <summary>
    /// 判断字符串是否全为j字母类型
    /// </summary>
    /// <param name="str"></param>
    public bool IsAllJ(string str)
    {
        // An empty string returns true, so it is treated like an all-'j' string.
        for(int i = 0; i < str.Length; i++)
        {
            if(str[i] != 'j')return false;
        }     
        return true;
    }
    /// <summary>
    /// 显示解锁角色
    /// </summary>
    void ShowSkinLock()
    {
        if(Manager._instance.ggType == 2||Manager._instance.ggType == 3)
        {
            if(IsAllJ(SDKManager._instance.textureUnLockStr) == false)
            {
                print("成功！！！");
                //获取角色是否解锁
                for (int i = 0; i < SDKManager._instance.textureUnLockStr.Length; i++)
                {
                    if (SDKManager._instance.textureUnLockStr[i] != 'j')
                    {
                        print(model.name + i);
                        model.transform.Find("Sphere001").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Resources.Load<Texture>("Material/enemy/man" + (i+1));
                        showTheContainer.SetActive(true);
                        SDKManager._instance.skinLockNum = i;
                        break;
                    }
                }
            }
            else
            {
                // Nothing is unlockable, so both reward panels stay hidden.
                showTheContainer.SetActive(false);
                jlPanel.SetActive(false);
            }
        }
        else
        {
            showTheContainer.SetActive(false);
            jlPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 获取获取解锁的角色Skin
    /// </summary>
    public void OnFreeGetSkin()
    {
        // Types 1 to 3 request video ad type 4; any other type does nothing.
        if (Manager._instance.ggType == 2||Manager._instance.ggType == 1)
        {
            Manager._instance.InterstitialPlay(4);
        }else if(Manager._instance.ggType == 3)
        {
            Manager._instance.InterstitialPlay(4);
        }
        
    }
}
