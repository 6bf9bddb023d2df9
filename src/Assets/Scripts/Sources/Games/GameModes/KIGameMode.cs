/*
 * Runs the shared part of a run: timed power-ups, particle lifetimes, HP drain and recovery, move
 * speed, pet skills and the player's active skill. Each timed thing is a TimerItem in one list.
 * AddSkillEffect or playParticle applies its start side and queues it, UpdateTimers counts every
 * item down by Time.deltaTime, and OnTimerItemComplete undoes it when it expires or is removed
 * early. Every HP change ends in HpToSpeed, which rebuilds move speed from speedDouble,
 * jumpSpeedAddOnce and targetSpeed. skillValue1 and skillValue2 are filled only by
 * UpdatePlayerPro, so UpdatePros must run before any player skill or revive uses them.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;

public class KIGameMode
{
	public enum GameModeType
	{
		Relay
	}
	/// <summary>
	/// Reason passed to StartGameOver and GameOver; both are empty here, so what each value causes
	/// depends entirely on an override.
	/// </summary>
	public enum GameOverType
	{
		Delay, Time, Wall, Car, Hole, HP, Must, Hit
	}
	/// <summary>
	/// Raised only from HpToSpeed, right after isHpSlow is cleared, so subscribers reached from
	/// this class always receive false.
	/// </summary>
	public static event Action<bool> HPSlowEvent;
	/// <summary>
	/// Raised at the end of AddLife, after the new HP has been clamped and the speed rebuilt, with
	/// this mode as the argument.
	/// </summary>
	public static event Action<KIGameMode> AddLifeEvent;
	public static event Action<KIGameMode> CheckPointEvent;
	/// <summary>
	/// Receives the signed HP change: minus hpHitLossRatio from DamageHP, or the unclamped gain
	/// from AddLife. ReduceHP and ReviveHP change HP without raising it.
	/// </summary>
	public static event Action<float> HPChangeEvent;

	public float checkPoint;
	public float moveDistence;
	public bool isInGame = false;
	/// <summary>
	/// Once set, the minigame starters do nothing and ReleasePlayerSkill refuses to fire and resets
	/// the cooldown.
	/// </summary>
	public bool isGameOverStart = false;
	public bool isGameOver = false;
	public bool isReviveStart = false;
	/// <summary>
	/// Checked when SpeedUp ends outside a minigame: if set, it is cleared and a flat 20 HP is
	/// taken once.
	/// </summary>
	public bool isLastRun;
	/// <summary>
	/// Blocks Bigger and the pet's BiggerAndSpeedUp skill.
	/// </summary>
	public bool biggerDisable = false;
	/// <summary>
	/// Blocks SpeedUp and the pet's SpeedUp skill, and it hides the icon of several ready player
	/// skills in CheckPlayerSkill.
	/// </summary>
	public bool speedUpDisable = false;
	/// <summary>
	/// Stops ReduceHP and DamageHP only; AddLife and ReviveHP still raise HP while it is set.
	/// </summary>
	public bool pauseHP = false;
	string								str;
	/// <summary>
	/// Scratch slot for the particle instance being handled, written by both playParticle and
	/// OnTimerItemComplete.
	/// </summary>
	KFx		                            partileSystem;
	/// <summary>
	/// hpCur / hpMax, recomputed after every HP change, e.g. 30 of 120 gives 0.25.
	/// </summary>
	public float hpPlayer = 1;
	/// <summary>
	/// One instance per prefab, keyed by the prefab. Expired instances are only deactivated and
	/// stay here, so the next playParticle with the same prefab reuses them.
	/// </summary>
	private Dictionary<KFx, TimerItemParticle> particleSystems = new Dictionary<KFx, TimerItemParticle>();
	/// <summary>
	/// Keys for timed effects. Pet skills run as phases: the _1 entry plays the wind-up, its
	/// completion starts _2, and the BonusTimeFont chains go on to _3. The actual power-up is
	/// applied in the start or completion of a later phase.
	/// </summary>
	public enum SkillEffectName
	{
		Magnet, BigJump, Bigger, SpeedUp, SpeedUpOnly,
		SpeedTo, Flash, IgnoreHole, SpringJump, 
		PetSkill_Bigger_1, PetSkill_Bigger_2, 
		PetSkill_SpeedUp_1, PetSkill_SpeedUp_2, 
		PetSkill_Magnet_1, PetSkill_Magnet_2, 
		PetSkill_BonusStar_1, PetSkill_BonusStar_2,
		PetSkill_BonusStarToCoin_1, PetSkill_BonusStarToCoin_2, 
		PetSkill_BonusTimeFontRandom_1, PetSkill_BonusTimeFontRandom_2, PetSkill_BonusTimeFontRandom_3,
		PetSkill_BonusTimeFontAbs_1, PetSkill_BonusTimeFontAbs_2, PetSkill_BonusTimeFontAbs_3,
		PetSkill_Football_1, PetSkill_Football_2, 
		PetSkill_BonusCoinBigger_1, PetSkill_BonusCoinBigger_2, PetSkill_Random_1, PetSkill_Random_2,
		PlayerSkill_Skid, PlayerSkill_BlackDog, PlayerSkill_Magnet, PlayerSkill_Revive, 
		PlayerSkill_Gym, PlayerSkill_Car, PlayerSkill_Basketball, PlayerSkill_SpringShooe, 
		PlayerSkill_Rpg, PlayerSkill_RunBag, PlayerSkill_Guitar, PlayerSkill_Wing, PlayerSkill_Gun, 
		MiniGame_BonusTime, MiniGame_Flight, MiniGame_Flight2, MiniGame_Gold, Blower, RidePig
	}
	/// <summary>
	/// Trigger passed to CheckPlayerSkill: Time for the per-frame cooldown check, the Dead_ values
	/// for the death-triggered SecondLife skill, and None from CheckSkillLose.
	/// </summary>
	public enum SkillCondition
	{
		Dead_HP                 = 0,
		Dead_Wall               = 1,
		Dead_Car                = 2,
		Dead_Hole               = 3,
        Collect                 = 4,
        ExitMiniGame            = 5,
        Recover                 = 6,
        Time                    = 7,
        None                    = 8,
	}
	/// <summary>
	/// Every live timer, particles and skill effects together. All loops over it run from the end
	/// down, so RemoveAt inside a loop never skips an entry.
	/// </summary>
	private List<TimerItem> timerItems = new List<TimerItem>();
	/// <summary>
	/// Scratch slot shared by every loop. Each loop passes it to OnTimerItemComplete right after
	/// reading it, before a nested loop can overwrite it.
	/// </summary>
	private TimerItem timerItem;
	/// <summary>
	/// True while UpdateTimers runs. AddSkillEffect checks it so that adding an effect from inside
	/// a completion does not start a second, nested pass.
	/// </summary>
	private bool timersUpdating;
	private TimerItemParticle timerItemParticle;
	private TimerItemSkillEffect timerItemSkillEffect;
	/// <summary>
	/// At most one timer per effect name. A name is present exactly while its entry is in
	/// timerItems: adding puts it in both, and every removal path takes it out of the list before
	/// OnTimerItemComplete drops the key.
	/// </summary>
	private Dictionary<SkillEffectName, TimerItemSkillEffect> skillEffects = new Dictionary<SkillEffectName, TimerItemSkillEffect>();
	/// <summary>
	/// type is 1 for a particle and 2 for a skill effect; OnTimerItemComplete switches on it. time
	/// is the remaining seconds.
	/// </summary>
	public class TimerItem
	{
		public int type;
		public float time;
	}
	public class TimerItemParticle : TimerItem
	{
		public KFx prefab;
		public KFx obj;
	}
	public class TimerItemSkillEffect : TimerItem
	{
		public SkillEffectName skillEffectName;
	}
	public static KIGameMode Instance;
	public static bool skipFeature = false;
	/// <summary>
	/// Set to -1 when a minigame effect starts and to 1 when it ends.
	/// </summary>
	public int state = 0;
	protected float timeCheckPointTotal;
	protected float timeCheckPointCur;
	/// <summary>
	/// Calls left before updateFlash toggles the player's visibility again.
	/// </summary>
	private int countFrameToFlash = 0;
	private bool isFlashNone;
	/// <summary>
	/// Multiplier applied to base speed in HpToSpeed: 2 during SpeedUp or SpeedUpOnly, 10 while a
	/// wing dash hides the player, and 1 otherwise.
	/// </summary>
	public int speedDouble = 1;
	/// <summary>
	/// 99999 means no override. SpeedTo stores a fixed speed here and the SpeedTo completion puts
	/// the sentinel back.
	/// </summary>
	private float targetSpeed = 99999;
	/// <summary>
	/// Starts at -100 so the first UpdatePetSkill call can fire. Each firing resets it to the pet's
	/// AcquireSelfSkillValue.
	/// </summary>
	public float petSkillCoolingTime = -100;
	/// <summary>
	/// Negative means the skill can be released. It is parked at 99999 (9999 for AddCoin) while the
	/// skill's effect runs, then set to skillValue1 when that effect ends, which starts the real
	/// countdown.
	/// </summary>
	public float playerSkillCoolingTime = -100;
	/// <summary>
	/// Only passed to the right widget as the full length of the cooldown bar.
	/// </summary>
	public float playerSkillCoolingTimeTotal = 100;
	protected string targetCameraState;
	protected string cameraState;
	/// <summary>
	/// Added on top of base speed in HpToSpeed; SpringJump and SuperJump set it.
	/// </summary>
	public float jumpSpeedAddOnce = 0;
	private KSkillItem.playerSkillType playerSkillLose = KSkillItem.playerSkillType.None;
	/// <summary>
	/// Duration of a minigame that could not start because the player was on a rope; any value of 0
	/// or below means none is waiting. miniGameLose holds the starter to call with it.
	/// </summary>
	private float bonusTimeLose = -1;
	private Action<float> miniGameLose;

	public bool isSuper = false;
	/// <summary>
	/// Set to 2 when RidePig starts and to 3 when a running RidePig is refreshed.
	/// </summary>
	public int pigHitCount = 0;
	public float tempFloat = 0;
	/// <summary>
	/// Fractional bonus on max HP, applied in UpdatePlayerPro as maxHP * (1 + hpUpper).
	/// </summary>
	public float hpUpper = 0;
	private float slowPersent;
	/// <summary>
	/// Zero scale that updateFlash uses for the hidden half of the blink.
	/// </summary>
	private Vector3 scaleNone = Vector3.zero;
	public bool isShakeFoot = false;
	/// <summary>
	/// Set when Magnet is called with a duration of 9999 or more. While it is set, further Magnet
	/// calls are ignored; the Magnet completion clears it.
	/// </summary>
	public bool superMagnet = false;
	/// <summary>
	/// Offset that keeps the pet 3 units above the player during the angel revive.
	/// </summary>
	private static Vector3 petOverPlayerOffset = new Vector3(0, 3, 0);
	/// <summary>
	/// Scratch for the HP change shared by DamageHP and AddLife.
	/// </summary>
	private float lifeDiff = 0;
	/// <summary>
	/// Scale tween for growing and shrinking. It is finished and killed before a new one starts, so
	/// two tweens never write localScale at once.
	/// </summary>
	private Tweener biggerTweener;
	/// <summary>
	/// Scale tween used by the wing dash in updateDelay and by the Wing completion.
	/// </summary>
	private Tweener scaleTweener;

	private float lastSpeed = 0;
	private List<TimerItem> lastList;
	private Sequence bigAnimation;
	private string bonustimeFontSelect;
	public bool isPlayerSkillReady;
	[HideInInspector]
	public RaycastHit raycaseHit;
	private Ray ray;

	/// <summary>
	/// These virtual methods are empty here. Calls from this class, such as PauseGame from the
	/// minigame starters or CancelGameOver after the angel revive, do only what an override does.
	/// </summary>
	public virtual void setEnable(bool value)
	{

	}
	public virtual void startMode()
    {

    }
    public virtual void BackFromMiniGame()
	{

	}
    public virtual void StartGameOver(GameOverType gameOverType)
    {

    }
    public virtual void OnPlayerAnimationComplete(string animName)
    {

    }
	public virtual void GameOver(GameOverType gameOverType)
	{

	}
	public virtual void PauseGame(bool pausePlayer = true, bool pauseCamera = true)
	{

	}
	public virtual void PlayGame()
	{

	}
	public virtual void ExitGame()
	{

	}
	public virtual void BreakGame()
	{

	}
	public virtual void CancelGameOver()
	{

	}
	#region 属性
	/// <summary>
	/// Order matters: UpdatePetPro multiplies the hpMax and hit-loss values that UpdatePlayerPro
	/// has just set.
	/// </summary>
	public void UpdatePros()
	{
		UpdatePlayerPro();
		UpdatePetPro();
	}
	public virtual void UpdatePlayerPro()
	{
		// The live player values below are copied from the item looked up by the player's name.
		KPlayer.Instance.playerPro = KPurchasingItemManager.Instance.GetPurchasingItemByName(KPlayer.Instance.playerName) as KCharacterPropertyItem;
		KPlayer.Instance.kPlayerController.speed = KPlayer.Instance.playerPro.playerSpeed;
		// e.g. maxHP 100 with hpUpper 0.2 gives hpMax 120.
		KPlayer.Instance.hpMax = KPlayer.Instance.playerPro.maxHP * (1 + hpUpper);
		KPlayer.Instance.hpLossPerSecond = KPlayer.Instance.playerPro.hpLossPerSecond;
		// Resets both the profile's ratio and the live one to the initial value, so the pet
		// reduction applied later starts from a fresh number.
		KPlayer.Instance.hpHitLossRatio = KPlayer.Instance.playerPro.hpHitLossRatio = KPlayer.Instance.playerPro.init_hpHitLossRatio;
		// skillValue1 is used as the cooldown after a player skill ends and as the HP restored by
		// Revive. skillValue2 is the skill duration and the use limit for SecondLife.
		skillValue1 = KPlayer.Instance.playerPro.GetPlayerMajorSkillValue();
		skillValue2 = KPlayer.Instance.playerPro.GetPlayerMajorSkillValue2();
	}
	/// <summary>
	/// With no pet instance, nothing changes and the player values from UpdatePlayerPro stand.
	/// </summary>
	public virtual void UpdatePetPro()
	{
		if (KPet.Instance != null)
		{
            KPet.Instance.petPro = (KPurchasingItemManager.Instance.GetPurchasingItemByName(KPet.Instance.petName) as KPetPropertyItem);
            // The relationship skill applies only when it names this player or "All_Player".
            if (KPet.Instance.petPro.petRelationshipSkill.effectedPlayerName == KPlayer.Instance.playerName || KPet.Instance.petPro.petRelationshipSkill.effectedPlayerName == "All_Player")
            {
                switch (KPet.Instance.petPro.petRelationshipSkill.skillType)
                {
                    case KSkillItem.petSkillType.IncreaseCoinAcquire:
                        // Floored to an int, e.g. 2.7 becomes 2.
                        KGameManager.Instance.extraCoin = Mathf.FloorToInt(KPet.Instance.petPro.AcquireRelationshipSkillValue());
                        break;
                    case KSkillItem.petSkillType.IncreaseScore:
                        KGameManager.Instance.extraScore = Mathf.FloorToInt(KPet.Instance.petPro.AcquireRelationshipSkillValue());
                        break;
                    case KSkillItem.petSkillType.IncreaseBonusTime:
                        KPlayer.Instance.bounsTime = KPet.Instance.petPro.AcquireRelationshipSkillValue();
                        break;
                    case KSkillItem.petSkillType.IncreaseSpeedUpDuration:
                        KPlayer.Instance.speedUpDuration = KPet.Instance.petPro.AcquireRelationshipSkillValue();
                        break;
                    // Nothing happens in the switch for this type; the hit-loss reduction below
                    // applies to every matching relationship skill.
                    case KSkillItem.petSkillType.DecreaseHarmness:
                        break;
                }
                // The decrease is clamped at 0, so it can only lower the ratio, e.g. 10 with a
                // decrease of 0.3 becomes 7.
                KPlayer.Instance.hpHitLossRatio *= (1 - Mathf.Max(0, KPlayer.Instance.kPet.petPro.hpHitLossRatioDecrease));
            }

            if (KFuncSkillDataHandler.Instance != null)
            {
                // Applied whenever the handler exists, whether or not the relationship skill
                // matched, e.g. hpMax 120 with 0.1 becomes 132.
                KPlayer.Instance.hpMax *= 1 + KFuncSkillDataHandler.Instance.maxHpIncreaseWithPet;
            }
        }
	}
	/// <summary>
	/// Rebuilds only the live hit loss from the profile's current ratio and the pet's decrease;
	/// hpMax is not touched.
	/// </summary>
	public void UpdatePlayerHitLossRatio()
	{
		KPlayer.Instance.hpHitLossRatio = KPlayer.Instance.playerPro.hpHitLossRatio;
		if (KPlayer.Instance.kPet != null)
		{
			KPlayer.Instance.hpHitLossRatio *= (1 - Mathf.Max(0, KPlayer.Instance.kPet.petPro.hpHitLossRatioDecrease));
		}
	}
	#endregion
	#region hp
	/// <summary>
	/// Subtracts the full hpLossPerSecond on each call, not scaled by Time.deltaTime, so the
	/// caller's call rate sets the drain. Minigames, pauseHP, Bigger, Flash, SpeedUp and rope
	/// states all stop the drain.
	/// </summary>
	protected virtual void ReduceHP(KPlayer player)
	{
		if (KMiniGameManager.Instance.isInMiniGame) return;
		if (pauseHP) return;
		if (player.isBigger) return;
		if (player.isFlash) return;
		if (player.isSpeedUp) return;
		if (player.isOnRope) return;
		// e.g. hpCur 3 and loss 5 gives -2, which is clamped to 0, so hpPlayer becomes 0.
		player.hpCur -= player.hpLossPerSecond;
		if (player.hpCur <= 0)
		{
			player.hpCur = 0;
		}
		hpPlayer = player.hpCur / player.hpMax;
		HpToSpeed(player);
	}
    /// <summary>
    /// A hit subtracts hpHitLossRatio as an absolute amount, e.g. 50 - 7 = 43. Only a minigame or
    /// pauseHP stops it; the Bigger and Flash states checked by ReduceHP are not checked here.
    /// </summary>
    protected virtual void DamageHP(KPlayer player)
    {
        if (KMiniGameManager.Instance.isInMiniGame) return;
		if (pauseHP) return;
		lifeDiff = player.hpHitLossRatio;
		// The event gets the full loss even when the clamp below cuts it short.
		player.hpCur -= lifeDiff;
		if (HPChangeEvent != null) HPChangeEvent.Invoke(-lifeDiff);
        if (player.hpCur <= 0)
        {
            player.hpCur = 0;
        }
		hpPlayer = player.hpCur / player.hpMax;
        HpToSpeed(player);
    }
	/// <summary>
	/// With no override, speed = playerSpeed * speedDouble + jumpSpeedAddOnce, e.g. 10 * 2 + 3 =
	/// 23. The result goes to both moveSpeed and the controller.
	/// </summary>
	public virtual void HpToSpeed(KPlayer player, bool force = false)
	{
		// 99999 is the "no SpeedTo" sentinel; any other value replaces the whole formula.
		if (targetSpeed != 99999)
		{
			player.moveSpeed = targetSpeed;
		}
		else
		{
			player.moveSpeed = player.playerPro.playerSpeed * speedDouble + jumpSpeedAddOnce;
		}
		player.kPlayerController.speed = player.moveSpeed;
		// Leaving the slow state resets the walk animation speed and the low-HP camera effect.
		// force makes this happen even when the flag is already clear.
		if (player.isHpSlow || force)
		{
			player.isHpSlow = false;
			KPlayer.Instance.kPlayerModel.SetAnimatorStateSpeed(KPlayerModel.AnimatorState.Walk, 1, true);
			(KNGUIController.Instance as KTestLevelUIController).StopCameraFx("lowHp");
			// The loop sound is stopped only when someone listens to HPSlowEvent.
			if (HPSlowEvent != null)
			{
				KGameSource.Instance.StopLoopSound();
				HPSlowEvent(player.isHpSlow);
			}
		}
	}
	public virtual void ReviveByUI(bool enterBonusTime = false, bool isSuper = false)
	{

	}
	/// <summary>
	/// Adds hpRecoverPerSecond per call, capped at hpMax. When already at or above max, it just
	/// pins hpCur to hpMax.
	/// </summary>
	protected virtual void ReviveHP(KPlayer player)
	{
		if (player.hpCur < player.hpMax)
		{
			// e.g. hpCur 95, recover 10 and max 100 gives 100.
			player.hpCur = Mathf.Min(player.hpCur + player.playerPro.hpRecoverPerSecond, player.hpMax);
		}
		else
		{
			player.hpCur = player.hpMax;
		}
		hpPlayer = player.hpCur / player.hpMax;
		HpToSpeed(player);
	}
	#endregion
	#region 粒子
	/// <summary>
	/// Reuses the instance kept for this prefab when there is one. A repeat call sets the countdown
	/// to duration, not adds to it, e.g. 2 s left plus a new call with 5 leaves 5.
	/// </summary>
	public virtual void playParticle(KFx particleSystem, float duration)
	{
		if (particleSystems.ContainsKey(particleSystem))
		{
			timerItemParticle = particleSystems[particleSystem];
			partileSystem = timerItemParticle.obj;
			timerItemParticle.time = duration;
			if (!partileSystem.gameObject.activeSelf)
			{
				partileSystem.gameObject.SetActive(true);
			}
		}
		else
		{
			timerItemParticle = new TimerItemParticle();
			timerItemParticle.type = 1;// 粒子
			timerItemParticle.time = duration;
			timerItemParticle.prefab = particleSystem;
			// A new instance is parented to the player, placed at the player's position and
			// remembered under its prefab.
			timerItemParticle.obj = partileSystem = TransformUtils.Instantiate(particleSystem, KPlayer.Instance._transform);
			partileSystem.transform.position = KPlayer.Instance.PlayerPosition;
			particleSystems.Add(particleSystem, timerItemParticle);
		}
		// Each call emits a burst of a third of maxParticles on top of whatever is already
		// playing.
		if (partileSystem.particle)
		{
			partileSystem.particle.Emit(partileSystem.particle.maxParticles / 3);
		}
		// The timer is listed only once, so re-triggering a running particle does not double its
		// countdown.
		if (!timerItems.Contains(timerItemParticle))
		{
			timerItems.Add(timerItemParticle);
		}
	}
	/// <summary>
	/// Completions run with fast set. Instances are deactivated but stay in particleSystems for
	/// reuse.
	/// </summary>
	public virtual void RemoveAllParticle()
	{
		int timerItemI = timerItems.Count;
		while (timerItemI-- > 0)
		{
			timerItem = timerItems[timerItemI];
			if (timerItem is TimerItemParticle)
			{
				timerItems.RemoveAt(timerItemI);
				OnTimerItemComplete(timerItem, true);
			}
		}
	}
	#endregion
	#region 技能效果
	/// <summary>
	/// targetSpeed is stored before AddSkillEffect so that the start branch's HpToSpeed uses it. If
	/// SpeedTo is already running, only its timer resets and the new speed takes hold at the next
	/// HpToSpeed call.
	/// </summary>
	public virtual void SpeedTo(float duration, float speed)
	{
		targetSpeed = speed;
		AddSkillEffect(SkillEffectName.SpeedTo, duration);
	}
	public virtual void SpeedUpOnly(float duration)
	{
		AddSkillEffect(SkillEffectName.SpeedUpOnly, duration);
	}
	public virtual void Flash(float duration)
	{
		AddSkillEffect(SkillEffectName.Flash, duration);
	}
	public virtual void IgnoreHole(float duration)
	{
		AddSkillEffect(SkillEffectName.IgnoreHole, duration);
	}
	/// <summary>
	/// SpeedUp also grants IgnoreHole for the same duration. The camera change is skipped inside
	/// minigames, and showIcon false keeps the widget icon hidden.
	/// </summary>
	public virtual void SpeedUp(float duration, bool showIcon = true)
	{
		if (speedUpDisable) return;
		// Separate IgnoreHole timer, so hole immunity ends on its own schedule even if SpeedUp is
		// refreshed.
		IgnoreHole(duration);
		AddSkillEffect(SkillEffectName.SpeedUp, duration);
		if (!KMiniGameManager.Instance.isInMiniGame)
		{
			KGameCamera.Instance.ChangeState("P_SpeedUp");
		}
		if (showIcon)
		{
			KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.SpeedUp, duration);
		}
	}
	/// <summary>
	/// The widget icon and IgnoreHole are set before the effect, so they also happen when Bigger is
	/// only being refreshed.
	/// </summary>
	public virtual void Bigger(float duration, bool frontAble = false)
	{
		if (biggerDisable) return;
		KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.GiantLiquid, duration);
		IgnoreHole(duration);
		AddSkillEffect(SkillEffectName.Bigger, duration);
		if (!KMiniGameManager.Instance.isInMiniGame)
		{
			if (frontAble)
			{
				// Integer Random.Range excludes its maximum: camera variants 1 to 3 with
				// frontAble, 1 to 2 without.
				KGameCamera.Instance.ChangeState("P_Bigger" + UnityEngine.Random.Range(1, 4));
			}
			else
			{
				KGameCamera.Instance.ChangeState("P_Bigger" + UnityEngine.Random.Range(1, 3));
			}
		}
	}
	/// <summary>
	/// Blower's start, refresh and the effects it cancels all live in AddSkillEffect.
	/// </summary>
	public virtual void Blower(float duration)
	{
		AddSkillEffect(SkillEffectName.Blower, duration);
	}
	/// <summary>
	/// RidePig and IgnoreHole run on separate timers with the same length.
	/// </summary>
	public virtual void RidePig(float duration)
	{
		AddSkillEffect(SkillEffectName.RidePig, duration);
		IgnoreHole(duration);
	}
	/// <summary>
	/// While Bigger is active, every footfall shakes the camera and plays the big step sound.
	/// Otherwise a random normal step plays, but only when music is off and the device level is
	/// above 0.
	/// </summary>
	public void OnFootDown(KAnimationPoint kAnimationPoint)
	{
		if (isShakeFoot)
		{
			KGameCamera.Instance.PlayAnim("FootShakeScreen");
			KGameSource.Instance.PlaySound("footBig");
		}
		else
		{
			// Normal footsteps are silent whenever music is enabled.
			if (KSoundManager.Instance._musicEnable) return;
			if (KQuality.Instance._deviceLevel > 0)
			{
				// Integer range 1 to 5 excludes 5, so one of foot1 to foot4.
				KGameSource.Instance.PlaySound("foot" + UnityEngine.Random.Range(1, 5));
			}
		}
	}
	/// <summary>
	/// "hideBun" undoes the bun module that the PlayerSkill_Revive completion turns on.
	/// </summary>
	public void OnAnimationPointType(string type)
	{
		switch (type)
		{
			case "hideBun":
				KPlayer.Instance.SetModule("bun", false);
				break;
		}
	}
	/// <summary>
	/// Sets the magnet's radius and duration, shows the total on the widget, then starts or
	/// refreshes the Magnet timer.
	/// </summary>
	public virtual void Magnet(float duration, float radius = 30, bool appendTime = true)
	{
		// A super magnet cannot be replaced or extended until its Magnet effect ends.
		if (superMagnet) return;
		// Durations of 9999 or more count as endless and lock out further calls.
		superMagnet = duration >= 9999;
		// Appending adds to what remains, e.g. 3 + 5 = 8 on the magnet, while the Magnet timer
		// itself is set to this call's 5.
		if (appendTime)
		{
			KFuncMagnet.Instance.attractDuration += duration;
		}
		else
		{
			KFuncMagnet.Instance.attractDuration = duration;
		}
		KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Magnet, KFuncMagnet.Instance.attractDuration);
		KFuncMagnet.Instance.attractRadius = radius;
		AddSkillEffect(SkillEffectName.Magnet, duration);
	}
	/// <summary>
	/// jumpSpeedAddOnce is set before HpToSpeed so the new speed includes it. The 1 s SpringJump
	/// effect only shows the speed-line camera effect.
	/// </summary>
	public virtual void SpringJump(float startSpeed, float speedAdd)
	{
		KGameSource.Instance.PlayVoice(KPlayer.Instance.playerName, "spring", true);
		// Stays set after the jump; it keeps adding to speed until something else overwrites it.
		jumpSpeedAddOnce = speedAdd;
		KPlayer.Instance.kPlayerController.SpringJump(startSpeed);
		HpToSpeed(KPlayer.Instance);
		AddSkillEffect(SkillEffectName.SpringJump, 1);
	}
	/// <summary>
	/// The BigJump timer lasts ctrlTime, and its completion resets bigJumpSpeed to 0.
	/// </summary>
	public virtual void SuperJump(float ctrlTime, float startSpeed, float speedAdd = 0)
	{
		KGameSource.Instance.PlayVoice(KPlayer.Instance.playerName, "spring", true);
		AddSkillEffect(SkillEffectName.BigJump, ctrlTime);
		jumpSpeedAddOnce = speedAdd;
		KPlayer.Instance.kPlayerController.bigJumpSpeed = startSpeed;
		HpToSpeed(KPlayer.Instance);
	}
	/// <summary>
	/// Starts the bonus-time minigame unless game over has started or a minigame is already
	/// running. The length is extended by the player's and the pet's bonus, e.g. 10 + 2 + 1.5 =
	/// 13.5 s.
	/// </summary>
	public virtual void BonusTime(float duration)
	{
		if (isGameOverStart) return;
		if (KMiniGameManager.Instance.isInMiniGame) return;
		KGameSource.Instance.StopLoopSound();
		// The extension is added before the rope check, so a deferred replay extends the stored
		// value again.
		duration += KPlayer.Instance.bounsTime;
		if (KFuncSkillDataHandler.Instance != null)
		{
			duration += KFuncSkillDataHandler.Instance.bonusTimeIncreaseOfPet;
		}
		// On a rope, the start is only recorded. CheckSkillLose later calls the stored starter
		// with the stored length, and in this class only the SpeedUp and Bigger completions call
		// CheckSkillLose.
		if (KPlayer.Instance.kPlayerController.moveType == KPlayerController.MoveType.Rope)
		{
			bonusTimeLose = duration;
			miniGameLose = BonusTime;
			return;
		}
		// Cleared before RemoveAllSkillEffect, because ending SpeedUp or Bigger there calls
		// CheckSkillLose, which would otherwise start the stored minigame again.
		bonusTimeLose = -1;
		PauseGame(false, false);
        Transform playerTransform = KPlayer.Instance._transform;
        Vector3 pos;
        // The player, the controller's target and its helper are all lifted 100 units together, so
        // the controller does not pull the player back down.
        KPlayer.Instance.kPlayerController.movePosition = pos = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100;
        KPlayer.Instance.kPlayerController.transformHelper.position = pos;
        playerTransform.position = pos;
        KGameCamera.Instance.BlinkToBonusTime();
		// Every running effect is ended before the minigame effect is added; in the reverse order
		// the new effect would be cleared with the rest.
		RemoveAllParticle();
		RemoveAllSkillEffect();
		// The start branch of this effect sets state to -1 and hands the duration to the minigame
		// manager.
		AddSkillEffect(SkillEffectName.MiniGame_BonusTime, duration);
		KGameManager.Instance.AddObjectNum(KGameManager.bonusTimeKey);
	}
	/// <summary>
	/// Same flow as BonusTime without the duration extension. It also shows the minigame icon and
	/// saves the controller's move state before the effect starts.
	/// </summary>
	public virtual void Flight(float duration)
	{
		if (isGameOverStart) return;
		if (KMiniGameManager.Instance.isInMiniGame) return;
		KGameSource.Instance.StopLoopSound();
		if (KPlayer.Instance.kPlayerController.moveType == KPlayerController.MoveType.Rope)
		{
			bonusTimeLose = duration;
			miniGameLose = Flight;
			return;
		}
		bonusTimeLose = -1;
		KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.miniGame2, duration);
		PauseGame(false, false);
        Transform playerTransform = KPlayer.Instance._transform;
        var pos = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100;
		KPlayer.Instance.kPlayerController.movePosition = pos;
        KPlayer.Instance.kPlayerController.transformHelper.position = pos;
        playerTransform.position = pos;
        KGameCamera.Instance.BlinkToBonusTime();
		RemoveAllParticle();
		RemoveAllSkillEffect();
		// The move state is saved after the other effects are cleared, so it records the state
		// with those effects already undone.
		KPlayer.Instance.kPlayerController.saveMoveState();
		AddSkillEffect(SkillEffectName.MiniGame_Flight, duration);
	}
	/// <summary>
	/// Identical to Flight except for the effect it starts, and so the minigame type.
	/// </summary>
	public virtual void Flight2(float duration)
	{
		if (isGameOverStart) return;
		if (KMiniGameManager.Instance.isInMiniGame) return;
		KGameSource.Instance.StopLoopSound();
		if (KPlayer.Instance.kPlayerController.moveType == KPlayerController.MoveType.Rope)
		{
			bonusTimeLose = duration;
			miniGameLose = Flight2;
			return;
		}
		bonusTimeLose = -1;
		KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.miniGame2, duration);
		PauseGame(false, false);
        Transform playerTransform = KPlayer.Instance._transform;
        var pos = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100;
        KPlayer.Instance.kPlayerController.movePosition = pos;
        KPlayer.Instance.kPlayerController.transformHelper.position = pos;
        playerTransform.position = pos;
        KGameCamera.Instance.BlinkToBonusTime();
		RemoveAllParticle();
		RemoveAllSkillEffect();
		KPlayer.Instance.kPlayerController.saveMoveState();
		AddSkillEffect(SkillEffectName.MiniGame_Flight2, duration);
	}
	/// <summary>
	/// Same flow as Flight, but it blinks to the gold camera and shows no icon when it starts.
	/// </summary>
	public virtual void Gold(float duration)
	{
		if (isGameOverStart) return;
		if (KMiniGameManager.Instance.isInMiniGame) return;
		KGameSource.Instance.StopLoopSound();
		if (KPlayer.Instance.kPlayerController.moveType == KPlayerController.MoveType.Rope)
		{
			bonusTimeLose = duration;
			miniGameLose = Gold;
			return;
		}
		bonusTimeLose = -1;
		PauseGame(false, false);
        Transform playerTransform = KPlayer.Instance._transform;
        var pos = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100;
        KPlayer.Instance.kPlayerController.movePosition = pos;
        KPlayer.Instance.kPlayerController.transformHelper.position = pos;
        playerTransform.position = pos;
        KGameCamera.Instance.BlinkToGold();
		RemoveAllParticle();
		RemoveAllSkillEffect();
		KPlayer.Instance.kPlayerController.saveMoveState();
		AddSkillEffect(SkillEffectName.MiniGame_Gold, duration);
	}
	/// <summary>
	/// Heals either an absolute amount or a fraction of hpMax, caps at hpMax, rebuilds speed and
	/// then raises AddLifeEvent.
	/// </summary>
	public virtual void AddLife(float life, bool byValue = false)
	{
		// byValue true means life is HP points; otherwise it is a fraction, e.g. 0.25 of 200 gives
		// 50.
		if (byValue)
		{
			lifeDiff = life;
		}
		else
		{
			lifeDiff = life * KPlayer.Instance.hpMax;
		}
        KPlayer.Instance.hpCur += lifeDiff;
		// Raised before the cap, e.g. 180 + 50 reports +50 though hpCur ends at 200.
		if (HPChangeEvent != null) HPChangeEvent.Invoke(lifeDiff);
        if (KPlayer.Instance.hpCur > KPlayer.Instance.hpMax)
        {
            KPlayer.Instance.hpCur = KPlayer.Instance.hpMax;
        }
		hpPlayer = KPlayer.Instance.hpCur / KPlayer.Instance.hpMax;
        HpToSpeed(KPlayer.Instance);
        if (AddLifeEvent != null)
		{
			AddLifeEvent.Invoke(this);
		}
	}
	/// <summary>
	/// Starts a timed effect or refreshes one with the same name. Only the first start runs the
	/// start switch; a refresh just resets the remaining time, plus a few widget updates.
	/// </summary>
	public virtual void AddSkillEffect(SkillEffectName skillEffectName, float duration)
	{
		// Refresh path: no start side effects run and no new timer is made.
		if (skillEffects.ContainsKey(skillEffectName))
		{
			timerItemSkillEffect = skillEffects[skillEffectName];

			switch (skillEffectName)
			{
				case SkillEffectName.RidePig:
					// A refresh restores three pig hits; a fresh start gives two.
					pigHitCount = 3;
					KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Carrot, duration);
					break;
				case SkillEffectName.Blower:
					KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Blower, duration);
					break;
			}
			// Sets the remaining time, it does not add, e.g. 1 s left and a new duration of 4
			// gives 4.
			timerItemSkillEffect.time = duration;
		}
		else
		{
			switch (skillEffectName)
			{
				case SkillEffectName.Magnet:
					KPlayer.Instance.isMagnet = true;
					KGameSource.Instance.PlaySound("magnet");
					KPlayer.Instance.PlayFX("magnetFx");
					break;
				// Wing is ended first; its completion resets speedDouble to 1, which would
				// otherwise undo the 2 set below.
				case SkillEffectName.SpeedUp:
					// Outside minigames the run animation and effects switch, but speed and the
					// sound change in both cases.
					if (KPlayer.Instance.isWing)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
					}
					if (!KMiniGameManager.Instance.isInMiniGame)
					{
						(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
						KPlayer.Instance.kPlayerModel.SetRunType(2);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk);
						KPlayer.Instance.PlayFX("speedUpFx");
						KPlayer.Instance.StopFX("running");
					}
					KGameSource.Instance.PlaySound("speedUp");
					speedDouble = 2;
					HpToSpeed(KPlayer.Instance);
					KPlayer.Instance.isSpeedUp = true;
					break;
				// Doubles speed and shows speed lines without the SpeedUp flag, so ReduceHP keeps
				// draining and no FX or animation change runs.
				case SkillEffectName.SpeedUpOnly:
					if (KPlayer.Instance.isWing)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
					}
					speedDouble = 2;
					HpToSpeed(KPlayer.Instance);
					(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
					break;
				// targetSpeed was already set by SpeedTo, so this HpToSpeed applies the override.
				case SkillEffectName.SpeedTo:
                    HpToSpeed(KPlayer.Instance);
                    (KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
                    break;
				// Wing, car and pig are ended first. The player grows to 2x inside a minigame or
				// 6x in a run, where steps also shake the camera and the safety module shows.
				case SkillEffectName.Bigger:
					if (KPlayer.Instance.isWing)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
					}
					if (KPlayer.Instance.isDriveCar)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Car);
					}
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					// A tween still running from an earlier grow or shrink is finished and killed
					// so it cannot keep writing localScale.
					if (biggerTweener != null)
					{
						biggerTweener.Complete();
						biggerTweener.Kill();
					}
					KGameManager.Instance.BulletTime();
					KPlayer.Instance.PlayFX("biggerFx");
					KPlayer.Instance.kPlayerModel.SetAnimatorStateSpeed(KPlayerModel.AnimatorState.All, 0.5f, true);
					KPlayer.Instance.isBigger = true;
					// Minigames use the smaller scale and skip the foot shake and safety module.
					if (KMiniGameManager.Instance.isInMiniGame)
					{
						biggerTweener = HOTween.To(KPlayer.Instance._transform, 0.8f, new TweenParms().Prop("localScale", new Vector3(2, 2, 2)));
						KPlayer.Instance.SetScale(2);
					}
					else
					{
						isShakeFoot = true;
						KPlayer.Instance.SetModule("safety", true);
						biggerTweener = HOTween.To(KPlayer.Instance._transform, 0.8f, new TweenParms().Prop("localScale", new Vector3(6, 6, 6)));
						KPlayer.Instance.SetScale(6);
					}
					break;
				// Ends every ride or skill that uses the player's model slot before showing the
				// blower.
				case SkillEffectName.Blower:
					if (KPlayer.Instance.isRpg)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Rpg);
					}
					if (KPlayer.Instance.isRunBag)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_RunBag);
					}
					if (KPlayer.Instance.isDriveCar)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Car);
					}
					if (KPlayer.Instance.isOnSkid)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Skid);
					}
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					if (KPlayer.Instance.isWing)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
					}
					if (KPlayer.Instance.isGuitar)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Guitar);
					}
					KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Blower, duration);
					KGameSource.Instance.PlaySound("blower", true);
					KPlayer.Instance.SetModule("blower", true);
					KPlayer.Instance.SetModule("blower_Wind", true);
					KPlayer.Instance.kPlayerModel.SetSkillType(2);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					KPlayer.Instance.isBlower = true;
					break;
				// Ends the other rides and skills, then switches the controller to ride movement
				// for the pig.
				case SkillEffectName.RidePig:
					if (KPlayer.Instance.isRpg)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Rpg);
					}
					if (KPlayer.Instance.isRunBag)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_RunBag);
					}
					if (KPlayer.Instance.isDriveCar)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Car);
					}
					if (KPlayer.Instance.isOnSkid)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Skid);
					}
					if (KPlayer.Instance.isBlower)
					{
						RemoveSkillEffect(SkillEffectName.Blower);
					}
					if (KPlayer.Instance.isGun)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Gun);
					}
					if (KPlayer.Instance.isGuitar)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Guitar);
					}
					if (KPlayer.Instance.isWing)
					{
						RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
					}
					// Two hits on a fresh start; a refresh in the branch above sets three.
					pigHitCount = 2;
					KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Carrot, duration);
					KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Ride);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RideMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RideRun);
					KPlayer.Instance.isRidePig = true;
					break;
				case SkillEffectName.Flash:
					KPlayer.Instance.isFlash = true;
					break;
				case SkillEffectName.IgnoreHole:
					KPlayer.Instance.isIgnoreHole = true;
					break;
				// Phase 1 of every pet skill plays the wind-up animation and moves the pet to the
				// front; its completion starts phase 2.
				case SkillEffectName.PetSkill_Bigger_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_Bigger_2:
					KPet.Instance.PlayFX("petSkill_Bigger");
					break;
				case SkillEffectName.PetSkill_SpeedUp_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_SpeedUp_2:
					KPet.Instance.PlayFX("petSkill_SpeedUp");
					break;
				case SkillEffectName.PetSkill_Random_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_Random_2:
					KPet.Instance.PlayFX("petSkill_SpeedUp");
					break;
				case SkillEffectName.PetSkill_Magnet_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_Magnet_2:
					KPet.Instance.PlayFX("petSkill_Magnet");
					break;
				case SkillEffectName.PetSkill_BonusStar_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				// Spawns the pet's shot aimed along the player's helper rotation and starts the
				// star bonus for the pet's second skill value.
				case SkillEffectName.PetSkill_BonusStar_2:
					KPet.Instance.PlayFX("petSkill_BonusStar");
					KGameSource.Instance.PlaySound("petSkill");
					KFuncBonusStar.Instance.detectingObject = UnityEngine.Object.Instantiate(KPet.Instance.skillShootPrefab, KPet.Instance.transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation) as GameObject;
					KFuncBonusStar.Instance.bonusDuration_Star = KPet.Instance.petPro.AcquireSelfSkillValue2();
					KFuncBonusStar.Instance.startStarBonus();
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				case SkillEffectName.PetSkill_BonusStarToCoin_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_BonusStarToCoin_2:
					KPet.Instance.PlayFX("petSkill_Transform");
					KGameSource.Instance.PlaySound("petSkill");
					KFuncBonusStar.Instance.detectTransformObject = UnityEngine.Object.Instantiate(KPet.Instance.skillShootPrefab, KPet.Instance.transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation) as GameObject;

					KFuncBonusStar.Instance.startObjectChanging(KPet.Instance.petPro.AcquireSelfSkillValue2());
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				case SkillEffectName.PetSkill_BonusCoinBigger_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_BonusCoinBigger_2:
					KPet.Instance.PlayFX("petSkill_BonusStar");
					KGameSource.Instance.PlaySound("lion");
					KFuncBonusStar.Instance.detectingObject = UnityEngine.Object.Instantiate(KPet.Instance.skillShootPrefab, KPet.Instance.transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation) as GameObject;
					KFuncBonusStar.Instance.bonusDuration_Coin = KPet.Instance.petPro.AcquireSelfSkillValue2();
					KFuncBonusStar.Instance.startCoinBonus();
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				case SkillEffectName.PetSkill_BonusTimeFontRandom_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_BonusTimeFontRandom_2:
					KPet.Instance.PlayFX("petSkill_BonusTimeFontRandom");
					KPet.Instance.PlayFX("bonustimeFont");
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				// The _3 phases start nothing; their completion removes the letter effect chosen
				// in _2.
				case SkillEffectName.PetSkill_BonusTimeFontRandom_3:
					break;
				case SkillEffectName.PetSkill_BonusTimeFontAbs_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_BonusTimeFontAbs_2:
					KPet.Instance.PlayFX("petSkill_BonusTimeFontAbs");
					KPet.Instance.PlayFX("bonustimeFont");
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				case SkillEffectName.PetSkill_BonusTimeFontAbs_3:
					break;
				case SkillEffectName.PetSkill_Football_1:
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill1);
					KPet.Instance.posType = KPet.PosType.CenterFront;
					break;
				case SkillEffectName.PetSkill_Football_2:
					KPet.Instance.PlayFX("petSkill_Transform");
					KGameSource.Instance.PlaySound("football");
					UnityEngine.Object.Instantiate(KPet.Instance.skillShootPrefab, KPlayer.Instance._transform.position, KPet.Instance.transform.rotation);
					KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
					break;
				// Its completion removes the speed lines again unless SpeedUp is running.
				case SkillEffectName.SpringJump:
					(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("airLineFx");
					break;
				case SkillEffectName.PlayerSkill_Skid:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KPlayer.Instance.isOnSkid = true;
					KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Skid);
					break;
				case SkillEffectName.PlayerSkill_Magnet:
					KPlayer.Instance.SetModule("magnet", true);
					KPlayer.Instance.kPlayerModel.SetRunType(1);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
					break;
				case SkillEffectName.PlayerSkill_BlackDog:
					KPlayer.Instance.isBlackDog = true;
					KPlayer.Instance.SetModule("bone", true);
					KPlayer.Instance.kPlayerModel.SetRunType(1);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
					UnityEngine.Object.Instantiate(KPlayer.Instance.blackDogPrefab, KPlayer.Instance._transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation);
					break;
				// Heals skillValue1 as absolute HP; the eating animation and bun come when this
				// short effect ends.
				case SkillEffectName.PlayerSkill_Revive:
					KPlayer.Instance.PlayFX("revive2");
					// byValue true, so skillValue1 is HP points rather than a fraction of hpMax.
					AddLife(skillValue1, true);
					KGameCamera.Instance.Blink();
					break;
				case SkillEffectName.PlayerSkill_Gym:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KPlayer.Instance.isGym = true;
					KPlayer.Instance.PlayFX("skillGymenBegin");
					KPlayer.Instance.PlayFX("skillGym");
					KPlayer.Instance.kPlayerModel.SetSkillType(1);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					break;
				case SkillEffectName.PlayerSkill_Car:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KGameSource.Instance.PlaySound("skillCar");
					KPlayer.Instance.SetModule("car", true);
					KPlayer.Instance.kPlayerModel.SetSkillType(0);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					KPlayer.Instance.isDriveCar = true;
					if (KPlayer.Instance.kPet != null)
					{
						KPlayer.Instance.kPet.posType = KPet.PosType.InCar;
					}
					break;
				case SkillEffectName.PlayerSkill_Basketball:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KGameSource.Instance.PlaySound("skillBasketball");
					KPlayer.Instance.SetModule("basketBall", true);
					KPlayer.Instance.PlayFX("skillBasketball");
					KPlayer.Instance.isBasketball = true;
					break;
				case SkillEffectName.PlayerSkill_SpringShooe:
					KGameSource.Instance.PlaySound("skillBasketball");
					KPlayer.Instance.kPlayerModel.shooeLeft.gameObject.SetActive(true);
					KPlayer.Instance.kPlayerModel.shooeRight.gameObject.SetActive(true);
					KPlayer.Instance.PlayFX("shooe");
					KPlayer.Instance.isSpringShooe = true;
					KPlayer.Instance.playerPro.UnlockMultiJump(2);
					break;
				case SkillEffectName.PlayerSkill_Rpg:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KPlayer.Instance.SetModule("rpg", true);
					KPlayer.Instance.kPlayerModel.SetSkillType(3);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					UnityEngine.Object.Instantiate(KPlayer.Instance.blackDogPrefab, KPlayer.Instance._transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation);
					KPlayer.Instance.isRpg = true;
					break;
				case SkillEffectName.PlayerSkill_RunBag:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.SpeedupPackage, duration);
					KPlayer.Instance.kPlayerModel.SetSkillType(4);
					KPlayer.Instance.playerPro.UnlockMultiJump(3);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					KPlayer.Instance.isRunBag = true;
					break;
				case SkillEffectName.PlayerSkill_Guitar:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					if (KPlayer.Instance.isBlower)
					{
						RemoveSkillEffect(SkillEffectName.Blower);
					}
					KGameSource.Instance.PlaySound("guitar", true);
					KPlayer.Instance.SetModule("guitar", true);
					KPlayer.Instance.PlayFX("guitar");
					KPlayer.Instance.kPlayerModel.SetSkillType(5);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					KPlayer.Instance.isGuitar = true;
					break;
				// Primes updateDelay: with wingDelay at 40, the first dash comes 10 calls later,
				// and wingCount 3 allows three dashes before the fourth turn ends the skill.
				case SkillEffectName.PlayerSkill_Wing:
					IgnoreHole(duration);
					wingDelay = 40;
					wingCount = 3;
					KPlayer.Instance.isWing = true;
					break;
				case SkillEffectName.PlayerSkill_Gun:
					if (KPlayer.Instance.isRidePig)
					{
						RemoveSkillEffect(SkillEffectName.RidePig);
					}
					KPlayer.Instance.SetModule("gun", true);
					KPlayer.Instance.kPlayerModel.SetSkillType(2);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
					KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
					KPlayer.Instance.isGun = true;
					break;
				//进入小游戏
				case SkillEffectName.MiniGame_BonusTime:
					state = -1;
					KMiniGameManager.Instance.startMiniGame(duration, KMiniGameManager.MiniGameType.SuperMan);
					break;
				case SkillEffectName.MiniGame_Flight:
					state = -1;
					KMiniGameManager.Instance.startMiniGame(duration, KMiniGameManager.MiniGameType.Flight);
					break;
				case SkillEffectName.MiniGame_Flight2:
					state = -1;
					KMiniGameManager.Instance.startMiniGame(duration, KMiniGameManager.MiniGameType.Flight2);
					break;
				case SkillEffectName.MiniGame_Gold:
					state = -1;
					KMiniGameManager.Instance.startMiniGame(duration, KMiniGameManager.MiniGameType.Glod);
					break;
			}


			// The timer is built only after the switch, because the cases above may re-enter
			// AddSkillEffect or RemoveSkillEffect, which overwrite timerItemSkillEffect.
			timerItemSkillEffect = new TimerItemSkillEffect();
			timerItemSkillEffect.skillEffectName = skillEffectName;
			// Type 2 sends the item to the skill-effect branch of OnTimerItemComplete.
			timerItemSkillEffect.type = 2;// 技能效果
			timerItemSkillEffect.time = duration;
			timerItems.Add(timerItemSkillEffect);
			skillEffects.Add(skillEffectName, timerItemSkillEffect);
			lastList = timerItems;
			// Outside a timer pass, adding an effect runs one pass at once, which takes
			// Time.deltaTime off every timer, this one included, e.g. 5 s becomes 4.98 at 0.02. A
			// duration no longer than deltaTime ends inside this call.
			if (!timersUpdating)
			{
				UpdateTimers();
			}
		}
	}

	/// <summary>
	/// Undoes one timer. Callers remove the item from timerItems first. fast is true for early
	/// removal: Bigger shrinks at once and Wing skips its reappear effect.
	/// </summary>
	public virtual void OnTimerItemComplete(TimerItem timerItem, bool fast = false)
	{
		switch (timerItem.type)
		{
			case 1://粒子
				partileSystem = (timerItem as TimerItemParticle).obj;
				// Only deactivated; playParticle reactivates the same instance later.
				partileSystem.gameObject.SetActive(false);
				break;
			case 2://技能效果
				timerItemSkillEffect = timerItem as TimerItemSkillEffect;
				// The key is dropped before the switch, so any AddSkillEffect call made below
				// starts a fresh timer instead of refreshing this finished one.
				skillEffects.Remove(timerItemSkillEffect.skillEffectName);

				switch (timerItemSkillEffect.skillEffectName)
				{
					case SkillEffectName.Magnet:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Magnet, 0);
						KPlayer.Instance.isMagnet = false;
						superMagnet = false;
						KPlayer.Instance.StopFX("magnetFx");
						KPlayer.Instance.SetModule("magnet", false);
						KPlayer.Instance.kPlayerModel.SetRunType(0);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						break;
					// Speed returns to normal everywhere. Outside minigames a 2 s blink and hole
					// immunity follow, then any deferred minigame or skill is retried.
					case SkillEffectName.SpeedUp:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.SpeedUp, 0);
						speedDouble = 1;
						HpToSpeed(KPlayer.Instance);
						KPlayer.Instance.isSpeedUp = false;
						if (!KMiniGameManager.Instance.isInMiniGame)
						{
							// The one-time penalty is not clamped here; HpToSpeed then rebuilds
							// speed.
							if (isLastRun)
							{
								isLastRun = false;
								KPlayer.Instance.hpCur -= 20;
								HpToSpeed(KPlayer.Instance);
							}
							(KNGUIController.Instance as KTestLevelUIController).StopCameraFx("airLineFx");
							KPlayer.Instance.StopFX("speedUpFx");
							KPlayer.Instance.kPlayerModel.SetRunType(0);
							KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk);
							KGameCamera.Instance.ChangeLastState("P_Normal", "SpeedUp");
							// These short Flash and IgnoreHole effects give grace after the speed
							// ends.
							Flash(2f);
							IgnoreHole(2f);
							
							// Runs last, after the camera and animation are restored.
							CheckSkillLose();
						}
						break;
					case SkillEffectName.SpeedUpOnly:
						speedDouble = 1;
						HpToSpeed(KPlayer.Instance);
						(KNGUIController.Instance as KTestLevelUIController).StopCameraFx("airLineFx");
						break;
                    case SkillEffectName.SpeedTo:
						targetSpeed = 99999;
                        (KNGUIController.Instance as KTestLevelUIController).StopCameraFx("airLineFx");
                        break;
					// Finishes any grow tween, then shrinks either at once (fast) or over 0.8 s.
					// OnBigToNormal clears the flag and adds the grace effects in both cases.
					case SkillEffectName.Bigger:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.GiantLiquid, 0);
						if (biggerTweener != null)
						{
							biggerTweener.Complete();
							biggerTweener.Kill();
						}
						KPlayer.Instance.StopFX("biggerFx");
						// fast sets scale 1 at once and calls OnBigToNormal directly instead of
						// waiting for the tween.
						if (fast)
						{
							KPlayer.Instance._transform.localScale = Vector3.one;
							OnBigToNormal();
						}
						else
						{
							biggerTweener = HOTween.To(KPlayer.Instance._transform, 0.8f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).OnComplete(OnBigToNormal));
						}
						if (!KMiniGameManager.Instance.isInMiniGame)
						{
							KGameCamera.Instance.ChangeLastState("P_Normal", "Bigger");
							isShakeFoot = false;
							KPlayer.Instance.SetModule("safety", false);
							CheckSkillLose();
						}
						break;
					case SkillEffectName.Blower:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Blower, 0);
						KPlayer.Instance.isBlower = false;
						KPlayer.Instance.SetModule("blower", false);
						KPlayer.Instance.SetModule("blower_Wind", false);
						KGameSource.Instance.PlaySound("blower", true);
						KGameSource.Instance.StopLoopSound();
						KPlayer.Instance.kPlayerModel.SetSkillType(0);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						break;
					// Running movement comes back only when the player is not on a rope.
					case SkillEffectName.RidePig:
						KPlayer.Instance.isRidePig = false;
						if (!KPlayer.Instance.isOnRope)
						{
							KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Run, true);
						}
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.Carrot, 0);
						break;
					case SkillEffectName.BigJump:
						KPlayer.Instance.kPlayerController.bigJumpSpeed = 0;
						break;
					// updateFlash may have left the player at zero scale, so the normal scale is
					// put back explicitly.
					case SkillEffectName.Flash:
						KPlayer.Instance.isFlash = false;
						KPlayer.Instance._transform.localScale = new Vector3(KPlayer.Instance.scale, KPlayer.Instance.scale, KPlayer.Instance.scale);
						break;
					case SkillEffectName.IgnoreHole:
						KPlayer.Instance.isIgnoreHole = false;
						break;
					// Each phase-1 completion starts phase 2 with its own fixed length.
					case SkillEffectName.PetSkill_Bigger_1:
						AddSkillEffect(SkillEffectName.PetSkill_Bigger_2, 0.5f);
						break;
					case SkillEffectName.PetSkill_Bigger_2:
						KPet.Instance.StopFX("petSkill_Bigger");
						Bigger(KPet.Instance.petPro.AcquireSelfSkillValue2());
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_SpeedUp_1:
						AddSkillEffect(SkillEffectName.PetSkill_SpeedUp_2, 0.5f);
						break;
					case SkillEffectName.PetSkill_SpeedUp_2:
						KPet.Instance.StopFX("petSkill_SpeedUp");
						SpeedUp(KPet.Instance.petPro.AcquireSelfSkillValue2());
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_Random_1:
						AddSkillEffect(SkillEffectName.PetSkill_Random_2, 0.5f);
						break;
					case SkillEffectName.PetSkill_Random_2:
						KPet.Instance.StopFX("petSkill_SpeedUp");
						// Integer range 1 to 5 picks one of four effects, each lasting the pet's
						// second skill value.
						switch (UnityEngine.Random.Range(1, 5))
						{
							case 1:
								SpeedUp(KPet.Instance.petPro.AcquireSelfSkillValue2());
								break;
							case 2:
								Magnet(KPet.Instance.petPro.AcquireSelfSkillValue2());
								break;
							case 3:
								Bigger(KPet.Instance.petPro.AcquireSelfSkillValue2());
								break;
							case 4:
								Blower(KPet.Instance.petPro.AcquireSelfSkillValue2());
								break;
						}
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_Magnet_1:
						AddSkillEffect(SkillEffectName.PetSkill_Magnet_2, 0.5f);
						break;
					case SkillEffectName.PetSkill_Magnet_2:
						KPet.Instance.StopFX("petSkill_Magnet");
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						Magnet(KPet.Instance.petPro.AcquireSelfSkillValue2());
						break;
					case SkillEffectName.PetSkill_BonusStar_1:
						AddSkillEffect(SkillEffectName.PetSkill_BonusStar_2, 1.0f);
						break;
					case SkillEffectName.PetSkill_BonusStar_2:
						KPet.Instance.StopFX("petSkill_BonusStar");
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_BonusStarToCoin_1:
						AddSkillEffect(SkillEffectName.PetSkill_BonusStarToCoin_2, 1.0f);
						break;
					case SkillEffectName.PetSkill_BonusStarToCoin_2:
						KPet.Instance.StopFX("petSkill_Transform");
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_BonusTimeFontRandom_1:
						AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontRandom_2, 2f);
						break;
					// The letter FX name is built from the character the bonus-time feature
					// returns, and that FX stays until phase 3 ends 1.2 s later.
					case SkillEffectName.PetSkill_BonusTimeFontRandom_2:
						KPet.Instance.StopFX("petSkill_BonusTimeFontRandom");
						KPet.Instance.StopFX("bonustimeFont");
						bonustimeFontSelect = "bonustimeFontSelect" + KFuncBonusTime.Instance.RandomCollectOneCharacter();
                        KPet.Instance.PlayFX(bonustimeFontSelect);
						AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontRandom_3, 1.2f);
						break;
					case SkillEffectName.PetSkill_BonusTimeFontRandom_3:
                        KPet.Instance.StopFX(bonustimeFontSelect);
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_BonusTimeFontAbs_1:
						AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontAbs_2, 2f);
						break;
					case SkillEffectName.PetSkill_BonusTimeFontAbs_2:
						KPet.Instance.StopFX("petSkill_BonusTimeFontAbs");
						KPet.Instance.StopFX("bonustimeFont");
						bonustimeFontSelect = "bonustimeFontSelect" + KFuncBonusTime.Instance.CollectAbsentCharacter();
                        KPet.Instance.PlayFX(bonustimeFontSelect);
						AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontAbs_3, 1.2f);
						break;
					case SkillEffectName.PetSkill_BonusTimeFontAbs_3:
                        KPet.Instance.StopFX(bonustimeFontSelect);
                        KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_Football_1:
						AddSkillEffect(SkillEffectName.PetSkill_Football_2, 1f);
						break;
					case SkillEffectName.PetSkill_Football_2:
						KPet.Instance.StopFX("petSkill_Transform");
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					case SkillEffectName.PetSkill_BonusCoinBigger_1:
						AddSkillEffect(SkillEffectName.PetSkill_BonusCoinBigger_2, 1f);
						break;
					case SkillEffectName.PetSkill_BonusCoinBigger_2:
						KPet.Instance.StopFX("petSkill_BonusStar");
						KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
						KPet.Instance.posType = KPet.PosType.Right;
						break;
					// While SpeedUp runs, the speed lines belong to it, so this returns early and
					// also leaves the magnet radius unchanged.
					case SkillEffectName.SpringJump:
						// This return leaves OnTimerItemComplete entirely, skipping the break
						// below.
						if (KPlayer.Instance.isSpeedUp) return;
						(KNGUIController.Instance as KTestLevelUIController).StopCameraFx("airLineFx");
						KFuncMagnet.Instance.attractRadius = 30;
						break;
					// Every PlayerSkill_ completion except Revive sets the cooldown to skillValue1
					// and clears isPlayerSkillReady, so CheckPlayerSkill resumes counting down.
					case SkillEffectName.PlayerSkill_Skid:
						KPlayer.Instance.isOnSkid = false;
						// Ending the effect is what starts the cooldown; until now
						// ReleasePlayerSkill had parked it at 99999.
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						if (!KPlayer.Instance.isOnRope)
						{
							KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Run, true);
						}
						break;
					case SkillEffectName.PlayerSkill_Magnet:
						KPlayer.Instance.SetModule("magnet", false);
						KPlayer.Instance.kPlayerModel.SetRunType(0);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_BlackDog:
						KPlayer.Instance.SetModule("bone", false);
						KPlayer.Instance.kPlayerModel.SetRunType(0);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						KPlayer.Instance.isBlackDog = false;
						break;
					// After the 0.2 s heal, plays the eating animation, shows the bun and grants
					// 10 s of hole immunity.
					case SkillEffectName.PlayerSkill_Revive:
						KPlayer.Instance.kPlayerModel.SetSkillType(0);
						KGameCamera.Instance.ChangeState("P_RvevieEat", true, false, true);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.RunMode);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Skill);
						KPlayer.Instance.SetModule("bun", true);
						IgnoreHole(10);
						break;
					case SkillEffectName.PlayerSkill_Gym:
						KPlayer.Instance.isGym = false;
						KPlayer.Instance.StopFX("skillGym");
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_Car:
						if (KPlayer.Instance.kPet != null)
						{
							KPlayer.Instance.kPet.posType = KPet.PosType.Right;
						}
						KPlayer.Instance.isDriveCar = false;
						KPlayer.Instance.SetModule("car", false);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						// The blink follows the car only when the player is not giant.
						if (KPlayer.Instance.isBigger)
						{

						}
						else
						{
							Flash(2);
						}
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_Basketball:
						KPlayer.Instance.SetModule("basketBall", false);
						KPlayer.Instance.StopFX("skillBasketball");
						KPlayer.Instance.isBasketball = false;
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_SpringShooe:
						KPlayer.Instance.kPlayerModel.shooeLeft.gameObject.SetActive(false);
						KPlayer.Instance.kPlayerModel.shooeRight.gameObject.SetActive(false);
						KPlayer.Instance.isSpringShooe = false;
						RemoveSkillEffect(SkillEffectName.SpeedUpOnly);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						// Multi-jump goes back to 2 at the top item level and 1 below it; the
						// skill had raised it to 2, as RunBag raises it to 3.
						if (KPlayer.Instance.playerPro.currentItemLevel >= KPlayer.Instance.playerPro.itemLevels.Length)
						{
							KPlayer.Instance.playerPro.UnlockMultiJump(2);
						}
						else
						{
							KPlayer.Instance.playerPro.UnlockMultiJump(1);
						}
						break;
					case SkillEffectName.PlayerSkill_Rpg:
						KPlayer.Instance.isRpg = false;
						KPlayer.Instance.SetModule("rpg", false);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_RunBag:
						KPlayer.Instance.isRunBag = false;
						if (KPlayer.Instance.playerPro.currentItemLevel >= KPlayer.Instance.playerPro.itemLevels.Length)
						{
							KPlayer.Instance.playerPro.UnlockMultiJump(2);
						}
						else
						{
							KPlayer.Instance.playerPro.UnlockMultiJump(1);
						}
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					case SkillEffectName.PlayerSkill_Guitar:
						KPlayer.Instance.isGuitar = false;
						KGameSource.Instance.StopLoopSound();
						KPlayer.Instance.SetModule("guitar", false);
						KPlayer.Instance.StopFX("guitar");
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					// Puts the model back in place at normal scale, material and speed, whether it
					// ended mid-dash or not, then starts the cooldown and a 2 s hole immunity.
					case SkillEffectName.PlayerSkill_Wing:
						if (scaleTweener != null)
						{
							scaleTweener.Complete();
							scaleTweener.Kill();
						}
						if (!fast)
						{
							KPlayer.Instance.PlayFX("appear");
							KGameSource.Instance.PlaySound("appear2");
						}
						KPlayer.Instance.kPlayerModel.transform.localPosition = Vector3.zero;
						KPlayer.Instance._transform.localScale = new Vector3(1, 1, 1);
						speedDouble = 1;
						HpToSpeed(KPlayer.Instance);
						OnScaleToNormal();
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						IgnoreHole(2);
						KPlayer.Instance.isWing = false;
						break;
					case SkillEffectName.PlayerSkill_Gun:
						KPlayer.Instance.isGun = false;
						KPlayer.Instance.SetModule("gun", false);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.Walk, true);
						playerSkillCoolingTime = skillValue1;
						isPlayerSkillReady = false;
						break;
					// Each minigame end closes the minigame, gives a 2 s blink and hole immunity,
					// and sets state to 1.
					case SkillEffectName.MiniGame_BonusTime:
						KMiniGameManager.Instance.MiniGameEnd();
						Flash(2f);
						IgnoreHole(2f);
						state = 1;
						break;
					case SkillEffectName.MiniGame_Flight:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.miniGame2, 0);
						KMiniGameManager.Instance.MiniGameEnd();
						Flash(2f);
						IgnoreHole(2f);
						state = 1;
						break;
					case SkillEffectName.MiniGame_Flight2:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.miniGame2, 0);
						KMiniGameManager.Instance.MiniGameEnd();
						Flash(2f);
						IgnoreHole(2f);
						state = 1;
						break;
					case SkillEffectName.MiniGame_Gold:
						KGameLWidget.Instance.CollectItem(KItemCollectable.CollectType.miniGame3, 0);
						KMiniGameManager.Instance.MiniGameEnd();
						Flash(2f);
						IgnoreHole(2f);
						state = 1;
						break;
				}
				break;
		}
	}
	/// <summary>
	/// Ends every skill effect early with fast set. Particles stay, so callers that want both also
	/// call RemoveAllParticle.
	/// </summary>
	public virtual void RemoveAllSkillEffect()
	{
		// The magnet feature is reset first, separately from the Magnet timer completion.
		if (KFuncMagnet.Instance)
		{
			KFuncMagnet.Instance.ResetMagnetFunc();
		}
		int timerItemI = timerItems.Count;
		while (timerItemI-- > 0)
		{
			// A completion can call RemoveSkillEffect and shrink the list by more than one, so
			// indexes past the new end are skipped.
			if (timerItemI >= timerItems.Count) continue;
			timerItem = timerItems[timerItemI];
			if (timerItem is TimerItemSkillEffect)
			{
				timerItems.RemoveAt(timerItemI);
				OnTimerItemComplete(timerItem, true);
			}
		}
	}
	/// <summary>
	/// Ends one named effect early with fast set; if none is running, nothing happens.
	/// </summary>
	public virtual void RemoveSkillEffect(SkillEffectName name)
	{
		int timerItemI = timerItems.Count;
		while (timerItemI-- > 0)
		{
			timerItem = timerItems[timerItemI];
			if (timerItem is TimerItemSkillEffect)
			{
				timerItemSkillEffect = timerItem as TimerItemSkillEffect;
				if (timerItemSkillEffect.skillEffectName == name)
				{
					timerItems.RemoveAt(timerItemI);
					OnTimerItemComplete(timerItem, true);
					// Names are unique in the list, so the search stops after the first match.
					break;
				}
			}
		}
	}
	/// <summary>
	/// Counts the pet cooldown down and fires the pet's own skill when it reaches zero or below,
	/// resetting the cooldown and starting the skill's phase-1 effect. Returns true only for the
	/// cases that return it explicitly.
	/// </summary>
	public bool UpdatePetSkill(KPet kPet)
	{
		if (kPet == null) return false;
		// The cooldown keeps running on waves and ropes; it just cannot fire there.
		petSkillCoolingTime -= Time.deltaTime;
		// Shared checks for every skill type.
		if (KPlayer.Instance.isOnWave) return false;
		if (KPlayer.Instance.isOnRope) return false;
        switch (kPet.petPro.selfSkillType)
		{
			case KSkillItem.petSkillType.SpeedUp:
				if (speedUpDisable) return false;
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					AddSkillEffect(SkillEffectName.PetSkill_SpeedUp_1, 0.7f);
					return true;
				}
				break;
			case KSkillItem.petSkillType.BiggerAndSpeedUp:
				if (biggerDisable) return false;
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					AddSkillEffect(SkillEffectName.PetSkill_Bigger_1, 0.7f);
					return true;
				}
				break;
			case KSkillItem.petSkillType.BonusCharacterFiller_Random:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontRandom_1, 0.7f);
					return true;
				}
				break;
			case KSkillItem.petSkillType.BonusCharacterFiller_Effective:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					AddSkillEffect(SkillEffectName.PetSkill_BonusTimeFontAbs_1, 0.7f);
					return true;
				}
				break;
			case KSkillItem.petSkillType.BonusStar:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					// The cooldown resets and true is returned even when no shot prefab exists and
					// nothing is started.
					if (kPet.skillShootPrefab)
					{
						AddSkillEffect(SkillEffectName.PetSkill_BonusStar_1, 0.7f);
					}
					return true;
				}
				break;
			case KSkillItem.petSkillType.TransformStarToCoin:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();
					if (kPet.skillShootPrefab)
					{
						AddSkillEffect(SkillEffectName.PetSkill_BonusStarToCoin_1, 0.7f);
					}
					return true;
				}
				break;
			// Limited by a use count instead of the cooldown: it fires while the count is below
			// the pet's self skill value.
			case KSkillItem.petSkillType.RevivePlayer:
				if (kPet.countRelationshipSkill < kPet.petPro.AcquireSelfSkillValue())
				{
                    kPet.countRelationshipSkill++;
                    PetSkillAngel();
					return true;
				}
				break;
			// This and the next three cases start their effect and reset the cooldown, then fall
			// through to the final return false.
			case KSkillItem.petSkillType.MagnetEffect:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();

					AddSkillEffect(SkillEffectName.PetSkill_Magnet_1, 0.7f);
				}
				break;
			case KSkillItem.petSkillType.ClearObstacle:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();

					AddSkillEffect(SkillEffectName.PetSkill_Football_1, 0.7f);
				}
				break;
			case KSkillItem.petSkillType.BonusCoin:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();

					AddSkillEffect(SkillEffectName.PetSkill_BonusCoinBigger_1, 0.7f);
				}
				break;
			case KSkillItem.petSkillType.RandomSkill:
				if (petSkillCoolingTime <= 0)
				{
                    kPet.countRelationshipSkill++;
                    petSkillCoolingTime = kPet.petPro.AcquireSelfSkillValue();

					AddSkillEffect(SkillEffectName.PetSkill_Random_1, 0.7f);
				}
				break;
			default:
				break;
		}
		return false;
	}
	/// <summary>
	/// Pet revive: heals a fraction of hpMax, then flies the player up a 3-point path for 3 s with
	/// the pet riding along. The game-over cancel and the grace effects come on completion.
	/// </summary>
	private void PetSkillAngel()
	{
		KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.SkillMode);
		KPet.Instance.PlayFX("petSkill_AngelTail");
		KPlayer.Instance.SetModule("angel", true);
		KPet.Instance.SetModule("wing", true);
		KPet.Instance.startRun = false;
		AddLife(KPet.Instance.petPro.AcquireSelfSkillValue2());
		// Start at the player, 20 up along the player's own up, then 40 world up and 10 forward.
		Vector3[] path = new Vector3[3];
		path[0] = KPlayer.Instance._transform.position;
		path[1] = KPlayer.Instance._transform.position + KPlayer.Instance._transform.up * 20;
		path[2] = KPlayer.Instance._transform.position + Vector3.up * 40 + KPlayer.Instance._transform.forward * 10;
		// OnUpdate re-places the pet each tween step so it stays above the moving player.
		HOTween.To(KPlayer.Instance._transform, 3, new TweenParms()
			.Prop("position", new PlugVector3Path(path, PathType.Linear))
		.Ease(EaseType.Linear)
		.OnUpdate(UpdatePetPos)
		.OnComplete(PetSkillAngelComplete));
		KGameCamera.Instance.ChangeState("HoleOuting");
		KPlayer.Instance.kPlayerModel.PlayAnimation(KPlayerModel.AnimatorState.RopeMode);
		KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.Skill2);
	}
	/// <summary>
	/// Called each tween step of the angel flight.
	/// </summary>
	void UpdatePetPos()
	{
		KPet.Instance.transform.position = KPlayer.Instance._transform.position + petOverPlayerOffset;
	}
	/// <summary>
	/// Brings the controller to where the flight ended, removes the angel visuals, lets the pet run
	/// again, cancels game over and grants 5 s of blink and hole immunity followed by a small
	/// spring jump.
	/// </summary>
	void PetSkillAngelComplete()
	{
		// Moves the helper and movePosition by the same 40 up and 10 forward as the path, measured
		// from the helper's own position and forward.
		KPlayer.Instance.kPlayerController.transformHelper.position = KPlayer.Instance.kPlayerController.movePosition = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 40 + KPlayer.Instance.kPlayerController.transformHelper.forward * 10;
		KPet.Instance.SetModule("wing", false);
		KPlayer.Instance.SetModule("angel", false);
		KPet.Instance.StopFX("petSkill_AngelTail");
		KPlayer.Instance.PlayFX("revive");
		KPet.Instance.kPetModel.PlayAnimation(KPetModel.AnimatorState.RunMode);
		KPet.Instance.startRun = true;
		// Empty in this class; only an override makes this revive cancel anything.
		CancelGameOver();
		IgnoreHole(5.0f);
		Flash(5);
		SpringJump(0.3f, 0);
	}
	#endregion
	/// <summary>
	/// One countdown pass over every timer, newest first. Items added by completions during the
	/// pass land at the end of the list and are not counted down until the next pass.
	/// </summary>
	public virtual void UpdateTimers()
	{
		timersUpdating = true;
		int timerItemI = timerItems.Count;
		while (timerItemI-- > 0)
		{
			// A completion may remove other items, so indexes past the shrunken end are skipped.
			if (timerItemI >= timerItems.Count) continue;
			timerItem = timerItems[timerItemI];
			timerItem.time -= Time.deltaTime;
			// Completion runs with fast false, so Bigger and Wing play their normal endings.
			if (timerItem.time <= 0)
			{
				timerItems.RemoveAt(timerItemI);
				OnTimerItemComplete(timerItem);
			}

		}
		timersUpdating = false;
	}

	/// <summary>
	/// While Flash is active, toggles the player between zero and normal scale every fifth call,
	/// counted in calls rather than time. The Flash completion restores the scale.
	/// </summary>
	public virtual void updateFlash()
	{
		if (KPlayer.Instance.isFlash)
		{
			// The post-decrement compares the old value: from 0 it toggles and reloads 4, then
			// calls see 4, 3, 2, 1 before the next toggle.
			if (countFrameToFlash-- <= 0)
			{
				countFrameToFlash = 4;

				isFlashNone = !isFlashNone;
				if (isFlashNone)
				{
					KPlayer.Instance._transform.localScale = scaleNone;
				}
				else
				{
					KPlayer.Instance._transform.localScale = new Vector3(KPlayer.Instance.scale, KPlayer.Instance.scale, KPlayer.Instance.scale);
				}
			}
		}
	}
	/// <summary>
	/// wingDelay counts updateDelay calls within a dash cycle; wingCount is how many dashes remain.
	/// </summary>
	int wingDelay;
	int wingCount;
	/// <summary>
	/// Retries whatever was put off: a minigame stored while on a rope takes priority, otherwise a
	/// pending player skill is rechecked with condition None.
	/// </summary>
	public virtual void CheckSkillLose()
	{
		// The stored starter runs its own rope and game-over checks again and may defer once more.
		if (bonusTimeLose > 0)
		{
			miniGameLose(bonusTimeLose);
			return;
		}
		if (playerSkillLose != KSkillItem.playerSkillType.None)
		{
			CheckPlayerSkill(SkillCondition.None, true);
			return;
		}
	}
	bool isActivePlayerSkill;
	bool isPlayerSkillIconShowAble;
	/// <summary>
	/// With condition Time, counts the current skill's cooldown down and decides whether its icon
	/// shows. With a death condition, SecondLife may revive the player. Returns true only when
	/// SecondLife fires. Early returns skip the icon update at the end.
	/// </summary>
	public virtual bool CheckPlayerSkill(SkillCondition condition, bool force = false)
	{
		// Both results are reset on every call, so any skill type not listed below leaves the icon
		// hidden.
		isActivePlayerSkill = false;
		isPlayerSkillIconShowAble = false;
		skillKFX = KPlayer.Instance.playerPro.GetSkillKfx();
		switch (KPlayer.Instance.playerPro.GetPlayerSkillType())
		{
			// Each cooldown case has the same shape: count down while not ready, update the
			// widget, then hide the icon if the skill is already running, or if it is ready but a
			// blocking state such as a rope, pig ride or minigame is active.
			case KSkillItem.playerSkillType.MagenetWhenRecover:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.MagenetWhenRecover, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
					// Ready only once strictly below zero, e.g. 0.01 - 0.016 = -0.006.
					isPlayerSkillReady = playerSkillCoolingTime < 0;
				}
				// While still cooling down, none of these states hide the icon, so the cooldown
				// bar keeps showing.
				if (KPlayer.Instance.isMagnet ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.Skateboard:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.Skateboard, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
					isPlayerSkillReady = playerSkillCoolingTime < 0;
				}
				if (KPlayer.Instance.isOnSkid ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.SecondLife:
				// Revives on car, wall or HP deaths only, never on holes or while on a wave, up to
				// skillValue2 times per player.
				if (condition != SkillCondition.Dead_Car && condition != SkillCondition.Dead_Wall && condition != SkillCondition.Dead_HP) return false;
				if (KPlayer.Instance.isOnWave) return false;
				// e.g. skillValue2 of 2 allows two revives; the third death returns false.
				if (KPlayer.Instance.skillUseCount >= skillValue2) return false;
				KPlayer.Instance.skillUseCount++;
				AddSkillEffect(SkillEffectName.PlayerSkill_Revive, 0.2f);
				isActivePlayerSkill = true;
				break;
			case KSkillItem.playerSkillType.ReleaseBlackDog:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.ReleaseBlackDog, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
					isPlayerSkillReady = playerSkillCoolingTime < 0;
				}
				if (KPlayer.Instance.isBlackDog ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isSpeedUp
							|| KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.AddCoin:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.AddCoin, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isGym ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isSpeedUp
							|| KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.SummonCar:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.SummonCar, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isDriveCar ||
	(isPlayerSkillReady
		&& (speedUpDisable
		|| KPlayer.Instance.isBigger
			|| KPlayer.Instance.isOnRope
			|| KPlayer.Instance.isBlower
			|| KPlayer.Instance.isRidePig
			|| KMiniGameManager.Instance.isInMiniGame
			|| KPlayer.Instance.isOnWave
		)
	)
) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.GuardianBasketBall:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.GuardianBasketBall, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isBasketball ||
					(isPlayerSkillReady
						&& (speedUpDisable
							|| KPlayer.Instance.isOnRope
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.SpeedupAndSpring:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.SpeedupAndSpring, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isSpringShooe ||
					(isPlayerSkillReady
						&& (speedUpDisable
							|| KPlayer.Instance.isOnRope
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.DevilRocket:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.DevilRocket, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isRpg ||
					(isPlayerSkillReady
						&& (speedUpDisable
							|| KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.SpeedupPackage:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.SpeedupPackage, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isRunBag ||
					(isPlayerSkillReady
						&& (speedUpDisable
							|| KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.FreezeObstacle:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.FreezeObstacle, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isGuitar ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.Telesport:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.Telesport, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isWing ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isBigger
							|| KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
			case KSkillItem.playerSkillType.CrazyShoot:
				if (condition != SkillCondition.Time) return false;
				if (!isPlayerSkillReady)
				{
					playerSkillCoolingTime -= Time.deltaTime;
					isPlayerSkillReady = playerSkillCoolingTime < 0;
					KGameRWidget.Instance.Skill(KSkillItem.playerSkillType.CrazyShoot, playerSkillCoolingTime, playerSkillCoolingTimeTotal);
				}
				if (KPlayer.Instance.isGun ||
					(isPlayerSkillReady
						&& (KPlayer.Instance.isOnRope
							|| KPlayer.Instance.isBlower
							|| KPlayer.Instance.isRidePig
							|| KMiniGameManager.Instance.isInMiniGame
							|| KPlayer.Instance.isOnWave
						)
					)
				) break;
				isPlayerSkillIconShowAble = true;
				break;
		}
		// Shows the icon only if the chosen case reached its last line.
		KGameRWidget.Instance.IconsDisplay(isPlayerSkillIconShowAble);
		return isActivePlayerSkill;
	}
	/// <summary>
	/// Fires the given skill if its cooldown is below zero. During game over it refuses, restarts
	/// the cooldown and hides the icon.
	/// </summary>
	public bool ReleasePlayerSkill(KSkillItem.playerSkillType playerKillType)
	{
		// Both game-over flags block release.
		if (isGameOver || isGameOverStart)
		{
			playerSkillCoolingTime = skillValue1;
			isPlayerSkillReady = false;
			KGameRWidget.Instance.IconsDisplay(false);
			return false;
		}
		isActivePlayerSkill = false;
		switch (playerKillType)
		{
			case KSkillItem.playerSkillType.MagenetWhenRecover:
				if (playerSkillCoolingTime < 0)
				{
					// Parked high so CheckPlayerSkill cannot call it ready again while the effect
					// runs; isPlayerSkillReady stays true, so no countdown runs until the effect's
					// completion sets the cooldown to skillValue1.
					playerSkillCoolingTime = 99999;
					Magnet(skillValue2);
					AddSkillEffect(SkillEffectName.PlayerSkill_Magnet, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.Skateboard:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Skid, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.ReleaseBlackDog:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_BlackDog, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.AddCoin:
				if (playerSkillCoolingTime < 0)
				{
					// Parked at 9999 instead of 99999; either way it stays parked until the effect
					// ends.
					playerSkillCoolingTime = 9999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Gym, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.SummonCar:
				if (playerSkillCoolingTime < 0)
				{
					// The car also gets SpeedUpOnly, hole immunity and the speed-up camera, all
					// lasting skillValue2.
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Car, skillValue2);
					AddSkillEffect(SkillEffectName.SpeedUpOnly, skillValue2);
					IgnoreHole(skillValue2);
					KGameCamera.Instance.ChangeState("P_SpeedUp");
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.GuardianBasketBall:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Basketball, skillValue2);
					IgnoreHole(skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.SpeedupAndSpring:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_SpringShooe, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.DevilRocket:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Rpg, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.SpeedupPackage:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_RunBag, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.FreezeObstacle:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Guitar, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.Telesport:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Wing, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
			case KSkillItem.playerSkillType.CrazyShoot:
				if (playerSkillCoolingTime < 0)
				{
					playerSkillCoolingTime = 99999;
					AddSkillEffect(SkillEffectName.PlayerSkill_Gun, skillValue2);
					KPlayer.Instance.skillUseCount += 1;
					isActivePlayerSkill = true;
				}
				break;
		}
		if (isActivePlayerSkill)
		{
			KGameSource.Instance.PlayVoice(KPlayer.Instance.playerName, "skill", true);
		}
		return isActivePlayerSkill;
	}
	/// <summary>
	/// Frame-counted behaviour for Gun and Wing; each call is one tick.
	/// </summary>
	public void updateDelay()
	{
		if (KPlayer.Instance.isGun)
		{
			shootDelay++;
			// Fires once every 21 calls: the counter reaches 21, fires and drops back to 0.
			if (shootDelay > 20)
			{
				KGameSource.Instance.PlaySound("bullet" + UnityEngine.Random.Range(1, 3));
				shootDelay = 0;
				UnityEngine.Object.Instantiate(KPlayer.Instance.blackDogPrefab, KPlayer.Instance._transform.position, KPlayer.Instance.kPlayerController.transformHelper.rotation);
			}
		}
		// A wing cycle hides the player at tick 50 and shows them again at tick 60, then restarts
		// from 0.
		if (KPlayer.Instance.isWing)
		{
			wingDelay++;
			// Reappears: the model returns to its spot and scale tweens back to 1. Speed drops to
			// normal and the cycle restarts.
			if (wingDelay == 60)
			{
				if (scaleTweener != null)
				{
					scaleTweener.Complete();
					scaleTweener.Kill();
				}
				KPlayer.Instance.kPlayerModel.transform.localPosition = Vector3.zero;
				KPlayer.Instance.PlayFX("appear");
				KGameSource.Instance.PlaySound("appear2");
				scaleTweener = HOTween.To(KPlayer.Instance._transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).OnComplete(OnScaleToNormal).Ease(EaseType.EaseOutCubic));
				speedDouble = 1;
				HpToSpeed(KPlayer.Instance);
				wingDelay = 0;
			}
			else if (wingDelay == 50)
			{
				// Each hide uses one dash; when the count goes below zero, Wing ends instead, so
				// from 3 there are three dashes.
				wingCount--;
				if (wingCount < 0)
				{
					RemoveSkillEffect(SkillEffectName.PlayerSkill_Wing);
				}
				else
				{
					if (scaleTweener != null)
					{
						scaleTweener.Complete();
						scaleTweener.Kill();
					}
					KPlayer.Instance.kPlayerModel.changeMaterial("white");
					KGameSource.Instance.PlaySound("appear1");
					scaleTweener = HOTween.To(KPlayer.Instance._transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(0f, 1, 1)).OnComplete(OnNormalToScale).Ease(EaseType.EaseOutElastic));
					// Ten times base speed while hidden, e.g. 10 becomes 100 through HpToSpeed.
					speedDouble = 10;
					HpToSpeed(KPlayer.Instance);
				}
			}
		}
	}
	/// <summary>
	/// Passes the distance straight to the game manager.
	/// </summary>
	public virtual void AddDis(float deltaDis)
	{
		KGameManager.Instance.AddDist(deltaDis);
	}
	/// <summary>
	/// Shared end of Bigger, by tween or at once: restores animation speed and scale, clears the
	/// flag and gives 2 s of hole immunity and blink.
	/// </summary>
	private void OnBigToNormal()
	{
		KPlayer.Instance.kPlayerModel.SetAnimatorStateSpeed(KPlayerModel.AnimatorState.All, 1, true);
		KPlayer.Instance.isBigger = false;
		KPlayer.Instance.SetScale(1);
        IgnoreHole(2);
        Flash(2);
	}
	/// <summary>
	/// Once the squash tween ends, the model is moved far up so it is out of sight during the dash.
	/// </summary>
	void OnNormalToScale()
	{
		KPlayer.Instance.kPlayerModel.transform.localPosition = new Vector3(0, 9999, 0);
	}
	/// <summary>
	/// Restores the model's own material after the white dash material.
	/// </summary>
	void OnScaleToNormal()
	{
		KPlayer.Instance.kPlayerModel.changeMaterial("self");
	}
	/// <summary>
	/// Empty input hooks for derived modes to override.
	/// </summary>
	public virtual void OnScreenTouch(Vector2 screenPoint)
	{

	}

    /// <summary>
    /// Empty per-frame hooks; nothing in this class calls them.
    /// </summary>
    public virtual void FixedUpdate()
    {

    }
	public virtual void Update()
	{

	}

	#region 技能

	/// <summary>
	/// Filled by UpdatePlayerPro. skillValue1 is the cooldown after a skill ends and the Revive
	/// heal; both stay 0 until UpdatePlayerPro runs.
	/// </summary>
	private float skillValue1;
	/// <summary>
	/// Player skill duration, and the SecondLife use limit.
	/// </summary>
	private float skillValue2;
	private KFx skillKFX;
	#endregion

	/// <summary>
	/// Tick counter for Gun shots in updateDelay; it is not reset when the gun starts.
	/// </summary>
	private int shootDelay;

}
