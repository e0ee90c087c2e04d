/*
 * Keeps the camera's parent pivot on the player. Start snaps the pivot there once. After
 * PlayStartAnim sets the start flag and triggers the CameraAnim animation, Update follows the
 * player every frame until SDKManager reports death.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{


    private Transform cameraPoint;
    public Transform player;
    private Animator atr;
    private bool isStart;

    void Start()
    {
        player = GameObject.Find("player").transform;
        atr = GetComponent<Animator>();
        cameraPoint = transform.parent;
        cameraPoint.position = player.position;
        isStart = false;
    }

    private void Update()
    {
        if (isStart && !SDKManager._instance.isDie)
        {
            cameraPoint.position = player.position;
        }
    }
    public void PlayStartAnim()
    {
        isStart = true;
        atr.SetInteger("CameraAnim", 1);
    }
}
