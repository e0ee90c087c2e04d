/*
 * Handles the main panel: Start schedules MainPanelShowAd 1.8 seconds later, and OnShakeToggle
 * saves the vibration choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour
{
    private int i;

    public GameObject startButton;

    public ResultPanel resultPanel;

    private GameObject lockImg;

    void Start()
    {
        if (Manager._instance.ggType == 1 || Manager._instance.ggType == 2)
        {
            if (i > 1)
            {
            }
        }

        i++;

        Invoke("MainPanelShowAd", 1.8f);

    }

    private void MainPanelShowAd()
    {
        if (Manager._instance.ggType == 3)
        {
        }
    }

    public void OnShakeToggle(bool ison)
    {
        // Stores 1 or 0 under the PlayerPrefs key isShake so the choice survives restarts; turning
        // it on also fires one shake as feedback.
        if (ison)
        {
            SDKManager._instance.isShake = 1;
            PlayerPrefs.SetInt("isShake", SDKManager._instance.isShake);
            SDKManager._instance.Shake();
        }
        else
        {
            SDKManager._instance.isShake = 0;
            PlayerPrefs.SetInt("isShake", SDKManager._instance.isShake);
        }
    }
}
