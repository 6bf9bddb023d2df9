/*
 * Runs a single play session. Update drives a state machine from None through Init and Title to
 * Playing, and after startDelay StartGame installs a new KGameModeRelay as the active game mode.
 * Assigning gameState records the time, enables input only while Playing, sets Time.timeScale,
 * pauses audio while Paused and raises StateChangedEvent. AddDist feeds each distance step into
 * score, into the distance-to-time-scale table and into the difficulty distance that FixedUpdate
 * checks against the difficulty steps. At the end of a run, GameScoreCaculate, GameCoinCaculate
 * and GameExpCaculate fold bonus fractions into the totals. Unity calls OnEnable, which resets the
 * counters, before Start, which restores carried-over totals and loads the online table and
 * difficulty steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public sealed class KGameManager : MonoBehaviour
{
	public KGameManager()
	{
	}

	public static float speedLevel = 1;

	#region design
	#endregion

	#region private resources

	public enum Level
	{
		Level0 = 0,
		Level1,
		Level2
	}

	/// <summary>
	/// The order of the values matters: gameStarted compares with &gt;= Playing, so Playing,
	/// Paused, Stoped and Finished all count as started, and a new state must be placed with that
	/// in mind.
	/// </summary>
	public enum State
	{
		None = 0,
		Init,
		Title,
		Playing,
		Paused,
		Stoped,
		Finished
	}

	/// <summary>
	/// Bit masks built in Start by shifting 1 by each named layer's index; being static, they can
	/// be read without an instance.
	/// </summary>
	public static LayerMask layerMaskTerr;

	public static LayerMask layerMaskTerrHidden;

	public static LayerMask layerMaskTerrExtra;

	/// <summary>
	/// Seconds that Update waits in Title, measured from _stateTime, before it calls StartGame.
	/// </summary>
	public float startDelay;
	public float finishDelay = 1;

	public AudioClip gameMusicClip;

	// Singleton
	public static KGameManager Instance;

	/// <summary>
	/// Prefab passed to Instantiate by SpawnPlayer; the clone, not this field, becomes
	/// KPlayer.Instance.
	/// </summary>
	public KPlayer player;

	// Internal
	private float _gameCoin;
	/// <summary>
	/// Totals are kept as floats so that fractional distance and bonus multipliers accumulate; the
	/// public int properties truncate them toward zero.
	/// </summary>
	private float _gameDist;
	private float _gameScore;
	private float _gameExp;

	/// <summary>
	/// Handles on Speed depend on Distence
	/// </summary>

	[Serializable]
	public class DisAndScale
	{
		/// <summary>
		/// AddDist checks only the entry the cursor is on, so entries take effect strictly in array
		/// order.
		/// </summary>
		public float distence;
		public float timeScale;
	}


	/// <summary>
	/// Filled in the inspector or replaced by SetGameDifficulty; OnEnable reads element 0 directly,
	/// so the array needs at least one entry.
	/// </summary>
	public DisAndScale[] dis2ScaleConfig;
	/// <summary>
	/// The entry whose distance is awaited, or null once the last entry has been applied.
	/// </summary>
	private DisAndScale disAndScale;
	private int disAndScaleI;

	/// <summary>
	/// Writing this field directly skips what the gameTimeScale setter does: it doesn't end bullet
	/// time or reapply Time.timeScale.
	/// </summary>
	public float _gameTimeScale = 1f;

	/// <summary>
	/// Fade state written by SetTimeScale and stepped by UpdateTimeScale; the timer counts down in
	/// unscaled seconds and goes below zero during the type 2 return phase.
	/// </summary>
	private float _timeScaleTarget;
	private float _timeScaleFadeTimer;
	private float _timeScaleFadeDuration;
	private int _timeScaleFadeType;
	private bool _inputEnable;
	/// <summary>
	/// Time.time of the last gameState assignment; the Title delay is measured from it.
	/// </summary>
	private float _stateTime;
	private Level _gameLevel;
	private State _gameState;
	public Vector3 _startPosition;
	/// <summary>
	/// -1 means no fixed scale; any other value replaces _gameTimeScale whenever the gameState
	/// setter runs outside Paused.
	/// </summary>
	public float _fiexdTimeScale = -1;

	#region gameMode 
	/// <summary>
	/// Each element is a Hashtable with int "distance" and "hitLoss" entries, one per difficulty
	/// step; Start loads it for the current level.
	/// </summary>
	private ArrayList _difficultyArray = new ArrayList();
	/// <summary>
	/// Index of the step being approached; -1 means every step has been passed.
	/// </summary>
	private int _currentDifficultyIndex;
	private int _nextDifficultyDistance;
	private int _nextDifficultyHitLoss;
	
	/// <summary>
	/// Distance counted toward difficulty; resetDifficultyDist and decreaseDifficultyLevel can
	/// rewind it independently of _gameDist.
	/// </summary>
	private float _difficultyDist;
	private float _currentStartDifficultyDist;
	/// <summary>
	/// Progress through the current step interval, clamped to 0..1. For example, start 100, next
	/// step 300 and difficulty distance 250 give (250-100)/(300-100) = 0.75; an empty interval
	/// yields 0 instead of dividing by zero.
	/// </summary>
	public float difficultyDistanceRatio{
		get{
			float ratio = 0;
			if (_nextDifficultyDistance - _currentStartDifficultyDist != 0) {
				ratio = (_difficultyDist - _currentStartDifficultyDist) / (_nextDifficultyDistance - _currentStartDifficultyDist);
			}
			ratio = Mathf.Min( Mathf.Max(ratio, 0), 1);
			return ratio;
		}
	}
	#endregion

	/// <summary>
	/// cumulated award for User level and Item level ,this value is the increment value of the next upgrade reward ,defalt is zero
	/// </summary>

	private float _upgradeRewardForiOS;

	public float upgradeRewardForiOS
	{
		get { return _upgradeRewardForiOS;}
		set { _upgradeRewardForiOS = value;}
	}

	/// <summary>
	/// additional Score percent for player level
	/// </summary>
	private float _scoreAdditionForPlayerLevel;
	/// <summary>
	/// Written only by GameScoreCaculate, so it reads zero until that runs after the latest
	/// OnEnable.
	/// </summary>
	public float scoreAdditionForPlayerLevel
	{
		get{ return _scoreAdditionForPlayerLevel;}
	}

	private float _scoreAdditionForUserLevel;
	public float scoreAdditionForUserLevel
	{
		get{ return _scoreAdditionForUserLevel;}
	}

	/// <summary>
	/// Score points for each whole unit of distance that AddDist converts.
	/// </summary>
	public float distenceToScore = 1;



	#endregion



	#region Properties

	/// <summary>
	/// The setter ignores the assigned value: assigning true or false moves to Playing from any
	/// state through gameState.
	/// </summary>
	public bool gamePlaying
	{
		get
		{
			return _gameState == State.Playing;
		}

		private set
		{
			this.gameState = State.Playing;
		}
	}

	/// <summary>
	/// Only switches between Playing and Paused; in any other state an assignment does nothing, so
	/// pausing before start or after finish is ignored.
	/// </summary>
	public bool gamePaused
	{
		get
		{
			return _gameState == State.Paused;
		}
		private set
		{
			if (value)
			{
				if (_gameState == State.Playing)
				{
					gameState = State.Paused;
				}
			}
			else
			{
				if (_gameState == State.Paused)
				{
					gameState = State.Playing;
				}
			}
		}
	}

	/// <summary>
	/// Assigning false here, or to gameFinished, does nothing; these states are left only by
	/// assigning another one.
	/// </summary>
	public bool gameStoped
	{
		get
		{
			return _gameState == State.Stoped;
		}
		private set
		{
			if (value)
			{
				gameState = State.Stoped;
			}
		}
	}

	public bool gameFinished
	{
		get
		{
			return _gameState == State.Finished;
		}

		private set
		{
			if (value)
			{
				gameState = State.Finished;
			}
		}
	}

	public bool gameStarted
	{
		get
		{
			return _gameState >= State.Playing;
		}
	}

	public bool inputEnable
	{
		get
		{
			return _inputEnable;
		}
		set
		{
			_inputEnable = value;
		}
	}

	public int gameCoin
	{
		get
		{
			return (int)_gameCoin;
		}
	}

	
	public int gameDist
	{
		get
		{
			return (int)_gameDist;
		}
	}
	
	
	public int gamePlayers
	{
		get
		{
			return 1;
		}
	}

	
	public int gameScore
	{
		get
		{
			return (int)_gameScore;
		}
	}
	
	
	public int gameExp
	{
		get
		{
			return (int)_gameExp;
		}
	}

	public static readonly string starKey = "Star";
	public static readonly string hitAwayKey = "HitAway";
	public static readonly string nearMissKey = "NearMiss";
	public static readonly string magnetKey = "Magnet";
	public static readonly string giantKey = "Giant";
	public static readonly string speedupKey = "Speedup";
	public static readonly string bonusStarKey = "bonusStar";
	public static readonly string healthPotionKey = "HealthPotion";
	public static readonly string bigHealthPotionKey = "BigHealthPotion";
	public static readonly string flyHealthPotionKey = "FlyHealthPotion";
	public static readonly string flyBigHealthPotionKey = "FlyBigHealthPotion";
	public static readonly string bonusTimeKey = "BonusTime";
	public static readonly string startSprintKey = "StartSprint";
	public static readonly string endSprintKey = "EndSprint";
	public static readonly string hpUpperKey = "HpUpper";
	public static readonly string bigCoinKey = "BigCoin";
	public static readonly string appleKey = "Apple";
	public static readonly string soccerKey = "Soccer";
	public static readonly string orangeKey = "Orange";
	public static readonly string kiwiKey = "Kiwi";
	public static readonly string loquatKey = "loquat";
	public static readonly string waxberryKey = "waxberry";
	
	/// <summary>
	/// Counters per name; ReadOjbectNum inserts a zero entry for any name it hasn't seen.
	/// </summary>
	private Dictionary<string, float> _ObjectCountDict = new Dictionary<string, float> ();

	/// <summary>
	/// Adds to the truncated current count, so fractions are lost: a stored 2.5 plus 1 becomes 3. A
	/// null or empty name reads as -1 and nothing is stored, and a count that has gone negative
	/// blocks every later addition.
	/// </summary>
	public void AddObjectNum (string itemName, float itemNum = 1)
	{
		float currentNum = ReadOjbectNum (itemName);
		if (currentNum >= 0) {
			currentNum += itemNum;
			_ObjectCountDict [itemName] = currentNum;
		}
	}
	
	
	/// <summary>
	/// Reading has a side effect: an unknown name is added with 0. Only a null or empty name
	/// returns -1, and values are truncated toward zero.
	/// </summary>
	public int ReadOjbectNum (string itemName)
	{
		if (string.IsNullOrEmpty (itemName)) {
			return -1;
		}
		float outValue = 0f;
		if (_ObjectCountDict.ContainsKey (itemName)) {
			_ObjectCountDict.TryGetValue (itemName, out outValue);
		} else {
			_ObjectCountDict.Add (itemName, 0);
		}
		return (int)outValue;
	}


	/// <summary>
	/// Carries the new step index, which is -1 after the last step; FixedUpdate,
	/// resetDifficultyDist and decreaseDifficultyLevel raise it.
	/// </summary>
	public static event Action<int> DifficultyLevelChangedEvent;
	
	/// <summary>
	/// Raised at the end of every gameState assignment with the State cast to int, including
	/// assignments of the state already current.
	/// </summary>
	public static event Action<int> StateChangedEvent;

	/// <summary>
	/// Ends any bullet-time tween, then assigns gameState to itself so that the setter reapplies
	/// Time.timeScale. That also resets _stateTime, resets input and raises StateChangedEvent
	/// again. A fixed scale other than -1, or Paused, still wins over the new value.
	/// </summary>
	public float gameTimeScale
	{
		get
		{
			return _gameTimeScale;
		}
		set
		{
			KillBulletTime ();

			_gameTimeScale = value;

			gameState = this.gameState;
		}
	}

	/// <summary>
	/// Same reapply pattern as gameTimeScale; assign -1 to go back to _gameTimeScale.
	/// </summary>
	public float fiexdTimeScale
	{
		get
		{
			return _fiexdTimeScale;
		}
		set
		{
			KillBulletTime ();

			_fiexdTimeScale = value;
			
			gameState = this.gameState;
			
		}
	}


	/// <summary>
	/// Non-null while a bullet-time tween exists; OnBulletTimeComplete, the tween's completion
	/// callback, clears it.
	/// </summary>
	Tweener tweenerBulletTime;

	/// <summary>
	/// Ends any earlier tween, then tweens the timeScale property from _gameTimeScale (its getter's
	/// value) down to slowMin and back again with a two-loop yoyo, each leg lasting duration. With
	/// the defaults the engine scale goes 1 to 0.3 to 1 when the game scale is 1.
	/// </summary>
	public void BulletTime (float duration = 0.4f, float slowMin = 0.3f)
	{		
		KillBulletTime ();

		timeScale = _gameTimeScale;

		tweenerBulletTime = HOTween.To (this, duration, new TweenParms ()
		                                              .Prop ("timeScale", slowMin) 
		                        .Loops (2, LoopType.Yoyo)
		                        .OnComplete (OnBulletTimeComplete)
		        );
	}

	public void KillBulletTime ()
	{
		if (tweenerBulletTime != null) {
			tweenerBulletTime.Complete ();
		}
	}

	public void OnBulletTimeComplete ()
	{
		tweenerBulletTime = null;
	}

	/// <summary>
	/// The getter returns _gameTimeScale, not Time.timeScale, and the setter writes only
	/// Time.timeScale, so the two differ during bullet time, pauses and fades.
	/// </summary>
	public float timeScale
	{
		get
		{
			return _gameTimeScale;
		}
		set
		{						
			Time.timeScale = value;
		}
	}

	public Level gameLevel
	{
		get
		{
			return _gameLevel;
		}
		set
		{
		}
	}

	public State gameState
	{
		get
		{
			return _gameState;
		}
		private set
		{
			_gameState = value;
			_stateTime = Time.time;
			inputEnable = (value == State.Playing);
		
			// Pause freezes the tween and zeroes time. In any other state a live tween resumes and
			// keeps driving the scale; otherwise a fixed scale other than -1 takes precedence over
			// the game scale.
			if (value == State.Paused)
			{
				if (tweenerBulletTime != null) {
					tweenerBulletTime.Pause ();
				}

				timeScale = 0;
			}
			else
			{
				if (tweenerBulletTime != null) {
					tweenerBulletTime.Play ();
				}
				else if (_fiexdTimeScale != -1) {				
					timeScale = _fiexdTimeScale;
				} else {
					timeScale = _gameTimeScale;
				}
			}

			AudioListener.pause = value == State.Paused;

			if (StateChangedEvent != null) {
				StateChangedEvent((int)value);
			}
		}
	}

	/// <summary>
	/// Holds the last valid index (Length - 1), not the length; AddDist compares the cursor with it
	/// before stepping.
	/// </summary>
	private int dis2ScaleConfigLength;
	
	#endregion
	
	#region public

	/// <summary>
	/// The X offset for the camera move
	/// </summary>
	public float xOffset = 1.0f;

	public int extraCoin;

	public int extraScore;

	#endregion
	
	#region private functions

	#region GameScore

	/// <summary>
	/// Distance not yet turned into score; AddDist converts it in whole units once it reaches 10.
	/// </summary>
	private float distenceForScore = 0;
	private int distenceAdd = 0;
	
	public static float deltaDist = 0;
	
	// combo for Dog pet bringing more reward
	private float _petScoreCombo = 1f;
	public float petScoreCombo{
		get {
			return _petScoreCombo;
		}
		set {
			_petScoreCombo = value;
		}
	}

	private float _petScoreDuration;
	private bool _petScoreComboOn;

	/// <summary>
	/// The multiplier applies to every AddScore until FixedUpdate has counted lastDuration down to
	/// zero. At or below zero FixedUpdate resets it to 1 on every fixed step, so assigning
	/// petScoreCombo directly lasts at most one step unless a duration is running.
	/// </summary>
	public void StartPetScoreCombo(float lastDuration, float comboValue){
		_petScoreDuration = lastDuration;
		_petScoreComboOn = true;
		_petScoreCombo = comboValue;

	}
	
	/// <summary>
	/// Raw coins only; bonuses are applied once by GameCoinCaculate.
	/// </summary>
	public void AddCoin(int coin)
	{
		_gameCoin += coin;
	}
	
	/// <summary>
	/// While addDisAble is false, the distance, score, time-scale and difficulty updates below are
	/// all skipped.
	/// </summary>
	public void AddDist(float dist)
	{
		if (!addDisAble) {
			return;
		}
		deltaDist = dist;
		
		distenceForScore += dist;
		
		// Example: 9.6 pending plus 0.7 gives 10.3, so 10 units become 10 * distenceToScore points
		// and 0.3 stays pending; score therefore lags distance by up to 10 units.
		if (distenceForScore >= 10) {
			distenceAdd = Mathf.FloorToInt (distenceForScore);
			AddScore ((int)(distenceToScore * distenceAdd), 1, string.Empty);
			distenceForScore -= distenceAdd;
		}
		
		_gameDist += dist;
		
		//add by the gameMode
		_difficultyDist += dist;
		
		
		// At most one threshold fires per call, so a jump that passes two entries applies the
		// second one on the next call; assigning gameTimeScale also reapplies the state.
		if (disAndScale != null && _gameDist >= disAndScale.distence) {
			gameTimeScale = disAndScale.timeScale;
			
			// Because the length field holds the last index, the cursor stops on the final entry
			// and then null ends the checks.
			if (disAndScaleI < dis2ScaleConfigLength) {
				disAndScaleI++;
				disAndScale = dis2ScaleConfig [disAndScaleI];
			} else {
				disAndScale = null;
			}
		}
	}

	public bool addDisAble = true;

	/// <summary>
	/// Example: 10 points with combo 1 while the pet combo is 2 adds 20.
	/// </summary>
	public void AddScore (float points, float combo, string styleDescription = null)
	{
		_gameScore += points * combo * _petScoreCombo;
	} 


	/// <summary>
	/// 计算积分
	/// 积分加成总公式：1+人物描述加成增益+玩家积分加成增益+金主（box） 
	/// </summary>
	/// <returns>The score caculate.</returns>
	public float GameScoreCaculate ()
	{
		// Adds bonus fractions: the superBox value only when its effect is a score increase, plus
		// the user-level bonus (level truncated to int) and the character bonus. It then
		// multiplies the int score: 1000 with 0.2, 0.1 and 0.05 gives 1350. The result overwrites
		// _gameScore, so every further call applies the bonus again.
		float lv = KUser.userLevel;
		int levelInt = (int)(lv);
		float extraBonusPercent = 0;
		float coinBonusPercent = KPurchasingItemManager.Instance.CheckEffectiveOfProp ("superBox");
		if (coinBonusPercent > 0) {
			KPurchasingSuperBox.superBoxEffectType effectType = KPurchasingItemManager.Instance.CheckSuperBoxType ();
			if (effectType == KPurchasingSuperBox.superBoxEffectType.ScoreIncrease ||
				effectType == KPurchasingSuperBox.superBoxEffectType.ScoreIncrease_Small) {
				extraBonusPercent = coinBonusPercent;
			}
		}
		
		_scoreAdditionForUserLevel = KPurchasingItemManager.Instance.UserScoreAdditionalValueForLevel (levelInt);
		
		extraBonusPercent += _scoreAdditionForUserLevel;


		_scoreAdditionForPlayerLevel = KPurchasingItemManager.Instance.PlayerScoreAdditionalValue (KPlayer.Instance.playerName);
		
		extraBonusPercent += _scoreAdditionForPlayerLevel;

		
		float calculateScore = gameScore * (1f + extraBonusPercent);
		
		_gameScore = calculateScore;
		
		return calculateScore;

	}

	#region EXP


	/// <summary>
	/// sum of ExtraAward for SuperBox and Item Desc ,if is zero,means ,　no SuperBox or no items
	/// </summary>
	/// <returns>The exp caculate.</returns>
	public float ExtraExpCaculate ()
	{
		// Returns only the bonus fraction: the superBox value when its effect is an exp increase,
		// plus the pet extra when a skill handler exists, plus the online "Activity_MultipleExp"
		// value.
		float extraBonusPercent = 0;

		float superBoxExp = KPurchasingItemManager.Instance.CheckEffectiveOfProp("superBox");
		if (superBoxExp > 0) {
			KPurchasingSuperBox.superBoxEffectType effectType = KPurchasingItemManager.Instance.CheckSuperBoxType ();
			if (effectType == KPurchasingSuperBox.superBoxEffectType.ExpIncrease ||
				effectType == KPurchasingSuperBox.superBoxEffectType.ExpIncrease_Small) {
				extraBonusPercent = superBoxExp;
			}
		}
		
		if (KFuncSkillDataHandler.Instance != null) {
			extraBonusPercent += KFuncSkillDataHandler.Instance.extraExpWithPet;
		}

		float tempNum = KUtils.ToFloat (KConfig.Instance.GetOnlineConfig ("Activity_MultipleExp"));
		extraBonusPercent += tempNum;

		return extraBonusPercent;
	}


	//经验加成总公式：1+金牌人物描述加成增益+玩家积分加成增益+宠物加成增益
	public float GameExpCaculate ()
	{
		// One exp per 100 score, scaled by 1 + bonus: a score of 1350 with bonus 0.5 gives 13.5 *
		// 1.5 = 20.25. It reads the float _gameScore, so a prior GameScoreCaculate call's bonus is
		// already included.
		float gameScoreTemp =_gameScore;
		float extraBonusPercent = ExtraExpCaculate ();
		float calculateAward = gameScoreTemp / 100f * (1 + extraBonusPercent);
		
		_gameExp = calculateAward;
		
		return calculateAward;
	}


	/// <summary>
	/// 计算增加的要素
	/// </summary>
	/// <returns>The extra coin bonus.</returns>
	public float ExtraCoinCaculate ()
	{
		// The superBox counts only when its effect is a coin increase; the character bonus and the
		// online "Activity_MultipleCoin" value are always added.
		float extraBonusPercent = 0;
		float coinPercentFrombox = KPurchasingItemManager.Instance.CheckEffectiveOfProp ("superBox");
		if (coinPercentFrombox > 0) {
			KPurchasingSuperBox.superBoxEffectType effectType = KPurchasingItemManager.Instance.CheckSuperBoxType ();
			if (effectType == KPurchasingSuperBox.superBoxEffectType.CoinIncrease ||
				effectType == KPurchasingSuperBox.superBoxEffectType.CoinIncrease_Small) {
				extraBonusPercent = coinPercentFrombox;
			}
		}
		
		extraBonusPercent += KPurchasingItemManager.Instance.PlayerCoinAdditionalValue (KPlayer.Instance.playerName);


		float tempNum = KUtils.ToFloat (KConfig.Instance.GetOnlineConfig ("Activity_MultipleCoin"));
		extraBonusPercent += tempNum;

		
		return extraBonusPercent;
	}

	//金币加成总公式：1+金牌人物描述加成增益+玩家积分加成增益
	public float GameCoinCaculate ()
	{
		// Example: 200 coins with bonus 0.25 give 250, doubled to 500 when
		// KUser.selectPlayerIsFull. It overwrites _gameCoin, so repeated calls compound.
		float extraBonusPercent = ExtraCoinCaculate ();

		float calculateCoin = gameCoin * (1 + extraBonusPercent);

		if(KUser.selectPlayerIsFull){
			calculateCoin *= 2;
		}

		_gameCoin = calculateCoin;
		
		return calculateCoin;
	}

	#endregion EXP
	/// <summary>
	///  Calculate extra bouns After PlayGame and set to user
	/// </summary>
	/// <returns>The and set user level.</returns>
	public float CaculateAndSetUserLevel ()
	{		
		// single game积分 convert to　the exp
		int calculateAward = (int)GameExpCaculate ();

		// The exp is truncated to int before being added; the return value is the user level after
		// KUser has applied it.
		KUser.AddUserLevel (calculateAward);


		return KUser.userLevel;
	}

	/// <summary>
	/// Uses a cubic-plus-linear curve in n = levelNum + 1: 0.045·n³ + 120·(n−1). Example: levelNum
	/// 9 gives n = 10 and 45 + 1080 = 1125.
	/// </summary>
	public static float ExpToLevelUp (int levelNum)
	{
		int nextLevel = levelNum + 1;
		float expNeeded = (float)((float)nextLevel * (float)nextLevel * nextLevel * 0.045 + 120 * (nextLevel - 1));
		return expNeeded;
	}
	
	#endregion
	
	#region FSM
	
	private void EnableWorld()
	{
	}
	
	
	private void DisableWorld()
	{
	}
	
	private void SpawnBoss()
	{
	}

	/// <summary>
	/// Does nothing without a prefab; the new clone replaces KPlayer.Instance.
	/// </summary>
	private void SpawnPlayer(Vector3 position)
	{		
		if (player){

			KPlayer.Instance = Instantiate(player, position, Quaternion.identity) as KPlayer;
		}
	}
	
	private void UpdateDistScore()
	{
	}
	
	public string defaultSkyTexture = "m_sky_01";
	
	/// <summary>
	/// A fade is active while its duration is above 0, and it is timed with unscaled time so that
	/// it isn't slowed by the scale it sets. While the timer is positive, type 0 holds the target
	/// and types 1 and 4 ease from 1 toward it; type 1 with duration 2 and target 0.5 gives 0.75 at
	/// 1 s left. When the timer reaches 0, types 0, 1 and 4 snap to 1 on the next frame and end.
	/// Type 2 leaves the scale alone at first, then eases from target to 1 over a second duration:
	/// 0.75 at −1 s, 1 at −2 s.
	/// </summary>
	private void UpdateTimeScale ()
	{
		if (_timeScaleFadeDuration > 0) {
			if (_timeScaleFadeTimer > 0) {
				_timeScaleFadeTimer -= Time.unscaledDeltaTime;
				if (_timeScaleFadeTimer <= 0) {
					_timeScaleFadeTimer = 0;
				}
				if (_timeScaleFadeType == 0) {
					timeScale = _timeScaleTarget;
				} else if (_timeScaleFadeType == 1) {
					timeScale = Mathf.Lerp (1, _timeScaleTarget, 1 - _timeScaleFadeTimer / _timeScaleFadeDuration);
				} else if (_timeScaleFadeType == 4) {
						timeScale = Mathf.Lerp (1, _timeScaleTarget, 1 - _timeScaleFadeTimer / _timeScaleFadeDuration);
				}
			} else if (_timeScaleFadeType == 2) {
				_timeScaleFadeTimer -= Time.unscaledDeltaTime;
				if (_timeScaleFadeTimer <= -_timeScaleFadeDuration) {
					timeScale = 1;
					_timeScaleFadeDuration = 0;
				} else {
					timeScale = Mathf.Lerp (_timeScaleTarget, 1, -_timeScaleFadeTimer / _timeScaleFadeDuration);
				}
			} else {
				timeScale = 1;
				_timeScaleFadeDuration = 0;
			}
		}
	}
	
	/// <summary>
	/// Registers the singleton before Start runs; a KGameSource is constructed here and this class
	/// keeps no reference to it.
	/// </summary>
	private void Awake ()
	{
		Instance = this;

		new KGameSource ();
	}

	private string gameDifficulty;
	bool usedGameDifficultyOnLine = false;
	/// <summary>
	/// Reads "game_difficulty" as comma-separated distance,scale pairs: "500,1.2,1500,1.5" gives
	/// scale 1.2 from 500 and 1.5 from 1500. An odd field count keeps the existing table. Distances
	/// go through Convert.ToInt32, so they must be whole numbers, and an unparsable field throws;
	/// on success the cursor rewinds to the first entry.
	/// </summary>
	private void SetGameDifficulty ()
	{		
		if (KConfig.Instance == null) {
			return;
		}

		gameDifficulty = KConfig.Instance.GetOnlineConfig ("game_difficulty");
		
		if (gameDifficulty != null && gameDifficulty != string.Empty) {
			string[] disBaseArray = gameDifficulty.Split (',');
			if (disBaseArray.Length % 2 != 0) {
				return;
			}
			DisAndScale[] tempDisAndScaleArray = new DisAndScale[disBaseArray.Length / 2];
			
			DisAndScale temp;
			
			int i = 0;
			for (int j = 0; j < disBaseArray.Length; j+=2) {
				temp = new DisAndScale ();
				
				temp.distence = System.Convert.ToInt32 (disBaseArray [j]);
				temp.timeScale = System.Convert.ToSingle (disBaseArray [j+1]);

				tempDisAndScaleArray[i] = temp;
				i++;
			}


			dis2ScaleConfig = tempDisAndScaleArray;
			dis2ScaleConfigLength = dis2ScaleConfig.Length - 1;
			
			disAndScaleI = 0;
			disAndScale = dis2ScaleConfig [disAndScaleI];

			usedGameDifficultyOnLine = true;
				
		}
	}
	
	/// <summary>
	/// Runs after OnEnable's reset, so the totals restored here survive. With directlySwitchLevel
	/// set, coin, distance and score carry over and difficulty distance starts at the carried
	/// distance, while the interval start stays 0. Steps load for KLevelManager's level name, or
	/// "level 1" without it.
	/// </summary>
	private void Start ()
	{
		// NameToLayer returns -1 for an unknown name, and C# masks a shift count of -1 to 31,
		// giving only bit 31.
		layerMaskTerr = 1 << LayerMask.NameToLayer ("Terr");
		layerMaskTerrHidden = 1 << LayerMask.NameToLayer ("TerrHidden");
		layerMaskTerrExtra = 1 << LayerMask.NameToLayer ("TerrExtra");
		 
		SetGameDifficulty ();

		EnableWorld();

		if((KGameTempData.Instance!= null) && KGameTempData.Instance.directlySwitchLevel){

			_gameCoin = KGameTempData.Instance.coin;
			_gameDist = KGameTempData.Instance.distance;

			//add by the gameMode
			_difficultyDist = _gameDist;

			_gameScore = KGameTempData.Instance.score;   
		}

		if (KGameTempData.Instance != null) {

			string levelName = "level 1";
			if (KLevelManager.Instance != null) {
				levelName = KLevelManager.Instance.loadLevelName;
			}

			_difficultyArray = KGameTempData.Instance.difficultyChangesArrayForLevel(levelName);
		}

		_currentDifficultyIndex = 0;
		getNextDifficultyValue();

	}

	/// <summary>
	/// Resets per-run state every time the component is enabled. _gameState is written directly, so
	/// no event fires until Update routes None through the setter. The local player variable
	/// shadows the prefab field, and a selected character at or past its last level gets
	/// UnlockMultiJump(2).
	/// </summary>
	private void OnEnable ()
	{

		_gameTimeScale = 1;
		
		disAndScaleI = 0;
		dis2ScaleConfigLength = dis2ScaleConfig.Length - 1;
		disAndScale = dis2ScaleConfig [disAndScaleI];

		_gameCoin = 0;
		_gameDist = 0;
		_gameScore = 0;

		// Time Manage
		_gameTimeScale = 1f;
		_timeScaleTarget = 1f;
		_timeScaleFadeTimer = -1;

		// Work Flows
		_gameState = State.None;

		// Game State Init
		timeScale = 1f;

		// Pet Skill
		_petScoreCombo = 1;
		_petScoreComboOn = false;

		// Upgrade Reward
		_upgradeRewardForiOS = 0;
		_scoreAdditionForPlayerLevel = 0;
		_scoreAdditionForUserLevel = 0;

		//add by the gameMode
		_difficultyDist= 0;
		_currentStartDifficultyDist = 0;

		if(KPurchasingItemManager.Instance != null){
			KCharacterPropertyItem player = KPurchasingItemManager.Instance.GetPurchasingItemByName(KUser.selectPlayer) as KCharacterPropertyItem;

			if(player != null){
				if(player.currentItemLevel >= player.itemLevels.Length)
					player.UnlockMultiJump(2);
			}
		}

	}
	
	
	/// <summary>
	/// Puts Time.timeScale back to 1 so that a disabled manager doesn't leave the engine paused or
	/// slowed.
	/// </summary>
	private void OnDisable ()
	{
		timeScale = 1f;
		
		DisableWorld();
	}
	
	/// <summary>
	/// The game mode ticks only while Playing, but the pet timer and the difficulty steps advance
	/// in every state; Time.deltaTime here is the fixed step.
	/// </summary>
	private void FixedUpdate()
	{		
		if (_gameState == State.Playing) {
			kIGameMode.FixedUpdate();
		}

		// update the pet skill time		
		if (_petScoreComboOn) {
			_petScoreDuration -= Time.deltaTime;
		}
		if (_petScoreDuration <= 0) {
			_petScoreCombo = 1;
		}

		// Example with steps at 300 and 800: distance 320 applies step 0's hit loss, moves to
		// index 1 and makes 300..800 the interval. Only one step advances per call.
		if (_difficultyDist >= _nextDifficultyDistance && _currentDifficultyIndex >= 0) {
			//add by the gameMode
			KCharacterPropertyItem currentPlayerItem = KPurchasingItemManager.Instance.GetPurchasingItemByName(KPlayer.Instance.playerName) as KCharacterPropertyItem;
			if(currentPlayerItem != null){
				currentPlayerItem.SetHitLoss(_nextDifficultyHitLoss);
			}
			
			
			_currentDifficultyIndex ++;
			if (_currentDifficultyIndex >= _difficultyArray.Count) {
				_currentDifficultyIndex = -1;
			} else {
				_currentStartDifficultyDist = _nextDifficultyDistance;
				getNextDifficultyValue();
			}

			if(DifficultyLevelChangedEvent != null){
				DifficultyLevelChangedEvent(_currentDifficultyIndex);
			}
		}
	}

	void  OnDrawGizmos ()
	{
	}
	
	/// <summary>
	/// None and Init each last one frame, and Init starts the music; Title waits startDelay after
	/// it was entered, and Playing steps the time-scale fade.
	/// </summary>
	private void Update()
	{		
		switch(_gameState)
		{
		case State.None:
			gameState = State.Init;
			break;
		case State.Init:
			gameState = State.Title;
			PlayGameMusic();
			break;
		case State.Title:
			if ((Time.time - _stateTime) > startDelay)
			{
				StartGame();
			}
			break;
		case State.Playing:
			UpdateDistScore();
			UpdateTimeScale();
			break;
		case State.Paused:
			break;
		case State.Stoped:
			break;
		case State.Finished:
			if ((Time.time - _stateTime) > finishDelay)
			{
			}
			break;
		}
	}	
	
	void OnApplicationPause ( bool pause )
	{
		// Both this and the focus handler act only while Playing, so they can pause but never
		// resume; the run stays Paused until PauseGame or ContinueGame.
		if ((_gameState == State.Playing) && (!KIGameMode.Instance.isGameOver)) {
			gamePaused = true;
		}
	}
	
	void OnApplicationFocus ( bool focus )
	{
		if ((_gameState == State.Playing) && (!KIGameMode.Instance.isGameOver)) {
			gamePaused = !focus;
		}
	}
	
	public void PlayGameMusic ()
	{	
		KBGMPlayManager.Instance.StopBGMusic();
		KBGMPlayManager.Instance.PlayBGMusic("BGM01");
	}
	
	/// <summary>
	/// Starts a fade for UpdateTimeScale, where type picks the curve; a duration of zero or less
	/// leaves no fade active.
	/// </summary>
	public void SetTimeScale (float timeScale , float duration , int type)
	{
		_timeScaleTarget = timeScale;
		_timeScaleFadeTimer = duration;
		_timeScaleFadeDuration = duration;
		_timeScaleFadeType = type;
	}
	
	#endregion
	
	
	/// <summary>
	/// Update calls this after the Title delay, using the origin as start position.
	/// </summary>
	public void StartGame ()
	{
		StartGame (Vector3.zero);
	}

	#region gameMode

	public KIGameMode kIGameMode;
	private KGameModeRelay kGameModeRelay;
	
	/// <summary>
	/// Each call creates a fresh relay and publishes it both as KIGameMode.Instance and as the
	/// kIGameMode field that FixedUpdate ticks. The mode is enabled and started before the state
	/// becomes Playing.
	/// </summary>
	public void StartGame (Vector3 startPosition)
	{
		kGameModeRelay = new KGameModeRelay ();
		KIGameMode.Instance = kIGameMode = kGameModeRelay;
		// set enbel
		kIGameMode.setEnable (true);
		// start the optinal mode --> for example :  an only way  ,  a more complicated way , a simple  way,  a uphill way.
		kIGameMode.startMode ();

		gamePlaying = true;

		_startPosition = startPosition;
	}

	

	/// <summary>
	/// Loads distance and hitLoss for the current index, or marks -1 past the end. An element that
	/// isn't a Hashtable leaves the previous values, and both values are unboxed with (int), so
	/// they must be stored as boxed ints.
	/// </summary>
	private void getNextDifficultyValue()
	{
		if (_currentDifficultyIndex >= _difficultyArray.Count) {
			_currentDifficultyIndex = -1;
			return;
		}
		Hashtable tempDifficulty = _difficultyArray[_currentDifficultyIndex] as Hashtable;
		if(tempDifficulty != null){
			_nextDifficultyDistance = (int)tempDifficulty["distance"];
			_nextDifficultyHitLoss =(int)tempDifficulty["hitLoss"];
		}
	}

	/// <summary>
	/// Restarts the step sequence from index 0 at difficulty distance 0, restores the character's
	/// initial hit loss and announces index 0; _gameDist is untouched.
	/// </summary>
	public void resetDifficultyDist(){
		_difficultyDist = 0;
		_currentStartDifficultyDist = 0;

		_currentDifficultyIndex = 0;
		getNextDifficultyValue();

		KCharacterPropertyItem currentPlayerItem = KPurchasingItemManager.Instance.GetPurchasingItemByName(KPlayer.Instance.playerName) as KCharacterPropertyItem;
		if(currentPlayerItem != null){
			currentPlayerItem.SetHitLoss(currentPlayerItem.init_hpHitLossRatio);
		}
		if(DifficultyLevelChangedEvent != null){
			DifficultyLevelChangedEvent(_currentDifficultyIndex);
		}
	}

	/// <summary>
	/// Example with steps at 100, 300, 600 and 1000, at index 3, minus 1: index 2, then back to 1,
	/// loading 300 as distance and interval start and applying step 1's hit loss. The next
	/// FixedUpdate then passes 300 at once and approaches 600, so the event fires with 1 and then
	/// 2. Reaching 0 falls back to resetDifficultyDist.
	/// </summary>
	public void decreaseDifficultyLevel(int minusLevelInt){
		if (_currentDifficultyIndex >= 0) {
			_currentDifficultyIndex = Mathf.Max(0 ,_currentDifficultyIndex - minusLevelInt );
		} else {
			_currentDifficultyIndex = Mathf.Max (0 , _difficultyArray.Count - minusLevelInt - 1 );
		}
		
		
		if (_currentDifficultyIndex == 0) {
			resetDifficultyDist();
		} else {
			// 数据向前一步
			_currentDifficultyIndex --;
			getNextDifficultyValue();
			_difficultyDist = _nextDifficultyDistance;
			_currentStartDifficultyDist = _difficultyDist;
			
			//add by the gameMode
			KCharacterPropertyItem currentPlayerItem = KPurchasingItemManager.Instance.GetPurchasingItemByName(KPlayer.Instance.playerName) as KCharacterPropertyItem;
			if(currentPlayerItem != null){
				currentPlayerItem.SetHitLoss(_nextDifficultyHitLoss);
			}
			
		}

		if(DifficultyLevelChangedEvent != null){
			DifficultyLevelChangedEvent(_currentDifficultyIndex);
		}
	}

	#endregion

	/// <summary>
	/// The toggle only acts in Playing or Paused, but the music branch follows the resulting state:
	/// pausing stops the music, and otherwise the mini-game track, the current track or "BGM01"
	/// starts.
	/// </summary>
	public void PauseGame ()
	{
		gamePaused = !gamePaused;

		if (gamePaused) {
			KSoundManager.StopMusic ();
			KSoundManager.StopInterlude ();
		} else if (KMiniGameManager.Instance != null && KMiniGameManager.Instance.isInMiniGame) {
			KBGMPlayManager.Instance.PlayBGMusic ("miniGame");
		} else if (KBGMPlayManager.Instance != null && !KUtils.IsNullOrEmpty (KBGMPlayManager.Instance.currentMusicName)) {
			KBGMPlayManager.Instance.PlayBGMusic (KBGMPlayManager.Instance.currentMusicName);
		} else {
			KBGMPlayManager.Instance.PlayBGMusic ("BGM01");
		}
	}

	public void FinishGame ()
	{
		gameFinished = true;
	}

	/// <summary>
	/// 对Game Score 及相关内容进行重新的修订
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void FinishGame (bool success)
	{
		if (success) {
		}
		
		gameFinished = true;
	}
	
	/// <summary>
	/// The gamePlaying setter moves to Playing from any state, including Finished and Stoped.
	/// </summary>
	public void ContinueGame ()
	{
		gamePlaying = true;
	}
	
	public void StopGame ()
	{
		gameStoped = true;
	}
	
	
	/// <summary>
	/// Ends the run exactly as FinishGame does, so listeners see Finished.
	/// </summary>
	public void RetryGame ()
	{
		gameFinished = true;
	}
	
	#endregion
}
