/*
 * Runs the player each frame. While Manager.isPlay and isRun are set, it moves forward; a click on
 * an enemy in front of it scoops that enemy up. The enemy then becomes a child, and the code
 * treats a child count of 3 as "carrying". A second click within 40 frames throws the carried
 * enemy, and each frame there is a small chance it slips free. Animator integers isrun and isrun2
 * select the states. Follow-up steps are chained by name through Invoke: ThrowComplete then
 * OverThrow, the PlayRun clip event then TomakeplayAttake, and BreakFree then ReturnRun.
 */
using UnityEngine;

public class PlayerControler : MonoBehaviour {

    public Animator animator;
    public static PlayerControler instance;

    /// <summary>
    /// Gates the empty-grab animation (isrun 3). Clearing it on use means it plays once until
    /// TomakeplayAttake sets it again.
    /// </summary>
    bool isEmbrace = true;
    /// <summary>
    /// Counts Update calls rather than seconds, so the double-click window depends on frame rate.
    /// </summary>
    int clickTimer;
    bool isTriggerClick;
    bool isTriggerDoubleClick;
    bool isEnemyAnim;
    bool isThrow;
    [HideInInspector]
    public bool isRun = true;
    [HideInInspector]
    public bool isFail;
    [HideInInspector]
    public bool isMustGetOut;
    [HideInInspector]
    public Transform target;
    public ETCJoystick etc;
    [HideInInspector]
    public bool isInvincible;
    public int hitProbability = 9;
    public GameObject wdEffect;
    public UnityEngine.UI.Text nameLabel;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
        }
        SDKManager._instance.isDie = false;
        // Needs at least five clips. PlayRun fires when clip index 4 reaches its end.
        AnimationClip clip = animator.runtimeAnimatorController.animationClips[4];
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "PlayRun";
        evt.time = clip.length;
        clip.AddEvent(evt);

        
    }

    /// <summary>
    /// 设置新的角色动画
    /// </summary>
    public void setAnim()
    {
        animator.SetInteger("isrun", 6);
        animator.SetInteger("isrun2", 0);
    }

    // Update is called once per frame
    void Update()
    {

        // A third child means an enemy was scooped, since Scoop parents it under the player.
        if(transform.childCount == 3)
        {
            animator.SetInteger("isrun", 2); 
        }
        if (isThrow)
        {
            animator.SetInteger("isrun", 8);
        }
        if (isFail)
        {
            UIControler.instance.stuggleImg.SetActive(false);
        }
        // Runs every frame; EnemyAnim itself does nothing unless a scoop has just started.
        EnemyAnim(target, new Vector3(0.769F, 2.063F, -0.643F));
        
        if (isTriggerClick)
        {
            IsDoubleHit();
        }

        if (Manager._instance.isPlay && isRun)
        {
            // Moves 3 units per second along the facing direction in world space.
            transform.Translate(transform.forward * Time.deltaTime * 3, Space.World);
        }

        if (transform.childCount == 3)
        {
            // Random.Range(1,500) returns 1 to 499, so the enemy escapes with a 1/499 chance per
            // frame. At 60 fps that averages about 8 s.
            if(Random.Range(1,500) == 1)
            {
                
                // The released enemy is moved under the enemies container. It gets a Rigidbody
                // with X and Z rotation frozen and its collider back, and resumes running if it
                // has an EnemyControl.
                target.transform.SetParent(UIControler.instance.enemys.transform);
                Rigidbody body = target.gameObject.AddComponent<Rigidbody>();
                body.constraints = RigidbodyConstraints.FreezeRotationX;
                // Z rotation is frozen as well as X.
                body.constraints |= RigidbodyConstraints.FreezeRotationZ;
                target.transform.GetComponent<CapsuleCollider>().enabled = true;
                // The enemy was reparented just above, so this count is read after it left.
                if (transform.childCount < 3)
                {
                    animator.SetInteger("isrun", 0);
                }
                if(target.GetComponent<EnemyControl>() != null)
                {
                    target.GetComponent<EnemyControl>().RecoverRun();
                }
                
                target = null;
                
            }
            // The first click while carrying starts the frame count. A click while
            // isTriggerDoubleClick is set starts the throw. isTriggerClick is set again after a
            // throw, so counting restarts.
            if (Input.GetMouseButtonDown(0))
            {
                if (isTriggerDoubleClick)
                {
                    clickTimer = 0;
                    isThrow = true;
                    animator.SetInteger("isrun", 8);
                    animator.SetInteger("isrun2", 1);
                    Invoke("ThrowComplete", 0.2f);
                    isTriggerClick = false;
                    isTriggerDoubleClick = false;
                }
                isTriggerClick = true;
            }
            
        }

        RaycastHit hit;
        Vector3 up = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        // The ray starts 0.8 above the player's origin and reaches at most 1 unit forward.
        if (Physics.Raycast(up, transform.forward * 1.2f, out hit, 1))
        {
           
            // Random.Range(1,11) yields 1 to 10, so with the default hitProbability of 9 a scoop
            // succeeds on 8 of 10 values.
            if (hit.transform.tag.Equals("enemy") && Input.GetMouseButtonDown(0) && transform.childCount < 3
                && hit.transform.childCount < 3 && !isThrow && Random.Range(1, 11) < hitProbability)
            {
                animator.SetInteger("isrun", 2);
                animator.SetInteger("isrun2", 0);
                Scoop(hit.transform);
            }
        }
        else if(Input.GetMouseButtonDown(0) && isEmbrace && transform.childCount < 3 && Manager._instance.isPlay && !isThrow)
        {
            isEmbrace = false;
            animator.SetInteger("isrun", 3);
        }
        // Falling below y = -2 shows the fail panel on every frame spent down there.
        if (transform.position.y <= -2)
        {
            UIControler.instance.failPanel.SetActive(true);
        }
        Debug.DrawRay(up, transform.forward * 1.2F, Color.red);
    }
    /// <summary>
    /// 舀
    /// </summary>
    /// <param name="t"></param>
    private void Scoop(Transform t)
    {
        // Parents the enemy under the player, which makes the child-count check true. It also
        // starts the slide toward the carry pose and sets a fixed rotation. The enemy's collider
        // is disabled and its Rigidbody removed so physics does not move it while held. The enemy
        // needs both CapsuleCollider and EnemyControl.
        SDKManager._instance.Shake();
        t.transform.parent = transform;
        target = t.transform;
        isEnemyAnim = true;
        t.transform.localEulerAngles = new Vector3(-138.71F, 88.519F, 0.71F);
        t.transform.GetComponent<CapsuleCollider>().enabled = false;
        Destroy(t.transform.GetComponent<Rigidbody>());
        t.transform.GetComponent<EnemyControl>().setAnim();
        t.transform.GetComponent<EnemyControl>().isRun = false;
    }
    /// <summary>
    /// 人物动画
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="posEnd"></param>
    void EnemyAnim(Transform enemy, Vector3 posEnd)
    {
        // MoveTowards moves at most 0.1 local units per frame and lands exactly on posEnd, which
        // ends the slide. A null target also ends it.
        if (isEnemyAnim)
        {
            if (enemy == null)
            {
                isEnemyAnim = false;
                return;
            }
            enemy.transform.localPosition = Vector3.MoveTowards(enemy.transform.localPosition, posEnd, 0.1F);
            if(enemy.transform.localPosition == posEnd)
            {
                isEnemyAnim = false;
            }
        }
    }
    /// <summary>
    /// 动画回调
    /// </summary>
    public void PlayRun()
    {
        animator.SetInteger("isrun", 0);
        // isEmbrace is restored 0.5 s after the clip ends.
        Invoke("TomakeplayAttake", 0.5f);
        print("报动画播放完毕");
    }

    public void ThrowComplete()
    {
        if (isThrow)
        {
            // Looks up the child by its instantiated name. The enemy is moved to the player's
            // parent and pushed by (forward + up) × 10; with forward (0,0,1) the impulse is
            // (0,10,10).
            if (transform.Find("enemy(Clone)") != null && target != null)
            {
                Rigidbody r = transform.Find("enemy(Clone)").gameObject.AddComponent<Rigidbody>();
                transform.Find("enemy(Clone)").parent = transform.parent;
                r.AddForce((transform.forward + Vector3.up) * 10, ForceMode.Impulse);
                // Every branch calls OverThrow after 0.4 s, which clears isThrow and resets the
                // animation.
                Invoke("OverThrow", 0.4f);
            }
            else
            {
                Invoke("OverThrow", 0.4f);
            }
        }
        else
        {
            Invoke("OverThrow", 0.4f);
        }
    }

    public void OverThrow()
    {
        isThrow = false;
        animator.SetInteger("isrun", 0);
    }

    public void TomakeplayAttake()
    {
        isEmbrace = true;
    }

    public void setPlayerAnim()
    {
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2", 1);
    }

    public void IsDoubleHit()
    {
        // Frames 1 to 39 keep the window open. On frame 40 the count and both click flags reset;
        // for example, a second click on frame 25 throws.
        clickTimer++;
        if (clickTimer < 40)
        {
            isTriggerDoubleClick = true;
        }
        else if (clickTimer >= 40)
        {
            clickTimer = 0;
            isTriggerClick = false;
            isTriggerDoubleClick = false;
        }
    }

    /// <summary>
    /// 玩家挣脱
    /// </summary>
    public void BreakFree()
    {

        // Moves the player under the topmost ancestor of its hierarchy. It then re-enables its
        // collider and makes sure it has a Rigidbody with X and Z rotation frozen.
        transform.SetParent(transform.root);
        transform.GetComponent<CapsuleCollider>().enabled = true;
        Rigidbody body;
        if(transform.GetComponent<Rigidbody>()== null)
        {
            body = gameObject.AddComponent<Rigidbody>();
        }
        body = transform.GetComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        body.isKinematic = true;
        body.isKinematic = false;
        // After 3 s ReturnRun resets facing to (0,180,0), plays the run state, and re-enables
        // isPlay, isRun and the joystick.
        Invoke("ReturnRun", 3F);
    }

    void ReturnRun()
    {
        transform.localEulerAngles = new Vector3(0, 180, 0);
        animator.SetInteger("isrun", 1);
        animator.SetInteger("isrun2", 1);
        Manager._instance.isPlay = true;
        isRun = true;
        etc.enabled = true;
    }
}
