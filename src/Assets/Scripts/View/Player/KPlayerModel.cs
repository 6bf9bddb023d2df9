/*
 * Drives a runner character's visible model. On Awake it instantiates the first suit prefab,
 * points that suit's Animator at the assigned controller and enters the show pose mode.
 * PlayAnimation is the entry point for state changes: it either switches the top-level mode by
 * writing baseState, or sets the current mode's sub-state parameter after turning away requests
 * that would cut off certain clips. Update polls the Animator's layer-0 state every frame to
 * finish each hand-off: it clears baseState once a mode's entry state is reached and returns
 * finished one-shot clips to their mode's resting state. Playback speed comes from a per-state
 * table with a global override, and while paused, speed changes are stored until resume.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Talks to KIGameMode.Instance only from Update, with "revive" and "failed", and asks the optional
/// kPlayer before a finished run clip falls back to Walk or Fall.
/// </summary>
public class KPlayerModel : MonoBehaviour
{

    private static int _superManState;
    private static int _sliderState;
    private static int _runState;
    /// <summary>
    /// Static, so every KPlayerModel instance shares it; it holds the last Failed1–Failed3 value
    /// requested through PlayAnimation, and Update sends it again on reaching the FailMode entry
    /// state; it is 0 until a fail variant has been requested.
    /// </summary>
    private static int _failState;

    //空的是基础模式，起跳，开始跑动
    public enum AnimatorState
    {
        /// <summary>
        /// Value of targetAnimationState when no deferred request is pending; every mode switch in
        /// PlayAnimation resets it to this.
        /// </summary>
        None = -2,
        /// <summary>
        /// Key of the global speed entry in animationSpeeds, seeded to 1 in Awake, and the value
        /// written to baseState once a mode's entry state has been reached.
        /// </summary>
        All = -1,

        /// <summary>
        /// Values are grouped by mode in blocks of a thousand, with the mode value first and its
        /// sub-states after it; they go as-is into integer Animator parameters, so renumbering
        /// changes what the controller receives. Run sub-states use the small numbers here plus the
        /// 1013–1016 group.
        /// </summary>
        RunMode = 0,
        Walk = 1,
        Jump = 2,
        Roll = 3,
        Left = 4,
        Right = 5,
        Fall = 7,
        HitLeft = 8,
        HitRight = 9,
        Bigger = 1013,
        SayHello = 1014,
        RunHas = 1015,
        Skill = 1016,

        //滑下楼梯
        SliderMode = 2000,
        SliderStart = 2001,
        Sliding = 2002,
        SliderEnd = 2003,

        //超人
        SuperManMode = 3000,
        SuperMan = 3001,
        SuperManLeft = 3002,
        SuperManRight = 3003,
        //失败状态
        FailMode = 4000,
        Failed1 = 4001,
        Failed2 = 4002,
        Failed3 = 4003,

        //主界面摆拍
        ShowMode = 5000,
        Stand = 5001,
        MoveLeft = 5002,
        MoveRight = 5003,
        Show1 = 5004,
        Show2 = 5005,
        Show3 = 5006,

        //滑绳模式
        RopeMode = 6000,
        Rope = 6001,
        Kick = 6002,
        RopeLeft = 6003,
        RopeRight = 6004,

        //滑板模式
        SkidMode = 7000,
        SkidRun = 7001,
        SkidLeft = 7002,
        SkidRight = 7003,
        SkidJump = 7004,
        SkidRoll = 7005,
        //摆拍动作
        PoseMode = 8001,
        ShowPose = 8002,

        //悬浮板模式
        FloatMode = 9000,
        FloatSit = 9001,

        //骑马模式
        RideMode = 10000,
        RideRun = 10001,
        RideJump = 10002,
        RideRoll = 10003,
    }
    /// <summary>
    /// Besides suitKey, Awake parses the text from index 7 on as the show type ("Player_06" gives
    /// 6), and the exact values "Player_06" and "Player_03" turn on special handling in Awake and
    /// Update.
    /// </summary>
    public string playerName;
    public RuntimeAnimatorController controller;
    /// <summary>
    /// Awake loads only index 0; GetSuitGameObj can copy any index.
    /// </summary>
    public GameObject[] clothesModels;
    private GameObject movingSoundFx;
    public KFx doubleJumpFxPrefab;

    /// <summary>
    /// The setter only stores the number and does not swap the instantiated suit; Awake resets it
    /// to 0 before loading.
    /// </summary>
    private int _suitNumber = 0;

    private GameObject _suitGameObj;
    private Animator _animatorObj;
    /// <summary>
    /// Optional. When set, Update calls pauseAnimChange() before letting a finished side step or
    /// jump fall back, and a true answer leaves the state unchanged for that frame.
    /// </summary>
    [HideInInspector]
    public KPlayer kPlayer;

    /// <summary>
    /// For example, "Player_06" gives "Player_06_M".
    /// </summary>
    public string suitKey
    {
        get { return playerName + "_M"; }
    }

    public int suitNumber
    {
        get
        {
            return _suitNumber;
        }
        set
        {
            _suitNumber = value;
        }
    }

    /// <summary>
    /// Null until Awake finds an Animator on the suit; most methods here use it without a null
    /// check, so the suit prefab must carry one.
    /// </summary>
    public Animator animatorObj
    {
        get { return _animatorObj; }
    }

    public GameObject suitGameObj
    {
        get { return _suitGameObj; }
    }

    private Transform _bip;
    /// <summary>
    /// Uses the substring search, so it returns the first transform whose name contains the text;
    /// Awake hides it when found.
    /// </summary>
    public Transform backLogo
    {
        get
        {
            if (_backLogo == null)
            {
                _backLogo = GetChildByName(_suitGameObj.transform, "zalroniaModel", true);
            }
            return _backLogo;
        }
    }
    /// <summary>
    /// Searched lazily under the suit, trying the first bone name and then the second. Only a
    /// non-null result is cached, so a missing bone is searched again on every access, and Unity's
    /// null comparison also triggers a new search once a cached transform is destroyed. The suit
    /// must exist, or the .transform access throws.
    /// </summary>
    public Transform bip
    {
        get
        {
            if (_bip == null)
            {
                _bip = GetChildByName(_suitGameObj.transform, "qugan_01");
                if (_bip == null)
                {
                    _bip = GetChildByName(_suitGameObj.transform, "Torso");
                }
            }
            return _bip;
        }
    }
    /// <summary>
    /// Same lazy search as bip, with its own pair of bone names to try.
    /// </summary>
    private Transform _handLeft;
    public Transform handLeft
    {
        get
        {
            if (_handLeft == null)
            {
                _handLeft = GetChildByName(_suitGameObj.transform, "Hand_L");
                if (_handLeft == null)
                {
                    _handLeft = GetChildByName(_suitGameObj.transform, "shouzhang_L_01");
                }
            }
            return _handLeft;
        }
    }

    /// <summary>
    /// Same lazy search as bip, with its own pair of bone names to try.
    /// </summary>
    private Transform _handRight;
    public Transform handRight
    {
        get
        {
            if (_handRight == null)
            {
                _handRight = GetChildByName(_suitGameObj.transform, "Hand_R");
                if (_handRight == null)
                {
                    _handRight = GetChildByName(_suitGameObj.transform, "shouzhang_R_01");
                }
            }
            return _handRight;
        }
    }

    /// <summary>
    /// Only one name is tried, so a suit without that bone always yields null.
    /// </summary>
    private Transform _rightFoot;
    public Transform rightFoot
    {
        get
        {
            if (_rightFoot == null)
            {
                _rightFoot = GetChildByName(_suitGameObj.transform, "leg_R_03");
            }
            return _rightFoot;
        }
    }

    /// <summary>
    /// Exact-name lookup. Awake dereferences it without a null check for "Player_06", so that suit
    /// must contain both shoe objects.
    /// </summary>
    private Transform _shooeLeft;
    public Transform shooeLeft
    {
        get
        {
            if (_shooeLeft == null)
            {
                _shooeLeft = GetChildByName(_suitGameObj.transform, "skill_Feynman_L_01_AModel");
            }
            return _shooeLeft;
        }
    }

    private Transform _shooeRight;
    public Transform shooeRight
    {
        get
        {
            if (_shooeRight == null)
            {
                _shooeRight = GetChildByName(_suitGameObj.transform, "skill_Feynman_R_01_AModel");
            }
            return _shooeRight;
        }
    }

    private Transform _backLogo;

    [HideInInspector]
    public bool isPause = false;


    /// <summary>
    /// The override material most recently fetched; the "self" path assigns it before restoring
    /// originals.
    /// </summary>
    private Material tempM;
    /// <summary>
    /// Swaps the material on every SkinnedMeshRenderer under this object. "white" fetches the
    /// override from KGameSource and applies it, "self" restores what was recorded, and any other
    /// name reapplies whatever tempM already holds.
    /// </summary>
    public void changeMaterial(string name)
    {
        SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer smr;
        switch (name)
        {
            // Each renderer first receives tempM and then its recorded original. A renderer that
            // no earlier override recorded, such as one added since, stays on tempM.
            case "self":
                for (int i = 0, count = smrs.Length; i < count; i++)
                {
                    smr = smrs[i];
                    smr.material = tempM;
                    if (materials.ContainsKey(smr))
                    {
                        smr.material = materials[smr];
                    } 
                }
                return;
            // Only this name refreshes tempM; unmatched names fall through to the apply loop with
            // the previous value.
            case "white":
                tempM = KGameSource.Instance.GetMaterialByName("white");
                break;
        }
        
        // Runs for "white" and for every unmatched name.
        for (int i = 0, count = smrs.Length; i < count; i++)
        {
            smr = smrs[i];
            // Records a renderer only the first time it is seen, so calling "white" twice keeps
            // the pre-override material instead of recording white as the original.
            if (!materials.ContainsKey(smr))
            {
                materials.Add(smr, smr.material);
            }
            smr.material = tempM;
        }
    }

    /// <summary>
    /// Originals keyed by renderer. Entries are never removed, so the first recorded material stays
    /// the one "self" restores.
    /// </summary>
    private Dictionary<SkinnedMeshRenderer, Material> materials = new Dictionary<SkinnedMeshRenderer, Material>();
    /// <summary>
    /// Current top-level mode. Its initial RunMode value means PlayAnimation(RunMode) returns false
    /// until some other mode has been entered; Awake enters ShowMode.
    /// </summary>
    private AnimatorState animationMode = AnimatorState.RunMode;
    /// <summary>
    /// The last sub-state written to the current mode's parameter. Guards in PlayAnimation and
    /// Update read it rather than the Animator's actual state.
    /// </summary>
    public AnimatorState curAnimationState = AnimatorState.RunMode;
    /// <summary>
    /// Holds a Skill request. Update replays it while the Animator sits in the run entry state, and
    /// only the next mode switch clears it back to None.
    /// </summary>
    public AnimatorState targetAnimationState;
    /// <summary>
    /// Per-state speed multipliers; the All entry overrides all others whenever it differs from 1.
    /// </summary>
    private Dictionary<AnimatorState, float> animationSpeeds = new Dictionary<AnimatorState, float>();
    /// <summary>
    /// Speed to restore on resume. While paused, UpdateAnimatorSpeed writes here instead of to the
    /// Animator.
    /// </summary>
    private float lastAnimatorSpeed = 1;
    private float animationSpeed;
    private AnimatorStateInfo animatorStateInfo;
    /// <summary>
    /// random, timestamp and time support the idle cycling between Stand and Show1–Show3 in Update.
    /// </summary>
    private int random = 0;
    private float timestamp = 0;
    private float time = 0;

    /// <summary>
    /// Parameter ids hashed once, so SetInteger and SetFloat avoid string lookups each call.
    /// </summary>
    private static int baseState = Animator.StringToHash("baseState");
    private static int superManState = Animator.StringToHash("superManState");
    private static int sliderState = Animator.StringToHash("sliderState");
    private static int runState = Animator.StringToHash("runState");
    private static int runType = Animator.StringToHash("runType");
    private static int jumpType = Animator.StringToHash("jumpType");
    private static int failState = Animator.StringToHash("failState");
    private static int showState = Animator.StringToHash("showState");
    private static int ropeState = Animator.StringToHash("ropeState");
    private static int skidState = Animator.StringToHash("skidState");
    private static int skidJumpType = Animator.StringToHash("skidJumpType");
    private static int skillType = Animator.StringToHash("skillType");
    private static int floatState = Animator.StringToHash("floatState");
    private static int showType = Animator.StringToHash("showType");
    private static int rideState = Animator.StringToHash("rideState");

    /// <summary>
    /// Layer-qualified state-name hashes, compared with AnimatorStateInfo.nameHash in Update to
    /// tell which state layer 0 is in.
    /// </summary>
    static int RUN_MODE = Animator.StringToHash("base.RunMode");
    static int IDLE = Animator.StringToHash("base.Idle");
    static int WALK = Animator.StringToHash("base.Walk");
    static int JUMP = Animator.StringToHash("base.Jump");
    static int JUMP_END = Animator.StringToHash("base.JumpEnd");
    static int ROLL = Animator.StringToHash("base.Roll");
    static int FALL = Animator.StringToHash("base.Fall");
    static int LEFT = Animator.StringToHash("base.Left");
    static int RIGHT = Animator.StringToHash("base.Right");
    static int HIT_LEFT = Animator.StringToHash("base.HitLeft");
    static int HIT_RIGHT = Animator.StringToHash("base.HitRight");
    static int SAY_HELLO = Animator.StringToHash("base.SayHello");
    static int BIGGER = Animator.StringToHash("base.Bigger");
    static int RUN_HAS = Animator.StringToHash("base.RunHas");
    static int SKILL = Animator.StringToHash("base.Skill");

    static int SLIDER_MODE = Animator.StringToHash("base.SliderMode");
    static int SLIDING = Animator.StringToHash("base.Sliding");
    static int SLIDER_START = Animator.StringToHash("base.SliderStart");
    static int SLIDER_END = Animator.StringToHash("base.SliderEnd");

    static int SUPER_MAN_MODE = Animator.StringToHash("base.SuperManMode");
    static int SUPER_MAN = Animator.StringToHash("base.SuperMan");
    static int SUPER_MAN_LEFT = Animator.StringToHash("base.SuperManLeft");
    static int SUPER_MAN_RIGHT = Animator.StringToHash("base.SuperManRight");

    static int FAIL_MODE = Animator.StringToHash("base.FailMode");
    static int FAILED1 = Animator.StringToHash("base.Failed1");
    static int FAILED2 = Animator.StringToHash("base.Failed2");
    static int FAILED3 = Animator.StringToHash("base.Failed3");

    static int SHOW_MODE = Animator.StringToHash("base.ShowMode");
    static int STAMD = Animator.StringToHash("base.Stand");
    static int MOVE_LEFT = Animator.StringToHash("base.MoveLeft");
    static int MOVE_RIGHT = Animator.StringToHash("base.MoveRight");
    static int SHOW1 = Animator.StringToHash("base.Show1");
    static int SHOW2 = Animator.StringToHash("base.Show2");
    static int SHOW3 = Animator.StringToHash("base.Show3");


    static int ROPE_MODE = Animator.StringToHash("base.RopeMode");
    static int ROPE = Animator.StringToHash("base.Rope");
    static int KICK = Animator.StringToHash("base.Kick");
    static int ROPE_LEFT = Animator.StringToHash("base.RopeLeft");
    static int ROPE_RIGHT = Animator.StringToHash("base.RopeRight");

    static int SKID_MODE = Animator.StringToHash("base.SkidMode");
    static int SKID_RUN = Animator.StringToHash("base.SkidRun");
    static int SKID_LEFT = Animator.StringToHash("base.SkidLeft");
    static int SKID_RIGHT = Animator.StringToHash("base.SkidRight");
    static int SKID_JUMP = Animator.StringToHash("base.SkidJump");
    static int SKID_ROLL = Animator.StringToHash("base.SkidRoll");

    static int POSE_MODE = Animator.StringToHash("base.PoseMode");

    static int FLOAT_MODE = Animator.StringToHash("base.FloatMode");
    static int FLOAT_SIT = Animator.StringToHash("base.FloatSit");

    static int RIDE_MODE = Animator.StringToHash("base.RideMode");
    static int RIDE_RUN = Animator.StringToHash("base.RideRun");
    static int RIDE_JUMP = Animator.StringToHash("base.RideJump");
    static int RIDE_ROll = Animator.StringToHash("base.RideRoll");

    /// <summary>
    /// Builds the suit, configures its Animator and starts the show mode. It must run before
    /// anything reads animationSpeeds[All] or _animatorObj.
    /// </summary>
    void Awake()
    {
        // UpdateAnimatorSpeed indexes this key directly, so it must exist before any speed update.
        animationSpeeds.Add(AnimatorState.All, 1);
        _suitNumber = 0;

        if (_suitNumber < clothesModels.Length)
        {
            // With an empty clothesModels array the bounds check skips everything, leaving the
            // suit and Animator null.
            _suitGameObj = TransformUtils.Instantiate(clothesModels[_suitNumber], transform);
            if (_suitGameObj)
            {
                _suitGameObj.AddComponent<KAnimationPoint>();
                _animatorObj = _suitGameObj.GetComponent<Animator>();
                if (_animatorObj)
                {
                    // AlwaysAnimate keeps states advancing off-screen, so Update's polling still
                    // sees clips finish. Turning off root motion keeps clips from moving the
                    // transform.
                    _animatorObj.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                    _animatorObj.applyRootMotion = false;
                    _animatorObj.runtimeAnimatorController = controller;
                }

                // float.Parse throws if the name is shorter than 8 characters or its suffix is not
                // numeric; "Player_06".Substring(7) gives "06", which becomes 6.
                SetShowType(float.Parse(playerName.Substring(7)));

                if (playerName == "Player_06")
                {
                    shooeLeft.gameObject.SetActive(false);
                    shooeRight.gameObject.SetActive(false);
                }

                if (backLogo != null)
                {
                    backLogo.gameObject.SetActive(false);
                }

                // This succeeds because animationMode starts as RunMode. The show flow then
                // continues in Update, which moves to Stand once the ShowMode state is reached.
                PlayAnimation(AnimatorState.ShowMode);
            }
        }
    }

    /// <summary>
    /// Stores the live speed and freezes the Animator. Calls must alternate: a second pause in a
    /// row would store the already-zero speed, so resume would stay frozen.
    /// </summary>
    public void SetPause(bool pause)
    {
        isPause = pause;
        if (pause)
        {
            lastAnimatorSpeed = _animatorObj.speed;
            _animatorObj.speed = 0;
        }
        else
        {
            _animatorObj.speed = lastAnimatorSpeed;
        }
    }

    /// <summary>
    /// Returns a separate, unparented copy of the chosen suit, configured with the same controller
    /// and no root motion, for the caller to own. Returns null when the array is null or empty or
    /// number is not below its length.
    /// </summary>
    public GameObject GetSuitGameObj(int number)
    {
        if (clothesModels != null && clothesModels.Length > 0 && number < clothesModels.Length)
        {
            GameObject cloth = Object.Instantiate(clothesModels[number]);
            if (cloth)
            {
                Animator anim = cloth.GetComponent<Animator>();
                if (anim)
                {
                    anim.applyRootMotion = false;
                    anim.runtimeAnimatorController = controller;
                }
            }
            return cloth;
        }
        return null;
    }


    /// <summary>
    /// 在实例下查找指定名称的对象.
    /// </summary>
    /// <param name="parent">实例.</param>
    /// <param name="searchName">名称.</param>
    /// <param name="like">是否模糊匹配.</param>
    /// <returns></returns>
    public Transform GetChildByName(Transform parent, string searchName, bool like = false)
    {
        // A null parent yields null instead of throwing.
        if (parent == null)
        {
            return null;
        }

        // Depth-first and pre-order: each child is tested and then fully searched before its next
        // sibling, so the first match in that order wins and the parent itself is never tested.
        foreach (Transform child in parent)
        {
            // With like set, any name containing searchName matches; otherwise the match must be
            // exact.
            if (child.name == searchName || (like && child.name.IndexOf(searchName) != -1))
            {
                return child;
            }

            Transform item = GetChildByName(child, searchName, like);
            if (item != null)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Only writes the float parameter. The Animator acts on it through the controller;
    /// curAnimationState is unchanged.
    /// </summary>
    public void SetRunType(float type)
    {
        _animatorObj.SetFloat(runType, type);
    }


    /// <summary>
    /// Update reads this value back when the Skill clip ends: 0 on "Player_03" triggers the
    /// "revive" notice.
    /// </summary>
    public void SetSkillType(float type)
    {
        _animatorObj.SetFloat(skillType, type);
    }

    /// <summary>
    /// Awake passes the number parsed from playerName.
    /// </summary>
    public void SetShowType(float type)
    {
        _animatorObj.SetFloat(showType, type);
    }

    /// <summary>
    /// Returns false when the request is the current mode or is turned away by a run or skid guard.
    /// Otherwise it returns true, even when the current mode ignores the requested sub-state. force
    /// skips the guards in run and skid modes only.
    /// </summary>
    public bool PlayAnimation(AnimatorState playerState, bool force = false, float type = 0)
    {
        // Sub-state values never equal a mode value, so in practice this only stops re-entering
        // the current mode.
        if (animationMode == playerState)
        {
            return false;
        }
        switch (playerState)
        {
            case AnimatorState.RunMode:
            case AnimatorState.SliderMode:
            case AnimatorState.SuperManMode:
            case AnimatorState.FailMode:
            case AnimatorState.ShowMode:
            case AnimatorState.RopeMode:
            case AnimatorState.SkidMode:
            case AnimatorState.PoseMode:
            case AnimatorState.FloatMode:
            case AnimatorState.RideMode:
                // A mode switch drops any pending Skill and writes the mode number to baseState;
                // Update later sets baseState back to -1 once the entry state is reached. The mode
                // value then runs through the sub-state switch below as playerState.
                targetAnimationState = AnimatorState.None;
                animationMode = playerState;
                _animatorObj.SetInteger(baseState, (int)animationMode);
                break;
            // Skill does not change mode; it is recorded so Update can replay it from the run
            // entry state.
            case AnimatorState.Skill:
                targetAnimationState = playerState;
                break;
        }

        //重置动态修行 主状态 摆拍状态 动作等状态
        switch (animationMode)
        {

            //奔跑模式
            case AnimatorState.RunMode:
                {
                    // Forced requests skip every guard and clip restart, writing the state and
                    // speed directly.
                    if (force)
                    {
                        curAnimationState = playerState;
                        _animatorObj.SetInteger(runState, (int)curAnimationState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    else
                    {
                        // While Bigger is current, every unforced run request is refused,
                        // including a RunMode switch whose baseState was already written above.
                        switch (curAnimationState)
                        {
                            case AnimatorState.Bigger:
                                return false;
                        }
                        switch (playerState)
                        {
                            // Walk cannot interrupt Jump, Roll, side steps, hits, SayHello or
                            // Skill; Update returns those to Walk itself when they end.
                            case AnimatorState.Walk:
                                {
                                    switch (curAnimationState)
                                    {
                                        case AnimatorState.Jump:
                                        case AnimatorState.Roll:
                                        case AnimatorState.Left:
                                        case AnimatorState.Right:
                                        case AnimatorState.HitLeft:
                                        case AnimatorState.HitRight:
                                        case AnimatorState.SayHello:
                                        case AnimatorState.Skill:
                                            return false;
                                    }
                                }
                                break;
 
                            // Fall is refused during Jump, Roll, Fall, Bigger, RunHas and Skill,
                            // so it only replaces Walk and the remaining states.
                            case AnimatorState.Fall:
                                {
                                    switch (curAnimationState)
                                    {
                                        case AnimatorState.Jump:
                                        case AnimatorState.Roll:
                                        case AnimatorState.Fall:
                                        case AnimatorState.Bigger:
                                        case AnimatorState.RunHas:
                                        case AnimatorState.Skill:
                                            return false;
                                    }
                                }
                                break;
                            case AnimatorState.Jump:
                                {
                                    // type 1 selects jump variant 1 and restarts the Jump state
                                    // from the beginning. Other types leave the transition to the
                                    // controller.
                                    if (type == 1)
                                    {
                                        _animatorObj.SetFloat(jumpType, type);
                                        _animatorObj.Play(JUMP, -1, 0);
                                    }
                                    else
                                    {
                                        // Random.Range(0, 100) yields 0–99, so 51–99 (49 values)
                                        // picks variant 0 and 0–50 (51 values) picks variant 2.
                                        _animatorObj.SetFloat(jumpType, Random.Range(0, 100) > 50 ? 0 : 2);
                                    }
                                }
                                break;
                            // Playing from normalized time 0 restarts the clip, so a repeated left
                            // request replays it instead of continuing.
                            case AnimatorState.Left:
                                {
                                    _animatorObj.Play(LEFT, -1, 0);
                                }
                                break;
                            case AnimatorState.Right:
                                {
                                    _animatorObj.Play(RIGHT, -1, 0);
                                }
                                break;
                            case AnimatorState.RunHas:
                                {
                                    _animatorObj.Play(RUN_HAS, -1, 0);
                                }
                                break;
                            case AnimatorState.Skill:
                                {
                                    _animatorObj.Play(SKILL, -1, 0);
                                }
                                break;
                        }
                        // Reached by every accepted run request, including mode values and states
                        // with no case above.
                        curAnimationState = playerState;
                        _animatorObj.SetInteger(runState, (int)curAnimationState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    break;
                }
            //滑梯模式
            case AnimatorState.SliderMode:
                {
                    // Slider sub-states are written with no guard and no speed update.
                    curAnimationState = playerState;
                    _animatorObj.SetInteger(sliderState, (int)curAnimationState);
                    break;
                }
            //超人模式
            case AnimatorState.SuperManMode:
                {
                    // Super-man sub-states are likewise written with no guard and no speed update.
                    curAnimationState = playerState;
                    _animatorObj.SetInteger(superManState, (int)curAnimationState);
                    break;
                }
            //失败模式
            case AnimatorState.FailMode:
                {
                    // Only the three fail variants are stored. The FailMode switch itself leaves
                    // _failState as it was.
                    switch (playerState)
                    {
                        case AnimatorState.Failed1:
                        case AnimatorState.Failed2:
                        case AnimatorState.Failed3:
                            _failState = (int)playerState;
                            _animatorObj.SetInteger(failState, _failState);
                            UpdateAnimatorSpeed(playerState);
                            break;
                    }
                    break;
                }
            //主界面摆拍
            case AnimatorState.ShowMode:
                {
                    // Only Show3 is restarted explicitly; other show states rely on the
                    // controller's transitions from showState.
                    switch (playerState)
                    {
                        case AnimatorState.Show3:
                            _animatorObj.Play(SHOW3, -1, 0);
                            break;
                    }
                    curAnimationState = playerState;
                    _animatorObj.SetInteger(showState, (int)curAnimationState);
                    break;
                }
            //滑绳模式
            case AnimatorState.RopeMode:
                {
                    // Side moves on the rope restart from time 0 so they replay on repeat; Update
                    // returns them to Rope when they end.
                    switch (playerState)
                    {
                        case AnimatorState.RopeLeft:
                            _animatorObj.Play(ROPE_LEFT, -1, 0);
                            break;
                        case AnimatorState.RopeRight:
                            _animatorObj.Play(ROPE_RIGHT, -1, 0);
                            break;
                    }
                    curAnimationState = playerState;
                    _animatorObj.SetInteger(ropeState, (int)curAnimationState);
                    break;
                }
            //滑板模式
            case AnimatorState.SkidMode:
                {
                    // Forced skid requests skip guards and clip restarts and also apply the
                    // state's speed.
                    if (force)
                    {
                        curAnimationState = playerState;
                        _animatorObj.SetInteger(skidState, (int)curAnimationState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    else
                    {
                        switch (playerState)
                        {
                            // SkidRun cannot cut off SkidJump or SkidRoll.
                            case AnimatorState.SkidRun:
                                {
                                    switch (curAnimationState)
                                    {
                                        case AnimatorState.SkidJump:
                                        case AnimatorState.SkidRoll:
                                            return false;
                                    }
                                }
                                break;
                            case AnimatorState.SkidLeft:
                                {
                                    _animatorObj.Play(SKID_LEFT, -1, 0);
                                }
                                break;
                            case AnimatorState.SkidRight:
                                {
                                    _animatorObj.Play(SKID_RIGHT, -1, 0);
                                }
                                break;
                            // This branch answers AnimatorState.Jump, not SkidJump, so
                            // curAnimationState becomes Jump and skidState receives 2; type 1
                            // selects skid jump variant 1 and restarts SkidJump, and other types
                            // pick 0 or 2 with the same odds as the run jump.
                            case AnimatorState.Jump:
                                {
                                    if (type == 1)
                                    {
                                        _animatorObj.SetFloat(skidJumpType, type);
                                        _animatorObj.Play(SKID_JUMP, -1, 0);
                                    }
                                    else
                                    {
                                        _animatorObj.SetFloat(skidJumpType, Random.Range(0, 100) > 50 ? 0 : 2);
                                    }
                                }
                                break;
                        }
                        // Unforced skid requests leave the Animator speed as it is.
                        curAnimationState = playerState;
                        _animatorObj.SetInteger(skidState, (int)curAnimationState);
                    }
                    break;
                }
            case AnimatorState.FloatMode:
                {
                    // Only FloatSit is written; any other request in float mode changes nothing
                    // but still returns true.
                    switch (playerState)
                    {
                        case AnimatorState.FloatSit:
                            curAnimationState = playerState;
                            _animatorObj.SetInteger(floatState, (int)curAnimationState);
                            UpdateAnimatorSpeed(curAnimationState);
                            break;
                    }
                    break;
                }
            case AnimatorState.RideMode:
                {
                    // RideRun and RideJump are written with their speed; RideRoll and the others
                    // are ignored.
                    switch (playerState)
                    {
                        case AnimatorState.RideRun:
                        case AnimatorState.RideJump:
                            curAnimationState = playerState;
                            _animatorObj.SetInteger(rideState, (int)curAnimationState);
                            UpdateAnimatorSpeed(curAnimationState);
                            break;
                    }
                    break;
                }
        }

        return true;
    }


    /// <summary>
    /// Only updates the table; the new value takes effect at the next UpdateAnimatorSpeed call.
    /// Setting the All key to anything but 1 makes it override every state.
    /// </summary>
    public void SetAnimatorStateSpeed(AnimatorState animatorState, float speed, bool rightNow = true)
    {
        if (animationSpeeds.ContainsKey(animatorState))
        {
            animationSpeeds[animatorState] = speed;
        }
        else
        {
            animationSpeeds.Add(animatorState, speed);
        }
    }

    /// <summary>
    /// Picks the speed for a state and applies it now, or stores it for resume while paused.
    /// </summary>
    protected virtual void UpdateAnimatorSpeed(AnimatorState animatorState)
    {
        // Throws if Awake has not seeded the All entry.
        animationSpeed = animationSpeeds[AnimatorState.All];
        // A global value of 1 lets a per-state entry win: All 1 with Jump 1.5 gives 1.5, while All
        // 0.5 gives 0.5 whatever Jump holds. A state without an entry stays at 1.
        if (animationSpeed == 1)
        {
            if (animationSpeeds.ContainsKey(animatorState))
            {
                animationSpeed = animationSpeeds[animatorState];
            }
            if (isPause == true)
            {
                lastAnimatorSpeed = animationSpeed;
            }
            else
            {
                _animatorObj.speed = animationSpeed;
            }
        }
        else
        {
            if (isPause == true)
            {
                lastAnimatorSpeed = animationSpeed;
            }
            else
            {
                _animatorObj.speed = animationSpeed;
            }
        }
    }

    /// <summary>
    /// Runs each frame and completes the hand-off PlayAnimation starts, based on the layer-0 state
    /// the Animator is in now.
    /// </summary>
    protected virtual void Update()
    {
        animatorStateInfo = _animatorObj.GetCurrentAnimatorStateInfo(0);
        switch (animationMode)
        {
            case AnimatorState.RunMode:
                {
                    // In the run entry state a pending Skill is replayed; otherwise the run
                    // settles on Walk. baseState is written back to -1 on every frame spent here.
                    if (animatorStateInfo.nameHash == RUN_MODE)
                    {
                        if (targetAnimationState != AnimatorState.None)
                        {
                            PlayAnimation(targetAnimationState);
                        }
                        else
                        {
                            curAnimationState = AnimatorState.Walk;
                            _animatorObj.SetInteger(runState, (int)curAnimationState);
                        }
                        _animatorObj.SetInteger(baseState, -1);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    else
                    {
                        // normalizedTime of 1 or more means the current clip has played through at
                        // least once.
                        if (animatorStateInfo.normalizedTime >= 1)
                        {
                            if (animatorStateInfo.nameHash == LEFT || animatorStateInfo.nameHash == RIGHT || animatorStateInfo.nameHash == HIT_LEFT || animatorStateInfo.nameHash == HIT_RIGHT || animatorStateInfo.nameHash == SAY_HELLO || animatorStateInfo.nameHash == SKILL)
                            {
                                // A finished Skill never changes the run state; with skillType 0
                                // on "Player_03" it reports "revive" on each frame that holds.
                                if (animatorStateInfo.nameHash == SKILL)
                                {
                                    if (_animatorObj.GetFloat(skillType) == 0 && playerName == "Player_03")
                                    {
                                        KIGameMode.Instance.OnPlayerAnimationComplete("revive");
                                    }
                                }
                                else if (curAnimationState != AnimatorState.Roll)
                                {
                                    // A Roll requested while a side step or hit finishes is left
                                    // alone; otherwise kPlayer may hold the state, and failing
                                    // that the run returns to Walk.
                                    if (this.kPlayer != null && kPlayer.pauseAnimChange())
                                    {
                                        return;
                                    }
                                    curAnimationState = AnimatorState.Walk;
                                    _animatorObj.SetInteger(runState, (int)curAnimationState);
                                    UpdateAnimatorSpeed(curAnimationState);
                                }
                                return;

                            }
                        }
                        // A finished Jump falls into Fall unless a Roll was requested meanwhile.
                        // Either way runState is written again and the speed is refreshed.
                        if (animatorStateInfo.normalizedTime >= 1 && animatorStateInfo.nameHash == JUMP)
                        {
                            if (this.kPlayer != null && kPlayer.pauseAnimChange())
                            {
                                return;
                            }
                            if (curAnimationState != AnimatorState.Roll)
                            {
                                curAnimationState = AnimatorState.Fall;
                            }
                            _animatorObj.SetInteger(runState, (int)curAnimationState);
                            UpdateAnimatorSpeed(curAnimationState);
                        }
                    }

                    break;
                }
            case AnimatorState.SliderMode:
                {
                    // Slider flow across frames: the mode entry state sets SliderStart and clears
                    // baseState, SliderStart leads to Sliding, and SliderEnd writes 0 so the
                    // controller can leave the slider states.
                    if (animatorStateInfo.nameHash == SLIDER_END)
                    {
                        curAnimationState = AnimatorState.RunMode;
                        _animatorObj.SetInteger(sliderState, (int)curAnimationState);
                    }
                    else
                        if (animatorStateInfo.nameHash == SLIDER_START)
                        {
                            curAnimationState = AnimatorState.Sliding;
                            _animatorObj.SetInteger(sliderState, (int)curAnimationState);
                        }
                        else
                            if (animatorStateInfo.nameHash == SLIDER_MODE)
                            {
                                _animatorObj.SetInteger(baseState, -1);
                                curAnimationState = AnimatorState.SliderStart;
                                _animatorObj.SetInteger(sliderState, (int)curAnimationState);
                            }

                    break;
                }
            case AnimatorState.SuperManMode:
                {
                    // Reaching the entry state clears baseState and settles on the SuperMan loop.
                    if (animatorStateInfo.nameHash == SUPER_MAN_MODE)
                    {

                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.SuperMan;
                        _animatorObj.SetInteger(superManState, (int)curAnimationState);
                    }

                    break;
                }
            case AnimatorState.FailMode:
                {
                    // curAnimationState is set to Failed1 whatever variant _failState holds; the
                    // Animator receives _failState itself, which is 0 if no variant was requested.
                    if (animatorStateInfo.nameHash == FAIL_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.Failed1;
                        _animatorObj.SetInteger(failState, _failState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    else
                    {
                        // The "failed" notice is sent on each Update in which a fail clip's
                        // normalizedTime is at least 1, so receivers see it on every such frame.
                        if (animatorStateInfo.normalizedTime >= 1)
                        {
                            if (animatorStateInfo.nameHash == FAILED1 || animatorStateInfo.nameHash == FAILED2 || animatorStateInfo.nameHash == FAILED3)
                            {
                                KIGameMode.Instance.OnPlayerAnimationComplete("failed");
                            }
                        }
                    }

                    break;
                }
            case AnimatorState.ShowMode:
                {
                    // The show entry state clears baseState and starts at Stand.
                    if (animatorStateInfo.nameHash == SHOW_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.Stand;
                        _animatorObj.SetInteger(showState, (int)curAnimationState);
                    }
                    else
                    {
                        if (animatorStateInfo.normalizedTime >= 1)
                        {
                            if (animatorStateInfo.nameHash == STAMD || animatorStateInfo.nameHash == SHOW1 || animatorStateInfo.nameHash == SHOW2 || animatorStateInfo.nameHash == SHOW3)
                            {
                                time = Time.time;
                                // At most one pose change per second: with timestamp 3.2, a
                                // finished clip at time 3.9 waits until time reaches 4.2.
                                if (time - timestamp < 1)
                                {
                                    return;
                                }
                                // The branch depends on curAnimationState, not on which clip
                                // actually finished: Stand picks a pose, and anything else goes
                                // back to Stand.
                                if (curAnimationState == AnimatorState.Stand)
                                {
                                    // Random.Range(1, 90) gives 1–89: 61–89 (29 values) picks
                                    // Show1, 31–60 (30) Show2 and 1–30 (30) Show3.
                                    random = Random.Range(1, 90);
                                    if (random > 60)
                                    {
                                        curAnimationState = AnimatorState.Show1;
                                    }
                                    else
                                        if (random > 30)
                                        {
                                            curAnimationState = AnimatorState.Show2;
                                        }
                                        else
                                        {
                                            curAnimationState = AnimatorState.Show3;
                                        }
                                }
                                else
                                {
                                    curAnimationState = AnimatorState.Stand;
                                }

                                timestamp = time;
                                _animatorObj.SetInteger(showState, (int)curAnimationState);
                            }
                            else
                            if (animatorStateInfo.nameHash == MOVE_LEFT || animatorStateInfo.nameHash == MOVE_RIGHT)
                            {
                                // Finished side moves return to Stand without the one-second
                                // throttle.
                                curAnimationState = AnimatorState.Stand;
                                _animatorObj.SetInteger(showState, (int)curAnimationState);
                            }
                        }
                    }

                    break;
                }
            case AnimatorState.RopeMode:
                {
                    // The rope entry state clears baseState and settles on Rope; finished kicks
                    // and side moves return there too.
                    if (animatorStateInfo.nameHash == ROPE_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.Rope;
                        _animatorObj.SetInteger(ropeState, (int)curAnimationState);
                    }
                    else
                    {
                        if (animatorStateInfo.normalizedTime >= 1)
                        {
                            if (animatorStateInfo.nameHash == KICK || animatorStateInfo.nameHash == ROPE_LEFT || animatorStateInfo.nameHash == ROPE_RIGHT)
                            {
                                curAnimationState = AnimatorState.Rope;
                                _animatorObj.SetInteger(ropeState, (int)curAnimationState);
                            }
                        }
                    }

                    break;
                }
            case AnimatorState.SkidMode:
                {
                    // The skid entry state clears baseState and starts SkidRun.
                    if (animatorStateInfo.nameHash == SKID_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.SkidRun;
                        _animatorObj.SetInteger(skidState, (int)curAnimationState);
                    }
                    else
                    {
                        if (animatorStateInfo.normalizedTime >= 1)
                        {
                            if (animatorStateInfo.nameHash == SKID_JUMP || animatorStateInfo.nameHash == SKID_LEFT || animatorStateInfo.nameHash == SKID_RIGHT)
                            {
                                // A pending SkidRoll is kept, so a finished jump or side move does
                                // not overwrite it with SkidRun.
                                if (curAnimationState != AnimatorState.SkidRoll)
                                {
                                    curAnimationState = AnimatorState.SkidRun;
                                    _animatorObj.SetInteger(skidState, (int)curAnimationState);
                                }
                            }
                        }
                    }

                    break;
                }

            case AnimatorState.PoseMode:
                {
                    // Pose mode only clears baseState; the pose itself is left to the controller.
                    if (animatorStateInfo.nameHash == POSE_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                    }
                    break;
                }
            case AnimatorState.FloatMode:
                {
                    // The float entry state clears baseState and sits with that state's speed.
                    if (animatorStateInfo.nameHash == FLOAT_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.FloatSit;
                        _animatorObj.SetInteger(floatState, (int)curAnimationState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    break;
                }

            case AnimatorState.RideMode:
                {
                    // The ride entry state clears baseState and starts RideRun with its speed.
                    if (animatorStateInfo.nameHash == RIDE_MODE)
                    {
                        _animatorObj.SetInteger(baseState, -1);
                        curAnimationState = AnimatorState.RideRun;
                        _animatorObj.SetInteger(rideState, (int)curAnimationState);
                        UpdateAnimatorSpeed(curAnimationState);
                    }
                    break;
                }
        }
    }

    private static Dictionary<string, int> df;

}
