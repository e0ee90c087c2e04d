/*
 * Drives one runner that wanders between random points, grabs a nearby player or enemy, carries it
 * and throws it. Update moves it toward pointTran and picks a new point on arrival or when a low
 * ray hits an edge collider, while a chest-height ray decides grabs. Scoop parents the victim
 * under this transform, so the code treats 3 or more children as carrying and exactly 2 as
 * empty-handed. DelayThrow, Throw, ThrowComplete and OverThrow then run as a timed chain that
 * launches the victim and re-arms the isThrow and isEmbrace flags. Falling below y -2 destroys the
 * runner, and OnDestroy sets the result once Manager's enemy count reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyControl : MonoBehaviour
{
    private UIControler uiControler;

    public Animator ani;

    private Vector3 point;

    public Transform pointTran;

    private bool isActive = true;

    public bool isRun = true;

    private bool isThrow;

    [HideInInspector]
    public Transform target;
    private bool isEnemyAnim;

    public ETCJoystick etc; public bool flag = true;

    public Transform enemys;

    private Transform player;
    private bool isEmbrace = true;

    public Transform headParent;

    public Transform enemyCanvas;
    private Transform mainCamera;

    public UnityEngine.UI.Text nameLabel;

    void Start()
    {
        uiControler = GameObject.Find("manager").GetComponent<UIControler>();

        mainCamera = GameObject.Find("GamePoint").transform.Find("Main Camera");

        ani.SetInteger("enemy", 1);


        player = GameObject.Find("player").transform;

        // Staggers the start of each runner's enemy2 animation by a random 0 to 2.2 seconds.
        Invoke("enemyAnim", Random.Range(0f, 2.2f));

        // The first wander target is x in [-11, 11] and z in [-5, 5] on the ground plane, the same
        // range setPoint uses.
        point = new Vector3(Random.Range(-11f, 11f), 0, Random.Range(-5f, 5f));

        pointTran.position = point;

        //关键帧添加逻辑

        AnimationClip clip = ani.runtimeAnimatorController.animationClips[2];
        //获取攻击动作的长度
        AnimationEvent eve = new AnimationEvent();
        // Adds an event at the very end of the animator's third clip, so PlayRun fires when that
        // clip finishes; PlayRun restores the run state and, through reRun, re-arms grabbing.
        eve.functionName = "PlayRun";
        eve.time = clip.length;
        clip.AddEvent(eve);


        // Swaps the first child of headParent for a random head prefab; the int overload of
        // Random.Range excludes 14, so head_1 to head_13 can be loaded.
        if (headParent.childCount > 0)
        {

            GameObject obj = headParent.GetChild(0).gameObject;

            Destroy(obj);

            int j = Random.Range(1, 14);

            GameObject headPrefab = Resources.Load("head/head_" + j) as GameObject;

            GameObject head = Instantiate(headPrefab);

            head.transform.SetParent(headParent);

            head.transform.localPosition = Vector3.zero;

            head.transform.localEulerAngles = Vector3.zero;
        }

    }


    private void enemyAnim()
    {
        ani.SetInteger("enemy2", 1);
    }

    void Update()
    {
        // Turns the name canvas toward the camera using only the camera's x and z, so the label
        // rotates around the vertical axis without tilting.
        enemyCanvas.LookAt(new Vector3(mainCamera.position.x, enemyCanvas.position.y, mainCamera.position.z));

        // Slides a freshly grabbed target into its carry position while that slide is active.
        EnemyAnim(target, new Vector3(0.965f, 1.252f, -0.745f));

        // A third child means something is being carried, so the carry pose wins; with only the
        // two base children, grabbing armed and no throw running, the run pose is restored.
        if (transform.childCount >= 3 && isThrow == false)
        {
            ani.SetInteger("enemy3", 2);
            ani.SetInteger("enemy2", 0);
        }
        else if (isEmbrace && isThrow == false && transform.childCount == 2)
        {
            ani.SetInteger("enemy3", 0);
            ani.SetInteger("enemy2", 1);
        }

        // The carried player broke free, so its carrier releases it, resumes running and cancels
        // the pending throw. Stopping by name matches how DelayThrow was started.
        if (transform.childCount >= 3 && player.parent == transform && player.GetComponent<PlayerControler>().isMustGetOut)
        {
            player.GetComponent<PlayerControler>().isMustGetOut = false;
            player.GetComponent<PlayerControler>().BreakFree();
            PlayRun();
            target = null;
            StopCoroutine("DelayThrow");
            print("玩家挣脱");
        }

        if (isRun)
        {
            // Heads for the wander target at 2 units per second in world space.
            transform.LookAt(pointTran);

            transform.Translate(transform.forward * Time.deltaTime * 2, Space.World);
        }

        // Within 1 unit of the target a new one is chosen, so the runner never stops at a point.
        if (Vector3.Distance(transform.position, pointTran.position) <= 1)
        {
            setPoint();
        }


        // isActive makes the fall check count this runner out of Manager.enemyNum a single time.
        if (isActive)
        {
            if (transform.position.y <= -2)
            {
                isActive = false;
                Manager._instance.enemyNum--;
                Destroy(gameObject);
                Destroy(pointTran.gameObject);
            }
        }
        RayDetection();
    }

    /// <summary>
    /// 进行前方侦测
    /// </summary>
    void RayDetection()
    {
        //检测障碍物
        RaycastHit hit;

        // Two probes: the chest ray (0.8 up) looks for someone to grab and the lower ray (0.5 up)
        // looks for arena edges. Both reach 1 unit, because the maxDistance argument, not the
        // direction's length, sets the range.
        Vector3 chestPos = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);

        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);

        if (Physics.Raycast(chestPos, transform.forward * 1.2f, out hit, 1))
        {
            if (hit.transform != transform)
            {
                if (hit.transform.tag.Equals("Player") || hit.transform.tag.Equals("enemy"))
                {
                    // A grab needs both this runner and the hit body to have only their two base
                    // children, grabbing armed, and no throw underway.
                    if (transform.childCount == 2)
                    {
                        if (isEmbrace && hit.transform.childCount == 2)
                        {
                            if (isThrow == false)
                            {
                                // Disarming first allows one roll per contact; the flag comes back
                                // through reRun or OverThrow.
                                isEmbrace = false;
                                // Range(0, 11) yields 0 to 10, so values 0 to 5 succeed: 6 chances
                                // in 11.
                                int i = Random.Range(0, 11);

                                if (i < 6)
                                {
                                    // An invincible player is not grabbed and gets the same enemy3
                                    // value as a failed roll; the return also skips the edge probe
                                    // this frame.
                                    if (hit.transform.tag.Equals("Player") && player.GetComponent<PlayerControler>().isInvincible)
                                    {
                                        ani.SetInteger("enemy3", 1);
                                        return;
                                    }
                                    else
                                    {
                                        if (hit.transform.tag.Equals("Player") && !player.GetComponent<PlayerControler>().isInvincible)
                                        {
                                            // Grabbing the player takes away joystick control and
                                            // shows the struggle image.
                                            player.GetComponent<PlayerControler>().etc.enabled = false;
                                            UIControler.instance.stuggleImg.SetActive(true);
                                        }

                                        ani.SetInteger("enemy3", 2);
                                        Scoop(hit.transform);
                                        StartCoroutine("DelayThrow");
                                    }
                                }
                                else
                                {
                                    ani.SetInteger("enemy3", 1);
                                }
                            }
                        }
                    }
                }
            }
        }
        Debug.DrawRay(chestPos, transform.forward * 1.2f, Color.red);


        if (Physics.Raycast(pos, transform.forward * 0.3f, out hit, 1))
        {
            if (hit.transform.tag.Equals("collider"))
            {
                // An object tagged collider ahead marks an arena edge, so a fresh target is
                // picked.
                setPoint();
                print("碰到边缘 从新匹配位置");
            }
        }
        Debug.DrawRay(pos, transform.forward * 0.3f, Color.black);

    }

    IEnumerator DelayThrow()
    {

        // The int overload makes the wait 2, 3, 4 or 5 whole seconds, the window in which Update
        // can see the player break free.
        yield return new WaitForSeconds(Random.Range(2, 6));

        Throw();
    }

    /// <summary>
    /// 抓捕
    /// </summary>
    void Scoop(Transform t)
    {
        // Parenting raises this runner's child count to 3, the carrying signal used by Update and
        // ThrowComplete. The victim's collider is disabled and its Rigidbody destroyed so physics
        // does not pull it out of the carry.
        t.SetParent(transform);

        target = t.transform;

        isEnemyAnim = true;

        t.transform.localEulerAngles = new Vector3(-110.71f, -46, 141.6f);

        t.transform.GetComponent<CapsuleCollider>().enabled = false;

        Destroy(t.transform.GetComponent<Rigidbody>());

        // The victim stops running and takes the captive pose; a player victim also triggers a
        // device shake.
        if (t.GetComponent<EnemyControl>() != null)
        {
            t.transform.GetComponent<EnemyControl>().setAnim();
            t.transform.GetComponent<EnemyControl>().isRun = false;
        }
        else if (t.GetComponent<PlayerControler>() != null)
        {
            SDKManager._instance.Shake();
            t.transform.GetComponent<PlayerControler>().setAnim();
            t.transform.GetComponent<PlayerControler>().isRun = false;
        }
        else
        {
            Debug.LogError("组件异常！！");
        }

    }

    private void EnemyAnim(Transform enemy, Vector3 posEnd)
    {
        if (isEnemyAnim)
        {
            if (enemy == null)
            {
                isEnemyAnim = false;
                return;
            }

            // Moves 0.1 local units per frame toward posEnd, so the slide's duration depends on
            // frame rate; it ends on arrival or when the target is gone.
            enemy.transform.localPosition = Vector3.MoveTowards(enemy.transform.localPosition, posEnd, 0.1f);

            if (enemy.transform.localPosition == posEnd)
            {
                isEnemyAnim = false;
            }
        }
    }

    void Throw()
    {
        // isThrow blocks new grabs and the pose switching in Update until OverThrow runs; the
        // release itself comes 0.2 s later in ThrowComplete.
        isThrow = true;

        ani.SetInteger("enemy3", 8);

        Invoke("ThrowComplete", 0.2f);
    }

    void setPoint()
    {
        if (UIControler.levelNum == 0)
        {

            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float posX = Random.Range(-17, -18);

                float posZ = Random.Range(-9, 15);

                point = new Vector3(posX, 0, posZ);
            }
        }
        else if (UIControler.levelNum == 1)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float posX = Random.Range(-12, 8);

                float posZ = Random.Range(-12f, 13f);

                point = new Vector3(posX, 0, posZ);
            }
        }
        else if (UIControler.levelNum == 2)
        {
            for (int i = 0; i < Manager._instance.enemyPosList1.Length; i++)
            {
                float posX = Random.Range(-15, 16);

                float posZ = Random.Range(-7f, 8);

                point = new Vector3(posX, 0, posZ);
            }
        }

        // The wander target placed on pointTran is drawn from x in [-11, 11] and z in [-5, 5].
        point = new Vector3(Random.Range(-11f, 11f), 0, Random.Range(-5f, 5f));

        pointTran.position = point;
    }

    public void setAnim()
    {
        // Captive pose: enemy is set to 2 and the other two parameters are cleared.
        ani.SetInteger("enemy", 2);
        ani.SetInteger("enemy2", 0);
        ani.SetInteger("enemy3", 0);
    }

    void fan()
    {

    }

    public void PlayRun()
    {
        ani.SetInteger("enemy3", 0);
        ani.SetInteger("enemy2", 1);
        ani.SetInteger("enemy", 1);
        // Grabbing is re-armed 0.5 s after the run animation resumes.
        Invoke("reRun", 0.5f);
    }

    public void ThrowComplete()
    {
        // If the victim broke free or the target is missing, nothing is thrown, and the reset
        // still follows after 0.4 s.
        if (target == null || transform.childCount < 3)
        {
            Debug.Log("目标物体为空,人物可能逃脱成功");
            Invoke("OverThrow", 0.4f);
            return;
        }
        else
        {
            // Scoop destroyed the Rigidbody, so one is added back before the impulse; reparenting
            // under enemys removes the victim from this runner's children.
            if (target.GetComponent<Rigidbody>() == null)
            {
                target.gameObject.AddComponent<Rigidbody>();
            }

            Rigidbody rig = target.GetComponent<Rigidbody>();

            if (target.GetComponent<PlayerControler>() != null)
            {
                if (target == null || rig == null) return;

                target.parent = enemys;
                // The impulse is forward plus up, times 10: with a level forward that is a 45
                // degree launch with a magnitude of about 14.1.
                rig.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);

                // Throwing the player sets isDie, which among other effects stops CameraManager
                // from following the player.
                SDKManager._instance.isDie = true;

            }
            else if (target.GetComponent<EnemyControl>() != null)
            {
                target.parent = enemys;
                rig.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);
            }
            else
            {
                Debug.LogError("组件为null");
            }
        }

        Invoke("OverThrow", 0.4f);
    }

    public void OverThrow()
    {
        isEmbrace = true;
        isThrow = false;
        ani.SetInteger("enemy3", 0);
    }

    public void reRun()
    {
        isEmbrace = true;
    }

    private void OnDestroy()
    {
        // Runs on every destruction of a runner, including a fall; once the count is zero, the
        // result screen is set.
        if (Manager._instance.enemyNum == 0)
        {
            UIControler.instance.setResult();
        }
    }

    public void RecoverRun()
    {
        Invoke("Stand", 3f);
    }

    private void Stand()
    {
        // Keeps only the yaw, so a tilted runner stands upright before it runs again.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        ani.SetInteger("enemy", 1);
        ani.SetInteger("enemy2", 1);
        isRun = true;
    }
}
