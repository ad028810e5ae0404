/*
 * Drives the runner character. While alive, each frame reads keyboard and touch input, counts down
 * its timers and pins the body to its starting z. Entering an obstacle trigger stores a
 * UniqJumpTrigger in jumpTrigger and passes the obstacle size to the Animator; jump and roll
 * requests then pick an action from that trigger. An action sets currentActionType, starts an
 * animation through MecanimHelper and may ease the body toward the trigger; CheckActionEnd puts it
 * back to None once the Animator returns to its run state. InAir gates all input and is cleared by
 * ground contacts. Fail hands control to the ragdoll.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Until then, the Instance getter falls back to FindObjectOfType and returns
    /// that result without storing it here.
    /// </summary>
    private static Player instance;
    public GameManager GM;

    public AnimState CurrentAnimState;
    public Direction CurrentDirection;
    /// <summary>
    /// Seconds of input lock. UpdateAnimation counts it down to 0, and UpdateInput accepts keys
    /// only when it is exactly 0.
    /// </summary>
    public float AnimTime;

    public UniqJump StartupUniqJump;
    public UniqJump CurrentUniqJump;
    public UniqJumpOnBox CurrentUniqJumpOnBox;
    public UniqRoll CurrentUniqRoll;


    public bool IsJumpOnBox;
    public bool IsBonus;
    private Rigidbody rb;
    public Animator anim;
    public BoxCollider Collider;
    public CapsuleCollider MainCollider;
    public SphereCollider Trigger;

    public GameObject MessageUniqJump, MessageScores;
    public Transform CanvasMain;

    /// <summary>
    /// Has an effect only while positive: StartUniqJump then awards, and UpdateAnimation counts it
    /// down and resets the uniq-jump state as it drops below zero.
    /// </summary>
    private float newJumpTimer;

    public UniqJump YourUniqJump;
    public int CurrentLevel;

    public float Speed = 0.15f;

    public float Jump = 6f;
    public float JumpOnBox = 4f;
    public float Roll = 4f;
    public bool InAir = true;

    public float AnimTimerJump = 0.5f;
    public float AnimTimerJumpOnBox = 0.5f;
    public float AnimTimerRoll = 0.5f;

    public bool IsAlwaysRun = true;

    public Transform[] StartPoint;
    private Vector2 StartPos;

    /// <summary>
    /// Minimum touch travel for a swipe, in screen pixels; Awake sets it to 10.
    /// </summary>
    private float minMovement;

    /// <summary>
    /// Finger being tracked by Swipe; -1 means none, so the next touch that begins is taken.
    /// </summary>
    private int SwipeID = -1;

    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                Player player = FindObjectOfType<Player>();
                if(player == null)
                {
                    Debug.Log("There is no player in scene");
                    return null;
                }
                return player;
            }

            return instance;
        }
    }

    /// <summary>
    /// Starting z, captured in Awake and written back every frame by UpdateAnimation so the body
    /// cannot drift sideways.
    /// </summary>
    float z;

    public float dx;
    float dxc;
    float dxp;
    float dxt;

    public GameObject msg;

    public bool IsDead;

    // Sounds
    [Header("Sounds")]
    public AudioSource SoundJumpStart;
    public AudioSource SoundJumpEnd;
    public AudioSource SoundCoin;

    // Ragdoll
    public GameObject RagDoll, Model;

    // Transform arrays for ragdoll
    public Transform[] MMtr;
    public Transform[] RDtr;

    [HideInInspector]
    [SerializeField]
    public List<AnimationOffset> animationsOffsets;

    public void Awake()
    {
        instance = this;

        this.z = this.transform.position.z;

        this.rb = GetComponent<Rigidbody>();
        this.anim = GetComponent<Animator>();

        // Ensures each ActionType value has at least one AnimationOffset. Entries already
        // serialized are kept, so only missing types get a new default entry.
        if (this.animationsOffsets == null) this.animationsOffsets = new List<AnimationOffset>();
        ActionType[] values = Enum.GetValues(typeof(ActionType)) as ActionType[];
        foreach (ActionType type in values) if (!this.animationsOffsets.Exists(o => o.type == type)) 
        {
            AnimationOffset offset = new AnimationOffset();
            offset.type = type;
            this.animationsOffsets.Add(offset);
        }

        // PlayerPrefs.GetInt returns 0 when the key was never saved.
        CurrentLevel = PlayerPrefs.GetInt("levelCurrent");
        Debug.Log("LVL=" + CurrentLevel);

        minMovement = 10;
    }

    public ActionType currentActionType;
    public ActionType nextAction;

    public bool autopilot;

    /// <summary>
    /// A roll inside a Roll trigger becomes Roll and eases toward the trigger over 0.2 s. Anywhere
    /// else it is FreeRoll with no adjustment. Either way, CheckActionEnd later resets the action.
    /// </summary>
    private void PerformRoll()
    {
        if(jumpTrigger != null && jumpTrigger.actionType == ActionType.Roll) 
        {
            currentActionType = ActionType.Roll;
            AdjustPosition(jumpTrigger.transform.position, 0.2f);
        }
        else
        {
            currentActionType = ActionType.FreeRoll;
        }
        StartCoroutine(CheckActionEnd(currentActionType));
        MecanimHelper.SetFinitAnimation(anim, "roll", true);
    }

    public void ButtonRoll()
    {
        // Unlike ButtonJump, this leaves InAir unchanged, so the character stays grounded during a
        // roll.
        if (!InAir)
        {
            CurrentDirection = Direction.Down;
            PerformRoll();
        }
    }

    public void ButtonJump()
    {
        if (!InAir)
        {
            CurrentDirection = Direction.Up;
            // InAir is set before acting, so a swipe handled later in the same Update cannot start
            // a second jump.
            InAir = true;
            PerformAction();
        }
    }
    
    /// <summary>
    /// While newJumpTimer is positive, a high uniq jump shows msg and any other jump adds 100
    /// points. Both cases play the coin sound, refresh the score text and spawn a scaling
    /// MessageScores copy. AnimTime is set in every case.
    /// </summary>
    public void StartUniqJump()
    {
        if(newJumpTimer > 0f)
        {
            if(YourUniqJump == UniqJump.Uniq_Jump_High)
            {
                msg.SetActive(true);
            }
            else
            {
                // score
                GM.ScoresOnCurrentLevel += 100;
            }


            SoundCoin.Play();
            GM.TextScores.text = GM.ScoresOnCurrentLevel.ToString();
            GameObject msgGame = Instantiate(MessageScores, MessageScores.transform.position, Quaternion.identity);
            msgGame.GetComponent<ScalerEffect>().SetOn();
            // Assigning parent keeps the world position given to Instantiate.
            msgGame.transform.parent = CanvasMain;
        }
        
        AnimTime = AnimTimerJump;
    }

    public void StartUniqJumpOnBox()
    {
        AnimTime = AnimTimerJumpOnBox;
    }

    public void UniqRoll()
    {
        CurrentDirection = Direction.Down;
        AnimTime = AnimTimerRoll;
    }


    Vector3 gap;
    Vector3 current;
    Vector3 prev;

    /// <summary>
    /// Stores the offset in shared fields, which AdjustPosCoroutine consumes step by step.
    /// </summary>
    private void AdjustPosition(Vector3 neededPosition, float time)
    {
        gap = neededPosition - transform.position;
        current = Vector3.zero;
        prev = Vector3.zero;
        StartCoroutine(AdjustPosCoroutine(time));
    }

    /// <summary>
    /// Each fixed step moves current toward gap by the fraction t/time and applies only the change
    /// since the previous step. With time 0.2 and a 0.02 s step, the factors run 0, 0.1, …, 0.9.
    /// The remaining gap shrinks to about 0.9·0.8·…·0.1, under 0.1% of the start.
    /// </summary>
    IEnumerator AdjustPosCoroutine(float time)
    {
        for (float t = 0; t < time; t += Time.fixedDeltaTime)
        {
            current = Vector3.Lerp(current, gap, t / time);
            Vector3 delta = current - prev;
            transform.position += delta;
            prev = current;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Tracks one finger at a time. When that finger lifts after moving more than minMovement, a
    /// mostly vertical movement jumps if upward and rolls if downward.
    /// </summary>
    private void Swipe()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 position = touch.position;
            TouchPhase phase = touch.phase;

            // A second finger that begins while one is tracked is ignored.
            if(phase == TouchPhase.Began && SwipeID == -1)
            {
                SwipeID = touch.fingerId;
                StartPos = position;
                continue;
            }

            if(touch.fingerId == SwipeID)
            {
                // Example: a start of (100,100) and an end of (110,160) give (10,60). Its
                // magnitude is about 60.8, which is above 10; |y| exceeds |x| and y is positive,
                // so JumpButton runs.
                Vector2 currentMovement = position - StartPos;
                
                if(phase == TouchPhase.Ended && currentMovement.magnitude > minMovement)
                {
                    SwipeID = -1;

                    if (Mathf.Abs(currentMovement.x) > Mathf.Abs(currentMovement.y))
                    {
                        // horizontal swipes are ignored
                    }
                    else
                    {
                        // vertical
                        if(currentMovement.y > 0)
                        {
                            // up
                            JumpButton();
                        }
                        else
                        {
                            // down
                            ButtonRoll();
                        }
                    }
                    continue;
                }

                // A pause or cancel drops tracking. The finger's later phases are never Began, so
                // that finger cannot restart a swipe.
                if(phase == TouchPhase.Canceled ||phase == TouchPhase.Stationary)
                {
                    SwipeID = -1;
                }
            }
        }
    }

    private void UpdateAnimation()
    {
        // Decrements without clamping and only zeroes a value that is already ≤ 0. For example,
        // 0.01 with a 0.016 s frame becomes -0.006, then 0 on the next frame, so input waits one
        // extra frame.
        AnimTime = !(AnimTime > 0) ? 0 : AnimTime - Time.deltaTime;
        if (newJumpTimer > 0f)
        {

            newJumpTimer -= Time.deltaTime;
            if (newJumpTimer < 0f)
            {
                newJumpTimer = 0f;
                IsJumpOnBox = false;
                IsBonus = false;
                CurrentUniqJump = StartupUniqJump;
            }

        }

        // A jump's SwitchJumps already ran in PerformAction, so only the roll is handled here.
        switch (CurrentDirection)
        {
            case Direction.Down:
                MecanimHelper.SetFinitAnimation(anim, "roll", true);
                break;
        }

        // Direction is a one-frame request: it goes back to Right after each update.
        CurrentDirection = Direction.Right;
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }

    private void RandomizeAction()
    {
        // Random.value lies in [0,1]. The Animator reads it as "random" to vary the next action.
        anim.SetFloat("random", UnityEngine.Random.value);
    }

    /// <summary>
    /// Starts the animation for currentActionType. BoxJump, WallRun and JumpOver use their own
    /// states and ease toward the trigger over 0.5, 0.3 and 0.5 s. Any other type is a physics
    /// jump.
    /// </summary>
    private void SwitchJumps()
    {
        RandomizeAction();
        switch (currentActionType)
        {
            case ActionType.BoxJump:
                if(jumpTrigger != null)
                {
                    AdjustPosition(jumpTrigger.transform.position, 0.5f);
                }
                MecanimHelper.SetFinitAnimation(anim, "boxJump", true);
                break;
            case ActionType.WallRun:
                if (jumpTrigger != null)
                {
                    AdjustPosition(jumpTrigger.transform.position, 0.3f);
                }
                MecanimHelper.SetFinitAnimation(anim, "wallRun", true);
                break;
            case ActionType.JumpOver:
                if (jumpTrigger != null)
                {
                    AdjustPosition(jumpTrigger.transform.position, 0.5f);
                }
                MecanimHelper.SetFinitAnimation(anim, "jumpOver", true);
                break;
            default:
                if (jumpTrigger != null)
                {
                    AdjustPosition(jumpTrigger.transform.position, 0.3f);
                }
                // Root motion is turned off so the rigidbody velocity controls the arc.
                // OnCollisionEnter with a Location turns it back on.
                anim.applyRootMotion = false;
                rb.isKinematic = false;
                // A normal jump is (7,5,0); with sprint held it becomes (10,6,0).
                Vector3 velocity = new Vector3(7f, 5f, 0f);
                if (anim.GetBool("sprint")) 
                {
                    velocity.y += 1f;
                    velocity.x += 3f;
                }
                rb.velocity = velocity;

                MecanimHelper.SetFinitAnimation(anim, "jump", true);
                break;
        }
        // Sprint is cleared after every jump, so the right arrow must still be held for it to be
        // set again.
        anim.SetBool("sprint", false);
    }

    public void JumpButton()
    {
        if (!InAir)
        {
            ButtonJump();
        }
    }

    private void UpdateInput()
    {
        // Input is read only on the ground with no animation lock. The first match wins: up, then
        // down, then running.
        if (!InAir && AnimTime == 0f)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                JumpButton();
                return;
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                ButtonRoll();
                return;
            }

            // With IsAlwaysRun true this branch always runs, so the direction is always Right and
            // the left arrow only clears sprint.
            if (IsAlwaysRun || Input.GetKey(KeyCode.RightArrow))
            {
                if (Input.GetKey(KeyCode.RightArrow)) 
                {
                    anim.SetBool("sprint", true);
                }
                else if (Input.GetKey(KeyCode.LeftArrow)) 
                {
                    anim.SetBool("sprint", false);
                }
                CurrentDirection = Direction.Right;
                return;
            }

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                anim.SetBool("sprint", false);
                CurrentDirection = Direction.Left;
                return;
            }

            CurrentDirection = Direction.None;
        }
    }

    float loseTimer;

    /// <summary>
    /// Input and swipe run before UpdateAnimation, which clears CurrentDirection at the end of the
    /// frame.
    /// </summary>
    private void Update()
    {
        if(!IsDead)
        {
            this.UpdateInput();
            this.Swipe();
            this.UpdateAnimation();
            
        }
        else
        {
            // loseTimer starts at 0, so the first dead frame calls GM.Lose. It then waits 1000
            // seconds before any further call.
            loseTimer -= Time.deltaTime;
            if(loseTimer < 0)
            {
                loseTimer = 1000;
                GM.Lose();
            }
        }


    }

    private void PerformAction()
    {
        // A non-roll trigger picks the action. Otherwise currentActionType is kept, and
        // SwitchJumps treats any type other than BoxJump, WallRun and JumpOver as a plain jump.
        if(jumpTrigger != null && jumpTrigger.actionType != ActionType.Roll)
        {
            currentActionType = jumpTrigger.actionType;
        }
        SwitchJumps();
        StartCoroutine(CheckActionEnd(currentActionType));
    }

    /// <summary>
    /// Waits 0.3 s so the Animator has left the run state, then polls every 0.1 s. When layer 0
    /// shows Run_Forward, the action is reset to None. The coroutine exits quietly if another
    /// action has replaced checkAction.
    /// </summary>
    IEnumerator CheckActionEnd(ActionType checkAction)
    {
        yield return new WaitForSeconds(0.3f);
        while(true)
        {
            if (currentActionType == checkAction)
            {
                AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);

                if (stateInfo.IsName("Run_Forward"))
                {
                    currentActionType = ActionType.None;
                    yield break;
                }

                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield break;
            }
        }
    }

    public void Fail()
    {
        // Hands the body's position, rotation and velocity to the ragdoll and points the camera at
        // it. Deactivating this object then stops its Update and its coroutines.
        IsDead = true;
        this.RagDoll.SetActive(true);
        this.rb.isKinematic = true;
        this.RagDoll.transform.position = transform.position;
        this.RagDoll.transform.rotation = transform.rotation;
        this.RagDoll.GetComponent<Rigidbody>().velocity = rb.velocity;
        SmoothCamera cam = Camera.main.GetComponent<SmoothCamera>();
        cam.target = RagDoll.transform;
        cam.Start();
        this.gameObject.SetActive(false);

        GameManager.instance.Lose();
    }

    /// <summary>
    /// Branches on tag. Obstacle triggers are taken only while no action is running; they signal
    /// GameManager, send the obstacle size to the Animator and store the trigger for the next jump
    /// or roll. With autopilot on, the action runs at once.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {


        if (col.CompareTag("WinTrigger"))
        {
            GM.Win();
        }
        else if (col.CompareTag("Star"))
        {
            GM.ScoresOnCurrentLevel += 100;
            GM.UpdateScores();
            SoundCoin.Play();
            Destroy(col.gameObject);
        }
        else if (col.CompareTag("UniqJumpTrigger") && currentActionType == ActionType.None)
        {
            UniqJumpTrigger trigger = col.GetComponent<UniqJumpTrigger>();
            if(trigger == null)
            {
                Debug.Log("No action trigger component on " + col.name);
                return;
            }
            ActionType action = trigger.actionType;

            switch (action)
            {
                case ActionType.Roll:
                    GameManager.instance.SwipeDown(true);
                    break;
                default:
                    GameManager.instance.SwipeUp(true);
                    break;
            }

            anim.SetFloat("obstacleWidth", trigger.width);
            anim.SetFloat("obstacleHeight", trigger.height);
            jumpTrigger = trigger;
            if(autopilot)
            {
                if (action == ActionType.Roll) PerformRoll(); else PerformAction();
            }
        }
        else if (!col.CompareTag("UniqJumpTrigger"))
        {
            // logic for uniq jump
            Jump = 4.5f;
            newJumpTimer = 0f;
            IsJumpOnBox = false;
            CurrentUniqJump = StartupUniqJump;
            InAir = false;
            rb.velocity = new Vector3(rb.velocity.x, 0f, 0f);
            MecanimHelper.SetFinitAnimation(anim, "land", true);
        }
    }

    /// <summary>
    /// Set on trigger enter or stay and cleared on exit. While it is null, jumps are plain and
    /// rolls are FreeRoll.
    /// </summary>
    UniqJumpTrigger jumpTrigger;
    private void OnTriggerStay(Collider col)
    {
        if (autopilot && col.CompareTag("UniqJumpTrigger"))
        {
            UniqJumpTrigger trigger = col.GetComponent<UniqJumpTrigger>();
            if (trigger == null)
            {
                Debug.Log("No action trigger component on " + col.name);
                return;
            }

            // On autopilot, a new action starts whenever the running one differs from the stored
            // trigger's action, and the current trigger replaces the stored one.
            if(jumpTrigger != null && currentActionType != jumpTrigger.actionType)
            {
                anim.SetFloat("obstacleWidth", trigger.width);
                anim.SetFloat("obstacleHeight", trigger.height);
                jumpTrigger = trigger;
                if (trigger.actionType == ActionType.Roll) PerformRoll(); else PerformAction();
            }
        }

        // Repeats the enter logic on every physics step while no action runs, so an obstacle
        // entered mid-action is picked up once the action resets to None.
        if (col.CompareTag("UniqJumpTrigger") && currentActionType == ActionType.None)
        {
            UniqJumpTrigger trigger = col.GetComponent<UniqJumpTrigger>();
            if (trigger == null)
            {
                Debug.Log("No action trigger component on " + col.name);
                return;
            }
            ActionType action = trigger.actionType;

            switch(action)
            {
                case ActionType.Roll:
                    GameManager.instance.SwipeDown(true);
                    break;
                default:
                    GameManager.instance.SwipeUp(true);
                    break;
            }

            anim.SetFloat("obstacleWidth", trigger.width);
            anim.SetFloat("obstacleHeight", trigger.height);
            jumpTrigger = trigger;
            if (autopilot)
            {
                if (action == ActionType.Roll) PerformRoll(); else PerformAction();
            }
        }

        // map collider
        if (col.gameObject.layer == 8 || col.gameObject.layer == 10)
        {
            Vector3 vel = rb.velocity;
            // A landing is accepted only when not rising faster than 0.5. A fresh jump launched at
            // y = 5 or 6 is therefore not cancelled while still touching these layers.
            if (vel.y <= 0.5f)
            {
                rb.velocity = new Vector3(rb.velocity.x, 0f, 0f);
                MecanimHelper.SetFinitAnimation(anim, "land", true);
                InAir = false;
            }
        }
    }

    /// <summary>
    /// Leaving an obstacle clears jumpTrigger and both GameManager signals. Leaving layer 8 or 10
    /// sets InAir, which blocks input until the next landing.
    /// </summary>
    private void OnTriggerExit(Collider col)
    {
        if(col.CompareTag("UniqJumpTrigger"))
        {
            jumpTrigger = null;
            GameManager.instance.SwipeUp(false);
            GameManager.instance.SwipeDown(false);
        }

        // my layer map
        if (col.gameObject.layer == 8 || col.gameObject.layer == 10)
        {
            InAir = true;
        }
    }


    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Location"))
        {
            this.InAir = false;
            rb.velocity = new Vector3(rb.velocity.x, 0f, 0f);
            MecanimHelper.SetFinitAnimation(anim, "land", true);
            this.anim.applyRootMotion = true;
            return;
        }
    }

    private void OnCollisionStay(Collision col)
    {
        // A contact counts as landing once vertical speed is at most 0.5.
        if (InAir)
        {
            Vector3 vel = rb.velocity;
            if (vel.y <= 0.5f)
            {
                InAir = false;
                MecanimHelper.SetFinitAnimation(anim, "land", true);
            }
        }

        // While grounded or in an action, vertical speed is zeroed on every contact step, so the
        // body neither bounces nor climbs.
        if(!InAir || currentActionType != ActionType.None)
        {
            rb.velocity = new Vector3(rb.velocity.x, 0f, 0f);
        }
    }
}
