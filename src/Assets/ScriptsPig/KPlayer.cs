/*
 * Drives a player character's effects, attachable modules, collider shape and animation gating.
 * Awake wires the player to its sibling KPlayerController and BoxCollider, spawns the model and
 * loads the player effect prefabs. Effects and modules are created on first request by name,
 * cached in per-instance Hashtables, and afterwards only switched active or inactive. Public mode
 * flags decide whether animation requests reach the model, and each request the model accepts is
 * mirrored onto the pet. SetScale, the rolling setter and FixedUpdate keep the collision radius,
 * collider height and the centre point PlayerPosition consistent with each other.
 */
using System;
using UnityEngine;
using System.Collections;

public class KPlayer : MonoBehaviour
{
    public KPlayerModel playerModelPrefab;
    [HideInInspector]
    public static KPlayer Instance;
    [HideInInspector]
    public int skillUseCount = 0;
    public string playerName;

    bool _isRuning = false;
    bool _isRolling = false;
    [HideInInspector]
    public bool isBigger = false;
    [HideInInspector]
    public bool isSpeedUp = false;
    [HideInInspector]
    public bool isFlash = false;
    [HideInInspector]
    public bool isMagnet = false;
    [HideInInspector]
    public bool isOnSkid = false;
    [HideInInspector]
    public bool isBlackDog = false;
    [HideInInspector]
    public bool isIgnoreHole = false;
    [HideInInspector]
    public bool isOnRope = false;
    [HideInInspector]
    public bool isGym = false;
    [HideInInspector]
    public bool isDriveCar = false;
    [HideInInspector]
    public bool isOnWave = false;
    [HideInInspector]
    public bool isBasketball = false;
    [HideInInspector]
    public bool isSpringShooe = false;
    [HideInInspector]
    public bool isRpg = false;
    [HideInInspector]
    public bool isRunBag = false;
    [HideInInspector]
    public bool isGuitar = false;
    [HideInInspector]
    public bool isWing = false;
    [HideInInspector]
    public bool isBlower = false;
    [HideInInspector]
    public bool isFlight = false;
    [HideInInspector]
    public bool isRidePig = false;
    [HideInInspector]
    public bool isGun = false;


    /// <summary>
    /// Collision radius at scale 1. Awake copies it to _radius so that SetScale always scales from
    /// this base value.
    /// </summary>
    public float radius = 1.5f;
    [HideInInspector]
    public bool isHpSlow = true;
    [HideInInspector]
    public KCharacterPropertyItem playerPro;
    [HideInInspector]
    public float hpMax;
    [HideInInspector]
    public float hpCur;
    [HideInInspector]
    public float hpHitLossRatio = 0;
    [HideInInspector]
    public float hpLossPerSecond = 0;
    [HideInInspector]
    public float bounsTime = 0;
    [HideInInspector]
    public float speedUpDuration = 0;
    [HideInInspector]
    public float moveSpeed = 0;
    [HideInInspector]
    public float scale = 1;
    [HideInInspector]
    public Vector3 PlayerPosition;
    [HideInInspector]
    public KPlayerModel kPlayerModel;
    [HideInInspector]
    public KPlayerController kPlayerController;
    [HideInInspector]
    public BoxCollider boxCollider;
    [HideInInspector]
    public Transform _transform;
    [HideInInspector]
    public KPet kPet;
    /// <summary>
    /// Base radius and standing collider height, both captured once in Awake. SetScale, the rolling
    /// setter and the effect and module offsets derive their values from these.
    /// </summary>
    float _radius;
    float _boxColliderSizeY;
    protected virtual void Awake()
    {
        _transform = transform;
        PlayerPosition = new Vector3();
        kPlayerController = GetComponent<KPlayerController>();
        kPlayerController.kPlayer = this;
        boxCollider = GetComponent<BoxCollider>();
        _radius = radius;
        _boxColliderSizeY = boxCollider.size.y;
        if (playerModelPrefab)
        {
            // Nothing else in this class creates kPlayerModel. SetModule, PlayAnimation, SetPause
            // and the "revive2" effect all dereference it, so they need a model prefab to have
            // been set.
            kPlayerModel = TransformUtils.Instantiate(playerModelPrefab, _transform);
            kPlayerModel.kPlayer = this;
        }
        // The prefab table is static. The first KPlayer to wake loads every effect under
        // Prefabs/Fx/Fx_Player, keyed by object name, and later players reuse that table. Each
        // player still gets its own cache of spawned effect instances.
        if (kFxPrefabs == null)
        {
            UnityEngine.GameObject[] tmpObjects = Resources.LoadAll<UnityEngine.GameObject>("Prefabs/Fx/Fx_Player");
            kFxPrefabs = new System.Collections.Hashtable(tmpObjects.Length);
            kFxs = new System.Collections.Hashtable(tmpObjects.Length);
            for (int t = 0; t < tmpObjects.Length; t++)
            {
                kFxPrefabs.Add(tmpObjects[t].name, tmpObjects[t]);
            }
        }
        else
        {
            kFxs = new System.Collections.Hashtable(kFxPrefabs.Count);
        }

        modules = new System.Collections.Hashtable();
    }
    static Hashtable kFxPrefabs = null;
    private Hashtable kFxs;
    static UnityEngine.GameObject kFxPrefab = null;
    /// <summary>
    /// This static scratch reference is shared by all players and is overwritten on every PlayFX
    /// and StopFX call. It carries no meaning between calls.
    /// </summary>
    static KFx kFx = null;
    static Particle particle;
    /// <summary>
    ///  粒子特效
    /// </summary>
    /// <param name="name">特效名称</param>
    public void PlayFX(string name)
    {
        // The Hashtable indexer returns null for an unknown key, so the first request for a name
        // falls through to the creation branch below.
        kFx = kFxs[name] as KFx;
        if (kFx != null)
        {
            kFx.Reset();
            if (!kFx.gameObject.activeSelf)
            {
                kFx.gameObject.SetActive(true);
            }
            if (kFx.particle != null)
            {
                // Stopping before playing restarts the particle from its beginning, even if the
                // effect is still running.
                kFx.particle.Stop();
                kFx.particle.Play();
            }
        }
        else
        {
            // If no prefab was loaded under this name, the call does nothing.
            kFxPrefab = kFxPrefabs[name] as UnityEngine.GameObject;
            if (kFxPrefab != null)
            {
                switch (name)
                {
                    case "rolling":
                    case "running":
                    case "doubleJump":
                    case "headAirFx":
                    case "revive":
                    case "shooe":
                        kFx = TransformUtils.Instantiate(kFxPrefab, _transform).GetComponent<KFx>();
                        break;
                    case "revive2":
                        kFx = TransformUtils.Instantiate(kFxPrefab, kPlayerModel.bip).GetComponent<KFx>();
                        break;
                    default:
                        kFx = TransformUtils.Instantiate(kFxPrefab, _transform).GetComponent<KFx>();
                        // Places the effect at half the standing collider height captured in
                        // Awake, not half the current rolled height. For example, a height of 2
                        // puts it at y = 1.
                        kFx.transform.localPosition = new Vector3(0, _boxColliderSizeY * 0.5f, 0);
                        break;
                }
                // The instance is cached, so later calls for the same name reset and replay it
                // instead of spawning a new one.
                kFxs.Add(name, kFx);
            }
        }
    }
    //停止特效
    public void StopFX(string name)
    {
        kFx = kFxs[name] as KFx;
        // A name that was never played, or is already hidden, is ignored.
        if (kFx != null && kFx.gameObject.activeSelf)
        {
            kFx.gameObject.SetActive(false);
        }
    }
    public GameObject blackDogPrefab;
    /// <summary>
    /// Hides the float, pulley and rpg modules. A module that was never created is skipped, but the
    /// model position is still reset to zero.
    /// </summary>
    public void hideSpecialModules()
    {
        SetModule("float", false);
        SetModule("pulley", false);
        SetModule("rpg", false);
    }
    Hashtable modules;
    GameObject gameO;
    GameObject prefab;
    /// <summary>
    /// Shows or hides the attachable object registered under name, creating and caching it the
    /// first time it is shown. Returns the object, or null if it has never been created.
    /// </summary>
    public GameObject SetModule(string name, bool active)
    {
        // Every call resets the model's offset, including calls for other modules and calls that
        // hide a module. Only the "car" branches move the model to x = -1, so activating any other
        // module afterwards undoes that offset.
        kPlayerModel.transform.localPosition = Vector3.zero;
        gameO = modules[name] as GameObject;
        if (active)
        {
            if (gameO)
            {
                if (!gameO.activeSelf)
                    gameO.SetActive(true);
                switch (name)
                {
                    case "car":
                        kPlayerModel.transform.localPosition = new Vector3(-1, 0, 0);
                        break;
                    case "shipWreckFx":
                        // The wreck effect has no parent, so it stays where it was spawned. Each
                        // reactivation moves it to the player's current position.
                        gameO.transform.position = _transform.position;
                        break;
                }
            }
            else
            {
                // Prefabs are looked up from most to least specific. For playerName "Player_09"
                // and name "pulley", the first lookup is "Player_09_pulley".
                prefab = KGameSource.Instance.GetPlayerModuleByName(playerName + "_" + name);
                switch (name)
                {
                    case "pulley":
                    case "blower":
                        if (prefab == null)
                            prefab = KGameSource.Instance.GetPlayerModuleByName(KGameSource.Instance.getGenderByName(playerName) + name);
                        break;
                    default:
                        if (prefab == null)
                            prefab = KGameSource.Instance.GetPlayerModuleByName(name);
                        break;
                }
                if (prefab)
                {
                    switch (name)
                    {
                        case "bone":
                        case "magnet":
                        case "bun":
                        case "blower":
                        case "rpg":
                        case "guitar":
                        case "gun":
                            // Handheld modules are parented to the right-hand bone so they follow
                            // the animation.
                            gameO = TransformUtils.Instantiate(prefab, kPlayerModel.handRight);
                            break;
                        case "skid":
                            gameO = TransformUtils.Instantiate(prefab, kPlayerModel.rightFoot);
                            break;
                        case "groundMusic":
                            gameO = TransformUtils.Instantiate(prefab, KGameCamera.Instance.transform);
                            break;
                        case "pulley":
                            string gender = KGameSource.Instance.getGenderByName(playerName);
                            // The attachment hand depends on the gender prefix. Girl_ and Boy_ use
                            // the left hand, and Man_ uses the right hand except for Player_09.
                            switch (gender)
                            {
                                case "Girl_":
                                case "Boy_":
                                    gameO = TransformUtils.Instantiate(prefab, kPlayerModel.handLeft);
                                    break;
                                case "Man_":
                                    switch (playerName)
                                    {
                                        case "Player_09":
                                            gameO = TransformUtils.Instantiate(prefab, kPlayerModel.handLeft);
                                            break;
                                        default:
                                            gameO = TransformUtils.Instantiate(prefab, kPlayerModel.handRight);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case "car":
                            gameO = TransformUtils.Instantiate(prefab, _transform);
                            kPlayerModel.transform.localPosition = new Vector3(-1, 0, 0);
                            break;
                        case "pig":
                        case "float":
                        case "wing":
                            gameO = TransformUtils.Instantiate(prefab, _transform);
                            break;
                        case "shipWreckFx":
                            gameO = TransformUtils.Instantiate(prefab, null);
                            gameO.transform.position = _transform.position;
                            break;
                        default:
                            gameO = TransformUtils.Instantiate(prefab, _transform);
                            gameO.transform.localPosition = new Vector3(0, _boxColliderSizeY * 0.5f, 0);
                            break;
                    }
                    // Only reached on a cache miss, so the same name is not added twice.
                    modules.Add(name, gameO);
                }
                else
                {
                    Debug.LogError("没找到prefab:" + name);
                }
            }
        }
        else
        {
            // Hiding keeps the object cached, so showing it again skips creation.
            if (gameO && gameO.activeSelf)
            {
                gameO.SetActive(false);
            }
        }
        return gameO;
    }
    public bool isRooling
    {
        get
        {
            return _isRolling;
        }
        set
        {
            _isRolling = value;
            // Rolling halves the collider height, and the next line puts the centre at half the
            // new height so the bottom stays at local y = 0. For example, with a standing height
            // of 2, rolling gives size 1 and centre 0.5, and standing gives size 2 and centre 1.
            boxCollider.size = new Vector3(boxCollider.size.x, _boxColliderSizeY * (_isRolling ? 0.5f : 1), boxCollider.size.z);
            boxCollider.center = new Vector3(0, boxCollider.size.y * 0.5f, 0);
        }
    }
    public bool isRuning
    {
        get
        {
            return _isRuning;
        }
        set
        {
            _isRuning = value;
        }
    }
    /// <summary>
    /// True while any of the listed vehicle or prop modes is on. While it is true, PlayAnimation
    /// ignores every request.
    /// </summary>
    public bool pauseAnimChange()
    {
        if (isBlower)
        {
            return true;
        }
        if (isDriveCar)
        {
            return true;
        }
        if (isFlight)
        {
            return true;
        }
        if (isRpg)
        {
            return true;
        }
        if (isRunBag)
        {
            return true;
        }
        if (isGuitar)
        {
            return true;
        }
        if (isGun)
        {
            return true;
        }
        return false;
    }
    public void PlayAnimation(KPlayerModel.AnimatorState playerState, bool force = false, float type = 0)
    {
        if (pauseAnimChange())
        {
            return;
        }
        // During the gym skill, Jump and Roll end the gym effect and then play. Skill plays as
        // normal, and any other state is dropped.
        switch (playerState)
        {
            case KPlayerModel.AnimatorState.Jump:
            case KPlayerModel.AnimatorState.Roll:
                if (isGym)
                {
                    KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Gym);
                }
                break;
            case KPlayerModel.AnimatorState.Skill:
                break;
            default:
                if (isGym)
                {
                    return;
                }
                break;
        }
        // The pet is only updated when the model reports that it accepted the change, so a
        // rejected request leaves both unchanged.
        if (kPlayerModel.PlayAnimation(playerState, force, type))
        {
            if (kPet)
            {
                switch (playerState)
                {
                    // Most states map to the pet state of the same name. Walk maps to Run,
                    // RopeMode to SkillMode and FloatMode to RunMode, and FailMode plays two pet
                    // states in order. Unlisted states leave the pet as it is.
                    case KPlayerModel.AnimatorState.RunMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
                        break;
                    case KPlayerModel.AnimatorState.Walk:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Run);
                        break;
                    case KPlayerModel.AnimatorState.Jump:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Jump);
                        break;
                    case KPlayerModel.AnimatorState.Left:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Left);
                        break;
                    case KPlayerModel.AnimatorState.Right:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Right);
                        break;
                    case KPlayerModel.AnimatorState.Roll:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Roll);
                        break;
                    case KPlayerModel.AnimatorState.FailMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.FailMode);
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.Fail1);
                        break;
                    case KPlayerModel.AnimatorState.SuperManMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SuperManMode);
                        break;
                    case KPlayerModel.AnimatorState.SuperMan:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SuperMan);
                        break;
                    case KPlayerModel.AnimatorState.SuperManLeft:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SuperManLeft);
                        break;
                    case KPlayerModel.AnimatorState.SuperManRight:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SuperManRight);
                        break;
                    case KPlayerModel.AnimatorState.SliderMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SliderMode);
                        break;
                    case KPlayerModel.AnimatorState.ShowMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.ShowMode);
                        break;
                    case KPlayerModel.AnimatorState.RopeMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
                        break;
                    case KPlayerModel.AnimatorState.FloatMode:
                        kPet.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
                        break;
                }
            }
        }
    }
    public void SetScale(float scale)
    {
        this.scale = scale;
        // Scaling from the base radius means calls do not compound. With a base of 1.5,
        // SetScale(2) gives 3, and a later SetScale(0.5) gives 0.75.
        radius = scale * _radius;
    }
    public void cloneControler(KPlayer player)
    {
        // Delegates the copy entirely to the controller's cloneTo, targeting the other player's
        // controller.
        kPlayerController.cloneTo(player.kPlayerController);
    }
    public void startRun()
    {
        kPlayerController.StartWay();
    }
    public void SetPause(bool pause)
    {
        // Pauses both movement and animation. SetPauseMove below stops only movement.
        kPlayerController.SetPause(pause);
        kPlayerModel.SetPause(pause);
    }
    public void SetPauseMove(bool pause)
    {
        kPlayerController.pauseMove = pause;
    }
    public void FixedUpdate()
    {
        // Raises the transform position by the collider centre, so the point follows the rolling
        // setter. With a standing height of 2 it sits 1 unit up, and 0.5 while rolling.
        PlayerPosition.Set(_transform.position.x, _transform.position.y + boxCollider.center.y, _transform.position.z);
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws the collision sphere in the Scene view. PlayerPosition is only refreshed in
        // FixedUpdate, so the sphere shows the last physics-step value.
        Gizmos.DrawWireSphere(PlayerPosition, radius);
    }
}
