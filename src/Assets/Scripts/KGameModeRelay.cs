/*
 * Runs one relay game session as a state machine. startMode spawns the camera, the chosen player,
 * up to three other randomly picked player models and an optional pet. It then either starts
 * running at once or plays path-camera intro shots, and the completion of the last shot calls
 * StartRun. While the mode is enabled, the static events hooked by setEnable feed obstacle hits,
 * pickups and camera triggers into this object. The state field steers FixedUpdate: 1 runs timers,
 * skills and HP drain; -1 is paused; -2 counts down from StartGameOver to GameOver; -3 waits after
 * that; 0 does nothing. GameOver either revives the player through skills, an end sprint or the
 * pet, or hands off to the UI to exit, while CancelGameOver returns the mode to state 1.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Path;
using System.Collections.Generic;
public class KGameModeRelay : KIGameMode
{


	KPlayer main;
	KPlayer pair;

	bool turn;

	/// <summary>
	/// Seconds left in the state -2 countdown; StartGameOver sets it to delayGameOver and
	/// FixedUpdate reduces it until GameOver runs.
	/// </summary>
	float timeGameOver;
	float delayGameOver = 2;

	/// <summary>
	/// Cause of death kept from StartGameOver for the delayed GameOver call, and read by Revive to
	/// decide whether to lift the player out of a hole.
	/// </summary>
	GameOverType gameOverType;
	/// <summary>
	/// Index of the next "pathCamera N" intro shot; startMode resets it to 3 and onCameraComplete
	/// advances it, so shots 3 and 4 play and the run starts once it reaches 5.
	/// </summary>
	int featureCameraIndex=3;

	/// <summary>
	/// Point the game camera looks at during intro shots; it is created once and moved by the
	/// target path tweens.
	/// </summary>
	Transform target;
	/// <summary>
	/// Extra player models shown only during the intro, keyed by player name; all are destroyed
	/// before StartRun.
	/// </summary>
	Dictionary<string, KPlayerModel> otherPlayer;

	/// <summary>
	/// Handlers are removed with fresh delegate instances, which works because C# delegate removal
	/// matches by target and method. In both cases the mode registers itself as the current
	/// KIGameMode.
	/// </summary>
	public override void setEnable (bool value)
	{
		if (value) {
			KItemObstacle.HitEvent += new System.Action<KItemObstacle> (HitPlayer);
			KItemCollectable.CollectedEvent += new System.Action<KItemCollectable> (CollectPlayer);
			KTriggerCamera.ChangeCameraEvent += new System.Action<KTriggerCamera> (ChangeCameraState);
			KAnimationPoint.AnimationPointEvent += new System.Action<KAnimationPoint> (OnFootDown);
			KAnimationPoint.AnimationPointTypeEvent += new System.Action<string> (OnAnimationPointType);
			KGameManager.DifficultyLevelChangedEvent += new System.Action<int> (OnDifficultyLevelChange);
		} else {
			KItemObstacle.HitEvent -= new System.Action<KItemObstacle> (HitPlayer);
			KItemCollectable.CollectedEvent -= new System.Action<KItemCollectable> (CollectPlayer);
			KTriggerCamera.ChangeCameraEvent -= new System.Action<KTriggerCamera> (ChangeCameraState);
			KAnimationPoint.AnimationPointEvent -= new System.Action<KAnimationPoint> (OnFootDown);
			KAnimationPoint.AnimationPointTypeEvent -= new System.Action<string> (OnAnimationPointType);
			KGameManager.DifficultyLevelChangedEvent -= new System.Action<int> (OnDifficultyLevelChange);
		}
		KIGameMode.Instance = this;
	}

	void OnDifficultyLevelChange (int level)
	{
	}
	
	public override void startMode ()
	{
    
    // A purchased hp upper prop counts only when its effect is positive, and each use is tallied
    // in KGameManager.
    tempFloat = KPurchasingItemManager.Instance.CheckEffectiveOfProp("hpUpper");
    if (tempFloat > 0) {
      hpUpper = tempFloat;
      KGameManager.Instance.AddObjectNum(KGameManager.hpUpperKey, 1);
    }
    
		isInGame = true;

		Object.Instantiate (KGameSource.Instance.GetSystemModuleByName ("GameCamera"));

		// The spawned player is stored both as this mode's main player and as the global KPlayer
		// instance, which most later calls use.
		main = KPlayer.Instance = KPlayerManager.Instance.SpawnPlayer (KPurchasingItemManager.Instance.currentSelectedPlayer);
    UpdatePlayerPro ();
    playerSkillCoolingTimeTotal = playerSkillCoolingTime = KPlayer.Instance.playerPro.GetPlayerMajorSkillValue ();

		otherPlayer = new Dictionary<string, KPlayerModel> ();
		string[] strs = KPlayerManager.Instance.getAllPlayerNames (true);
		// Fills intro slots 1 to 3 by drawing a random name and removing it from strs on each
		// pass, so no name repeats. A draw of the main player is discarded without advancing i; a
		// slot whose Player_0i position is missing still advances i and stays empty. Example: with
		// five names and j = 2, newStrs keeps indices 0 and 1 and then old indices 3 and 4. The
		// list needs at least three names besides the main player, or strs runs empty and indexing
		// it throws.
		for (int i=1,j; i<4; ) {
			j = Random.Range (0, strs.Length);
			string playerName = strs [j];
			string[] newStrs = new string[strs.Length - 1];
			System.Array.Copy (strs, newStrs, j);
			System.Array.Copy (strs, j + 1, newStrs, j, strs.Length - j - 1);
			strs = newStrs;
			if (playerName == main.playerName) {
				continue;
			}
			if (KPositionSet.positonDict.ContainsKey ("Player_0" + i)) {
				GameObject go = TransformUtils.Instantiate (KPlayerManager.Instance.GetPlayerModel (playerName), null);
				KPlayerModel kpm = go.GetComponent<KPlayerModel> ();
				kpm.transform.position = KPositionSet.positonDict ["Player_0" + i];
				otherPlayer.Add (playerName, kpm);
			}
			i++;
		}

    // The pet and player are linked in both directions, and the pet starts on the right side at x
    // = 2.
    if (KPurchasingItemManager.Instance.currentSelectedPet != string.Empty) {
      KPet.Instance = KPetManager.Instance.SpawnPet (KPurchasingItemManager.Instance.currentSelectedPet);
      KPlayer.Instance.kPet = KPet.Instance;
      KPet.Instance.kPlayer = KPlayer.Instance;
      KPet.Instance.posType = KPet.PosType.Right;
      KPet.Instance.transform.position = new Vector3 (2f, 0, 0);
      UpdatePetPro ();
      petSkillCoolingTime = KPet.Instance.petPro.AcquireSelfSkillValue ();
    }

    timeCheckPointCur = 0;
    timeCheckPointTotal = KPlayer.Instance.playerPro.initDurationOfCheckPoint;

		// Releases the global movement pause; StartGameOver sets it back to true.
		KIMove.pauseCtrl = false;
		turn = true;

		KPlayer.Instance.hpCur = KPlayer.Instance.hpMax;

		// With the intro skipped, the extra models are removed at once because onCameraComplete
		// will never run to remove them.
		if (skipFeature) {
			foreach (var item in otherPlayer.Values) {
				GameObject.Destroy(item.gameObject);
			}
			StartRun ();		
		} else {
			if (target == null) {
				target = new GameObject ("lookTarget").transform;
			}
			state = 0;

			KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.ShowMode);
			// A player who has finished a game before skips shot 3: onCameraComplete raises the
			// index to 4 and plays only the last shot. Otherwise shots 3 and 4 both play.
			if (KUser.gameGuided) {
				featureCameraIndex=3;
				onCameraComplete ();
			}else{
				featureCameraIndex=3;
				NextFeatureCamera ();
			}
		}
	}

	/// <summary>
	/// Copies the prefab path camera and finds its children named camera and target. It can snap
	/// the camera and look target to the path starts, then tweens the game camera along the camera
	/// path, facing the target on every update. The camera tween's completion calls
	/// onCameraComplete, which is what chains one shot to the next. The copy is destroyed right
	/// after its paths have been turned into tweens.
	/// </summary>
	void NextFeatureCamera(){
		PathCamera pc = KGameSource.Instance.GetPathCameraByName ("pathCamera " + featureCameraIndex);
		if (pc) {
			PathCamera t = Object.Instantiate (pc);
			HOPath[] arr = t.GetComponentsInChildren<HOPath> ();		
			HOPath cameraPath=null,targetPath=null;
			for (int i = 0; i < arr.Length; i++) {
				switch (arr[i].name) {
				case "camera":
					cameraPath=arr[i];
					break;
				case "target":
					targetPath=arr[i];
					break;
				}
			}
			if (t.beginCamera) {
				KGameCamera.Instance.transform.position = cameraPath.transform.position;
			}
			if (t.beginTarget) {
				target.transform.position = targetPath.transform.position;
			}
			// Aims once before the tween starts, so the first frame already faces the target.
			onCameraUpdate ();
			HOTween.To (KGameCamera.Instance.transform, t.camera.durationTime, HoTweenConfig.GetTweenParms (t.camera).Prop ("position", cameraPath.MakePlugVector3Path ()).OnUpdate (onCameraUpdate).OnComplete (onCameraComplete));
			// The other players play their Show2 animation only in shots where the target moves.
			if(t.animationTarget){
				HOTween.To (target, t.target.durationTime, HoTweenConfig.GetTweenParms (t.target).Prop ("position", targetPath.MakePlugVector3Path ()));
				foreach (var item in otherPlayer.Values) {
					item.PlayAnimation (KPlayerModel.AnimatorState.Show2);
				}
			}			
			Object.Destroy (t.gameObject);
		}
    // The cheer plays with the final shot, index 4.
    if (featureCameraIndex == 4) {
      KGameSource.Instance.PlaySound ("cheer");
    }
	}
	
	public void onCameraUpdate(){
		KGameCamera.Instance.transform.LookAt (target);
	}

	public void onCameraComplete(){
		featureCameraIndex++;
		// An index of 5 or more ends the intro.
		if (featureCameraIndex > 4) {
			foreach (var item in otherPlayer.Values) {
				GameObject.Destroy(item.gameObject);
			}
			StartRun();		
		} else {
			NextFeatureCamera ();		
		}
	}

	/// <summary>
	/// Switches the player to running and sets state 1 last, so FixedUpdate starts ticking only
	/// after setup. A skipped intro points the camera at the player and clears skipFeature, so the
	/// next start plays the intro unless the flag is set again. The start sprint and super box
	/// props are applied only when the intro was played.
	/// </summary>
	void StartRun ()
	{
    KPlayer.Instance.kPlayerController.ChangeMoveMode (KPlayerController.MoveType.Run);
    if (KPet.Instance) {
      KPet.Instance.startRun = true;
    }
    KPlayer.Instance.startRun ();
    if (skipFeature) {
      skipFeature = false;
      KGameCamera.Instance.target = KPlayer.Instance.transform;
      KGameCamera.Instance.ChangeState ("P_Normal", true, true, playAnimation: true);
    } else {
      KGameCamera.Instance.ChangeState ("P_Normal", false, false, playAnimation: true);
      tempFloat = KPurchasingItemManager.Instance.CheckEffectiveOfProp("startSprint");
      if (tempFloat > 0) {
        KGameManager.Instance.AddObjectNum(KGameManager.startSprintKey, 1);
        // Start sprint uses the prop value for both the speed-up and the magnet duration, with an
        // attract radius of 30.
        SpeedUp (tempFloat, false);
        KFuncMagnet.Instance.attractDuration = tempFloat;
        KFuncMagnet.Instance.attractRadius = 30f;
        KGameLWidget.Instance.CollectItem (KItemCollectable.CollectType.StartSprint, tempFloat);
      }
      switch (KPurchasingItemManager.Instance.CheckSuperBoxType ()) {
      case KPurchasingSuperBox.superBoxEffectType.HitLossDecrease:
      case KPurchasingSuperBox.superBoxEffectType.HitLossDecrease_Small:
        // The hit damage ratio shrinks by the prop's fraction; for example, a value of 0.2 leaves
        // 80 percent, and negative values count as 0.
        KPlayer.Instance.hpHitLossRatio *= (1 - Mathf.Max (0, KPurchasingItemManager.Instance.CheckEffectiveOfProp ("superBox")));
        break;
      case KPurchasingSuperBox.superBoxEffectType.HpLossDecrease:
      case KPurchasingSuperBox.superBoxEffectType.HpLossDecrease_Small:
        // Per-second HP loss drops by that fraction of the base rate in playerPro; for example, a
        // base of 2 and a value of 0.25 subtracts 0.5.
        KPlayer.Instance.hpLossPerSecond -= Mathf.Max (0, KPlayer.Instance.playerPro.hpLossPerSecond * KPurchasingItemManager.Instance.CheckEffectiveOfProp ("superBox"));
        break;
      }
    }
    // Lane and track position are reset to the start of the run.
    KPlayer.Instance.kPlayerController.way = 0;
    KIMove.realPos = 0;
		KItemObstacle.isMoveAble = true;
    Debug.Log (KPlayer.Instance.playerPro.GetPlayerSkillType ());
    // Only these skill types show the skill icons.
    switch (KPlayer.Instance.playerPro.GetPlayerSkillType ()) {
    case KSkillItem.playerSkillType.MagenetWhenRecover:
    case KSkillItem.playerSkillType.ReleaseBlackDog:
    case KSkillItem.playerSkillType.Skateboard:
    case KSkillItem.playerSkillType.SummonCar:
    case KSkillItem.playerSkillType.AddCoin:
    case KSkillItem.playerSkillType.GuardianBasketBall:
    case KSkillItem.playerSkillType.SpeedupPackage:
    case KSkillItem.playerSkillType.SpeedupAndSpring:
    case KSkillItem.playerSkillType.DevilRocket:
    case KSkillItem.playerSkillType.FreezeObstacle:
    case KSkillItem.playerSkillType.Telesport:
    case KSkillItem.playerSkillType.CrazyShoot:
      KGameRWidget.Instance.IconsDisplay (true);
      break;
    }
    state = 1;
	}

	public override void PauseGame (bool pausePlayer = true, bool pauseCamera = true)
	{
		// State -1 keeps timers and time-triggered skills running in FixedUpdate but stops the HP
		// drain; pauseHP is set only when the player is paused.
		state = -1;
		if (pausePlayer) {
      KPlayer.Instance.SetPause (true);
			pauseHP=true;
		}
		if (pauseCamera) {
			KGameCamera.Instance.SetPause (true);
		}
	}

	public override void PlayGame ()
	{
		state = 1;
		pauseHP=false;
		KPlayer.Instance.SetPause (false);
		KGameCamera.Instance.SetPause (false);
	}

	public override void BackFromMiniGame ()
	{
		// Resumes through the current mode, fires the exit-mini-game skills, and a super revive
		// re-applies its magnet.
		KIGameMode.Instance.PlayGame ();
		CheckPlayerSkill (KIGameMode.SkillCondition.ExitMiniGame);
		if (isSuper) {
			Magnet (9999f);
		}
	}

	public void HitPlayer (KItemObstacle obstacle)
	{
    // A winged player can only die from Dead_Unlimited; every other obstacle is ignored.
    if (KPlayer.Instance.isWing) {
      switch (obstacle.obstacleType) {
      case KItemObstacle.ObstacleType.Dead_Unlimited:
        StartGameOver (GameOverType.Must);
        break;
      default:
        break;
      }
      return;
    }
		switch (obstacle.obstacleType) {
		case KItemObstacle.ObstacleType.Dead_Unlimited:
			StartGameOver (GameOverType.Must);
			break;
		case KItemObstacle.ObstacleType.Dead_Wall:
      // Walls and cars are ignored while flashing; a big or sped-up player knocks cars away
      // instead of dying.
      if (KPlayer.Instance.isFlash) {
        return;
      }
			StartGameOver (GameOverType.Wall);			
			break;
		case KItemObstacle.ObstacleType.Dead_MovingCar:	
      if (KPlayer.Instance.isFlash) {
        return;
      }
      if (KPlayer.Instance.isBigger || KPlayer.Instance.isSpeedUp) {
				obstacle.Flyaway (35);
      }else {
        StartGameOver (GameOverType.Car);
      }
			break;
		case KItemObstacle.ObstacleType.Dead_Hole:
			StartGameOver (GameOverType.Hole);
			break;
		case KItemObstacle.ObstacleType.Camera:
			Debug.Log ("已停用KItemObstacle.ObstacleType.Camera");
			break;
		default:
			// Chickens and bikes never hurt: they fly off at the player's speed and give 50
			// points.
			if (obstacle.itemName.Equals ("chicken") || obstacle.itemName.Equals ("bike")) {
				obstacle.Flyaway (KPlayer.Instance.moveSpeed);
				((KTestLevelUIController)KNGUIController.Instance).PlayCameraFx ("getSmallColorStarFx_50");
				KGameManager.Instance.AddScore (50f, 1f, null);
			} else {
        // The ice guitar scores like a knocked-away item but is hit in place, even without a
        // power.
        if (obstacle.itemName.Equals ("iceGuitar")) {
          ((KTestLevelUIController)KNGUIController.Instance).PlayCameraFx ("getSmallColorStarFx_50");
          KGameManager.Instance.AddScore (50f, 1f, null);
          obstacle.OnHit ();
          return;
        }
        if (KPlayer.Instance.isFlash) {
          obstacle.OnHit ();
          return;
        }
				// Powers are checked in order: knock-away states score, then the first active
				// skid, basketball, spring shoes or pig absorbs the hit and is removed.
				if(KPlayer.Instance.isBigger || KPlayer.Instance.isSpeedUp || KPlayer.Instance.isDriveCar){
					obstacle.Flyaway (KPlayer.Instance.moveSpeed);
					((KTestLevelUIController)KNGUIController.Instance).PlayCameraFx ("getSmallColorStarFx_50");
					KGameManager.Instance.AddScore (50f, 1f, null);
				}else if (KPlayer.Instance.isOnSkid) {
					RemoveSkillEffect (SkillEffectName.PlayerSkill_Skid);
					obstacle.OnHit();
				}else if (KPlayer.Instance.isBasketball) {
					RemoveSkillEffect (SkillEffectName.PlayerSkill_Basketball);
					// Losing the basketball grants a speed-up of 5 instead of hitting the
					// obstacle.
					SpeedUp (5, true);
				}else if (KPlayer.Instance.isSpringShooe) {
					RemoveSkillEffect (SkillEffectName.PlayerSkill_SpringShooe);
					obstacle.OnHit ();
				}else if (KPlayer.Instance.isRidePig) {
					RemoveSkillEffect (SkillEffectName.RidePig);
					obstacle.OnHit ();
				}else {
					// Gym is removed but does not absorb the hit; the player still takes damage.
					if (KPlayer.Instance.isGym) {
						RemoveSkillEffect (SkillEffectName.PlayerSkill_Gym);
					}
					KGameCamera.Instance.PlayAnim ("ShakeScreen");
					KGameSource.Instance.PlayVoice (KPlayer.Instance.playerName, "hit");
					obstacle.OnHit ();
					DamageHP (KPlayer.Instance);
					// Damage at 0 HP ends the run; otherwise 4 of flash protects against the next
					// hits.
					if (main.hpCur <= 0f) {
						StartGameOver (GameOverType.Hit);
					}else {
						Flash (4);
					}
					break;
				}
			}
			break;
		}
	}

	
	public void CollectPlayer (KItemCollectable collectItem)
	{
    // While the magnet flag is on, pickups trigger nothing here; the magnet pickup below turns
    // that flag on.
    if (KPlayer.Instance.isMagnet) {
      return;
    }
    // Most pickup types fire Collect skills; none, magnet, the pull-up jumps, speed boards and
    // super jumps do not.
    if (collectItem.collectItemType != KItemCollectable.CollectType.None && collectItem.collectItemType != KItemCollectable.CollectType.Magnet && collectItem.collectItemType != KItemCollectable.CollectType.pullUpToJumpFar && collectItem.collectItemType != KItemCollectable.CollectType.pullUpToJumpHigh && collectItem.collectItemType != KItemCollectable.CollectType.SpeedUpBoard && collectItem.collectItemType != KItemCollectable.CollectType.SuperJump) {
      CheckPlayerSkill (KIGameMode.SkillCondition.Collect);
    }
    if (collectItem.particleFxForPlayer != null) {
      switch (collectItem.particleFxForPlayer.gameObject.name) {
      case "eatApple":
      case "eatCoinGold":
      case "eatOrange":
      case "eatCoinSilver":
      case "starFx1":
        playParticle (collectItem.particleFxForPlayer, collectItem.durationOfParticle);
        break;
      case "eatMagnetFx":
        KPlayer.Instance.isMagnet = true;
        playParticle (collectItem.particleFxForPlayer, collectItem.durationOfParticle);
        break;
      // Any other effect is attached to the player at its collider centre, unless the player is
      // big or sped up.
      default:
        if (KPlayer.Instance.isBigger) {
          return;
        }
        if (KPlayer.Instance.isSpeedUp) {
          return;
        }
        TransformUtils.Instantiate<KFx> (collectItem.particleFxForPlayer, KPlayer.Instance.transform).transform.localPosition = KPlayer.Instance.boxCollider.center;
        break;
      }
    }
	}
	
	public void ChangeCameraState (KTriggerCamera kTriggerCamera)
	{
		// Flat run segments use the trigger's height as the camera ground; others use the
		// controller's minimum y.
		switch (kTriggerCamera.cameraState) {
		case "RunFlat":
			KGameCamera.Instance.groundY = kTriggerCamera.transform.position.y;
			break;
		default:
			KGameCamera.Instance.groundY = KPlayer.Instance.kPlayerController.yMin;
			break;
		}
		// With randomCount n, the state gets a suffix from 1 to n, since Random.Range's int upper
		// bound is exclusive; for example, n = 3 on RunA picks RunA1, RunA2 or RunA3.
		if (kTriggerCamera.randomCount > 0) {
			KGameCamera.Instance.ChangeState (kTriggerCamera.cameraState + Random.Range (1, kTriggerCamera.randomCount + 1), false, false, false);
		} else {
			KGameCamera.Instance.ChangeState (kTriggerCamera.cameraState, false, false, false);
		}
  }

	public void ChangeGameState (KTriggerGameStates kTriggerGameStates)
	{

	}

	void ChangeBgMusic ()
	{
	}

	public override void OnPlayerAnimationComplete (string animName)
	{
		switch (animName) {
		case "failed":
			break;
		case "revive":
			// Revive is started by the end of the revive animation.
			Revive ();
			break;
		}
	}

	public override void StartGameOver (GameOverType gameOverType)
  {
    // Only the first call per death proceeds. During a mini-game the looping sound still stops,
    // but the run does not end.
    if (isGameOverStart) {
      return;
    }
		KGameSource.Instance.StopLoopSound ();
		if (KMiniGameManager.Instance.isInMiniGame) {
			return;
		}

		// Clearing isReviveStart lets Revive run again after this death.
		isReviveStart = false;
		isGameOverStart = true;
		KIMove.pauseCtrl = true;
		KItemObstacle.isMoveAble = false;
    if (KPlayer.Instance.isOnWave) {
      KPlayer.Instance.PlayFX ("shipWreckFx");
    }
		this.gameOverType = gameOverType;
    KPlayer.Instance.SetPauseMove (true);
		RemoveAllParticle ();
		RemoveAllSkillEffect ();
		// State -2 makes FixedUpdate call GameOver after delayGameOver seconds.
		timeGameOver = delayGameOver;

		state = -2;

    KGameManager.Instance.fiexdTimeScale = 1f;
    KPlayer.Instance.hpCur=hpPlayer = 0;
    KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.FailMode);
		switch (gameOverType) {
		case GameOverType.Wall:
		case GameOverType.Hole:
		case GameOverType.Must:
		case GameOverType.Hit:
			KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.Failed1,false,type: 0f);
			break;
		case GameOverType.Car:
			KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.Failed2,false,type: 0f);
			break;
		case GameOverType.Time:
		case GameOverType.HP:
			KGameSource.Instance.PlayVoice (KPlayer.Instance.playerName, "tired");
			KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.Failed3,false,type: 0f);
			break;
		}
		((KTestLevelUIController)KNGUIController.Instance).StopCameraFx ("lowHp");
		// Random.Range(3, 5) picks P_Failed3 or P_Failed4; holes keep the current camera.
		if (gameOverType != GameOverType.Hole) {
			KGameCamera.Instance.ChangeState ("P_Failed" + Random.Range (3, 5), false, false, false);
		}

	}

	public override void GameOver (GameOverType gameOverType)
  {
    // Guarded by isGameOver, which CancelGameOver clears. Any successful rescue returns and leaves
    // the run alive; Must, Time and Delay deaths go straight to the exit.
    if (isGameOver) {
      return;
    }
		KGameSource.Instance.StopLoopSound ();
		isGameOver = true;
		switch (gameOverType) {
		case GameOverType.Wall:
		case GameOverType.Car:
		case GameOverType.HP:
		case GameOverType.Hit:
			// The || chain stops at the first death skill that triggers.
			if (CheckPlayerSkill (KIGameMode.SkillCondition.Dead_HP) || CheckPlayerSkill (KIGameMode.SkillCondition.Dead_Car) || CheckPlayerSkill (KIGameMode.SkillCondition.Dead_Wall)) {
				return;
			}else if(KGameManager.Instance.ReadOjbectNum(KGameManager.endSprintKey)<=0){
				tempFloat=KPurchasingItemManager.Instance.CheckEffectiveOfProp(
					"endSprint");
				if(tempFloat>0){
					KPlayer.Instance.transform.position=KPlayer.Instance.kPlayerController.movePosition=KPlayer.Instance.kPlayerController.transformHelper.position=KPlayer.Instance.kPlayerController.transformHelper.position+Vector3.up*20f;
					KGameManager.Instance.AddObjectNum(KGameManager.endSprintKey, 1);
					CancelGameOver ();
					isLastRun=true;
					AddLife(10);
					SpeedUp(tempFloat,true);
					return;
				}
			}
			break;
		case GameOverType.Hole:
			// A hole death is rescued only by a pet whose own skill revives the player, and only
			// when that skill fires.
			if (KPet.Instance && KPet.Instance.petPro.selfSkillType == KSkillItem.petSkillType.RevivePlayer && UpdatePetSkill (KPet.Instance)) {
				return;
			}
			break;
		case GameOverType.Delay:
			break;
		}
		state = 0;
		KPlayer.Instance.SetPause (true);
		KNGUIController.Instance.ExitGame ();
	}

	public override void ExitGame ()
	{
		// Marks the guided flow done so the next intro skips shot 3, and calls FinishGame. Only
		// four of the six handlers from setEnable are removed here; the animation point type and
		// difficulty handlers stay attached until setEnable(false).
		KUser.gameGuided = true;
		state = 0;
		KItemObstacle.HitEvent -= new System.Action<KItemObstacle> (HitPlayer);
		KItemCollectable.CollectedEvent -= new System.Action<KItemCollectable> (CollectPlayer);
		KTriggerCamera.ChangeCameraEvent -= new System.Action<KTriggerCamera> (ChangeCameraState);
		KAnimationPoint.AnimationPointEvent -= new System.Action<KAnimationPoint> (OnFootDown);

		KGameManager.Instance.FinishGame ();
		KBGMPlayManager.Instance.StopBGMusic ();
		KBGMPlayManager.Instance.PlayBGMusic (string.Empty);
    KPlayer.Instance.kPlayerController.ChangeMoveMode (KPlayerController.MoveType.None, true);

		KMiniGameManager.Instance.isInMiniGame = false;
		isInGame = false;
	}

	public override void BreakGame ()
	{
		// Same teardown as ExitGame, but without FinishGame and without setting gameGuided.
		state = 0;
		KItemObstacle.HitEvent -= new System.Action<KItemObstacle> (HitPlayer);
		KItemCollectable.CollectedEvent -= new System.Action<KItemCollectable> (CollectPlayer);
		KTriggerCamera.ChangeCameraEvent -= new System.Action<KTriggerCamera> (ChangeCameraState);
		KAnimationPoint.AnimationPointEvent -= new System.Action<KAnimationPoint> (OnFootDown);
		KBGMPlayManager.Instance.StopBGMusic ();
		KBGMPlayManager.Instance.PlayBGMusic (string.Empty);
    KPlayer.Instance.kPlayerController.ChangeMoveMode (KPlayerController.MoveType.None, true);
		KMiniGameManager.Instance.isInMiniGame = false;
		isInGame = false;
	}

	public override void CancelGameOver ()
	{
		// Undoes the flags and pauses set by StartGameOver and GameOver and returns to state 1;
		// Revive, ReviveByUI and the end sprint all use it.
		isGameOverStart = false;
		isGameOver = false;
		KIMove.pauseCtrl = false;
		KItemObstacle.isMoveAble = true;

		KGameManager.Instance.fiexdTimeScale = -1f;
		KPlayer.Instance.SetPauseMove (false);
		KPlayer.Instance.SetPause (false);
		if (KPlayer.Instance.isOnWave) {
      KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.FloatMode);
		}else{
      KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.RunMode);
		}
		KGameCamera.Instance.ChangeLastState ("P_Normal", string.Empty, false, false, true);
		state = 1;
	}
	
	public void Revive ()
	{
		// isReviveStart blocks repeat calls until the next StartGameOver.
		if (isReviveStart) {
			return;
		}
    isReviveStart = true;
		KPlayer.Instance.SetModule ("bun", false);
		// Grants 2 of flash and 5 of hole immunity; a hole death also lifts the player 100 up in
		// every position holder.
		Flash (2f);
		IgnoreHole (5);
		if (gameOverType == GameOverType.Hole) {
      KPlayer.Instance.kPlayerController.movePosition = KPlayer.Instance.kPlayerController.transformHelper.position = KPlayer.Instance.transform.position = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100f;
		}
		//play revive speed
		KPlayer.Instance.kPlayerModel.SetAnimatorStateSpeed (KPlayerModel.AnimatorState.All, 1, true);
		KGameCamera.Instance.ChangeLastState ("P_Normal", string.Empty, false, false, true);
		KPlayer.Instance.PlayAnimation (KPlayerModel.AnimatorState.Walk, true);		
		CancelGameOver ();
	}

	public override void ReviveByUI (bool enterBonusTime = false, bool isSuper = false)
  {
    // A super revive lowers difficulty by 3 instead of 1 and is stored in isSuper for
    // BackFromMiniGame.
    if (isSuper) {
      KGameManager.Instance.decreaseDifficultyLevel(3);
    }else{
      KGameManager.Instance.decreaseDifficultyLevel(1);
    }
		AddLife (1, false);
		CancelGameOver ();
		this.isSuper = isSuper;
		if (enterBonusTime) {
			BonusTime (20);
		}else {			
			// Without bonus time, the player is lifted 100 up with hole immunity and flash of 5; a
			// super revive adds a long magnet and a speed-up from the first start sprint prop
			// value.
			KPlayer.Instance.transform.position = KPlayer.Instance.kPlayerController.movePosition = KPlayer.Instance.kPlayerController.transformHelper.position = KPlayer.Instance.kPlayerController.transformHelper.position + Vector3.up * 100f;
      IgnoreHole (5);
			Flash (5f);
			if (isSuper) {
				Magnet (9999f);
				KPurchasingItem startSprintItem = KPurchasingItemManager.Instance.GetPurchasingItemByName ("startSprint");
				if (startSprintItem != null) {
					KPurchasingItem.ItemPropInfo[] propInfos = startSprintItem.GetCurrentPropInfo ();
					if (propInfos.Length > 0) {
						SpeedUp (propInfos[0].propValue, true);
					}
				}
			}
		}
	}
	
	public override void FixedUpdate ()
	{
		switch (state) {
		case 1:
			UpdateTimers ();
      updateFlash ();
      updateDelay ();
      CheckPlayerSkill (KIGameMode.SkillCondition.Time);
			if (KPlayer.Instance.isGym) {
				// Gym pays one coin every second fixed step: delayUpdate goes to 1, then to 2,
				// which exceeds 1, so it pays and resets.
				delayUpdate++;
				if (delayUpdate > 1) {
					delayUpdate = 0;
					KGameManager.Instance.AddCoin (1);
				}
			}
      // Every 101 steps, a player more than 500 above _pFrom is put back 100 above it with
      // vertical speed zeroed; for example, _pFrom.y 10 and y 600 give 10 - 600 = -590, so y
      // becomes 110.
      delayCheckBug++;
      if (delayCheckBug > 100) {
        delayCheckBug = 0;
        if ((KPlayer.Instance.kPlayerController._pFrom.y - KPlayer.Instance._transform.position.y) < -500) {
          KPlayer.Instance._transform.position = KPlayer.Instance.kPlayerController.movePosition = KPlayer.Instance.kPlayerController.transformHelper.position = KPlayer.Instance.kPlayerController._pFrom + Vector3.up * 100;
          KPlayer.Instance.kPlayerController.ySpeed = 0;
        }
      }
      // Pet skills update every step, except for the pet named Pet_03.
      if (KPet.Instance && KPet.Instance.petName != "Pet_03") {
        UpdatePetSkill (KPet.Instance);
      }
      // HP drains once per second of fixed time; the counter resets to 0, so leftover fractions
      // are dropped.
      timePassed += Time.fixedDeltaTime;
      if (timePassed >= 1.0f) {
        timePassed = 0.0f;
        ReduceHP (main);
        if (main.hpCur <= 0f) {
          StartGameOver (GameOverType.HP);
        }
      }
			break;
		case 0:
			break;
		case -1:
			UpdateTimers ();
			CheckPlayerSkill (KIGameMode.SkillCondition.Time);
			break;
		case -2:
      UpdateTimers();
			// Time.deltaTime inside FixedUpdate returns the fixed step, so this counts down in
			// seconds; switching to -3 keeps GameOver from being called again.
			if (timeGameOver > 0) {
				timeGameOver -= Time.deltaTime;
			}else {
				state = -3;
				GameOver (gameOverType);
			}
			break;
		case -3:
			UpdateTimers ();
			break;
		default:
			break;
		}
	}
	
  private float timePassed;
  private int delayUpdate;
  private int delayCheckBug;
}
