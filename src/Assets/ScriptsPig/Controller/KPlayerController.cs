/*
 * Drives the player's movement by keeping one instance of each movement mode and sending the
 * per-frame Update and FixedUpdate to whichever mode kIMove points at. ChangeMoveMode swaps that
 * reference under rules that block some transitions, removes any active player skill effects and
 * shows or hides a ground shadow. NextTrack moves the terrain to its next piece, then picks the
 * lane track and movement mode from the lane in way and the piece's type and token, and loads that
 * track's first point as the next target. saveMoveState, readMoveState and cloneTo copy the
 * inherited track-following fields.
 */
using UnityEngine;

public class KPlayerController : kMoveController
{
	public enum MoveType
	{
		None = 0,
		Run = 1,
		Slider = 2,
		Fly = 3,
		SuperMan = 4,
		Rope = 5,
		Skid = 6,
		Wave = 7,
		Flight = 8,
		Flight2 = 9,
		Ride = 10
	}

	/// <summary>
	/// Snapshot of the inherited track-following fields. saveMoveState writes it and readMoveState
	/// reads it back.
	/// </summary>
	public class MoveState
	{
		public int way;

		public KTrack kTrackCur;

		public KTrack.Index curTrackIndex;

		public int _pCount;

		public int _pIndex;

		public Vector3 _pFrom;

		public Vector3 _pTo;

		public Vector3 _moveDir;

		public Vector3 moveDir;

		public Vector3 moveDirine;

		public Vector3 movePosition;

		public Vector3 _movedLine;

		public float _overstep;

		public float moveDirineLength;
	}

	public GameObject testDir;

	[HideInInspector]
	public KPlayer kPlayer;

	public float roatSpeed = 0.06f;

	public float rollTime = 1f;

	public float maxFallSpeed = 0.32f;

	public float maxJumpSpeed = 0.32f;

	public float fastGroundSpeed = 0.08f;

	public float changeWaySpeed = 6f;

	public float sliderHorizontalSpeed = 4f;

	public float jumpAirTime = 0.3f;

	public float upSpeedAddition = 2f;

	public float jumpStartSpeed;

	public float jumpStartSpeedAdd;

	public float flyXLength = 40f;

	public float flyYLength = 40f;

	public float flySpeedSide = 0.005f;

	public float flySpeedForward = 1f;

	public float flyRoatX = 50f;

	public float flyRoatY = 50f;

	public float flyRoatSky = 0.2f;

	public float flyHeight = 6f;

	[HideInInspector]
	public bool pauseAll;

	[HideInInspector]
	public bool pauseMove;

	public GameObject shadowPrefab;

	private Transform shadow;

	public MoveType moveType = MoveType.Run;

	[HideInInspector]
	public bool isRolling;

	[HideInInspector]
	public bool isOnGround;

	[HideInInspector]
	public float bigJumpSpeed;

	[HideInInspector]
	public Transform _transform;

	[HideInInspector]
	public KIMove kIMove;

	private KMoveRun kMoveRun;

	private KMoveSlider kMoveSlider;

	private KMoveFly kMoveFly;

	private KMoveSuperMan kMoveSuperMan;

	private KMoveRope kMoveRope;

	private KMoveSkid kMoveSkid;

	private KMoveWave kMoveWave;

	private KMoveFlight kMoveFlight;

	private KMoveFlight2 kMoveFlight2;

	private KMoveRide kMoveRide;

	private bool shadowVisible = true;

	private Vector3 shadowScale = default(Vector3);

	/// <summary>
	/// One reused snapshot, so each saveMoveState overwrites the previous one.
	/// </summary>
	private MoveState moveState = new MoveState();

	/// <summary>
	/// Static, so it is shared by every controller. When set, the next NextTrack takes the Up track
	/// and then clears it.
	/// </summary>
	public static bool upWay;

	private float shadowDisY;

	/// <summary>
	/// Each mode is built once here and handed this controller. ChangeMoveMode only swaps
	/// references among these instances, and SpringJump and the shadow check compare kIMove against
	/// them by identity.
	/// </summary>
	public void Awake()
	{
		_transform = base.transform;
		kMoveRun = new KMoveRun(this);
		kMoveSlider = new KMoveSlider(this);
		kMoveFly = new KMoveFly(this);
		kMoveSuperMan = new KMoveSuperMan(this);
		kMoveRope = new KMoveRope(this);
		kMoveSkid = new KMoveSkid(this);
		kMoveWave = new KMoveWave(this);
		kMoveFlight = new KMoveFlight(this);
		kMoveFlight2 = new KMoveFlight2(this);
		kMoveRide = new KMoveRide(this);
	}

	public void Start()
	{
		// transformHelper can be shared by reference (cloneTo copies it across), so a new one is
		// created only when none is assigned.
		if (transformHelper == null)
		{
			transformHelper = new GameObject("moveHelper").transform;
		}
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		base.gameObject.layer = 2;
		shadow = Object.Instantiate(shadowPrefab).transform;
	}

	public void OnDisable()
	{
		if (kIMove != null)
		{
			kIMove.SetEnable(false);
		}
	}

	/// <summary>
	/// Only the Run, Skid and Ride modes can jump; in any other mode the call does nothing. The
	/// speed is negated before it is passed on, so startSpeed 0.5 becomes Jump(-0.5).
	/// </summary>
	public void SpringJump(float startSpeed, bool useUpSpeedAddition = true)
	{
		if (kIMove == kMoveRun)
		{
			kMoveRun.Jump(0f - startSpeed);
		}
		else if (kIMove == kMoveSkid)
		{
			kMoveSkid.Jump(0f - startSpeed);
		}
		else if (kIMove == kMoveRide)
		{
			kMoveRide.Jump(0f - startSpeed);
		}
	}

	public void BigJump(float height)
	{
		// Zero or negative heights become 0, so BigJump(-3) stores 0 and BigJump(2) stores 2.
		if (height > 0f)
		{
			bigJumpSpeed = height;
		}
		else
		{
			bigJumpSpeed = 0f;
		}
	}

	public void SetPause(bool pause)
	{
		pauseAll = pause;
	}

	public void Revive()
	{
		pauseMove = false;
	}

	public void ChangeMoveMode(MoveType type, bool force = false)
	{
		// Asking for the current mode does nothing, so the mode is not disabled and re-enabled.
		if (moveType == type)
		{
			return;
		}
		// The transition rules apply unless force is true. They still apply to a forced change
		// when a mini game is running and the target is not None. Leaving SuperMan or Flight2 is
		// always refused. Skid and Ride may only go to Rope or Wave, and Wave may only go to Rope.
		// For example, an unforced Skid to Run returns here, while Skid to Rope continues.
		if (!force || (type != MoveType.None && KMiniGameManager.Instance.isInMiniGame))
		{
			switch (moveType)
			{
			case MoveType.SuperMan:
			case MoveType.Flight2:
				return;
			case MoveType.Skid:
			case MoveType.Ride:
				if (type != MoveType.Rope && type != MoveType.Wave)
				{
					return;
				}
				break;
			case MoveType.Wave:
				if (type != MoveType.Rope)
				{
					return;
				}
				break;
			}
		}
		// Every active player skill effect is removed before the switch.
		if (kPlayer.isGym)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Gym);
		}
		if (kPlayer.isDriveCar)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Car);
		}
		if (kPlayer.isBlower)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.Blower);
		}
		if (kPlayer.isRpg)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Rpg);
		}
		if (kPlayer.isRunBag)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_RunBag);
		}
		if (kPlayer.isWing)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Wing);
		}
		if (kPlayer.isGuitar)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Guitar);
		}
		if (kPlayer.isGun)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.PlayerSkill_Gun);
		}
		if (kPlayer.isRidePig)
		{
			KIGameMode.Instance.RemoveSkillEffect(KIGameMode.SkillEffectName.RidePig);
		}
		// The old mode is disabled before the new one is chosen, so two modes are never enabled at
		// once.
		if (kIMove != null)
		{
			kIMove.SetEnable(false);
		}
		switch (type)
		{
		case MoveType.None:
			// For None, only the type is recorded. kIMove still refers to the previous mode, which
			// was just disabled.
			moveType = type;
			return;
		case MoveType.Run:
			kIMove = kMoveRun;
			break;
		case MoveType.Slider:
			kIMove = kMoveSlider;
			break;
		case MoveType.Fly:
			kIMove = kMoveFly;
			break;
		case MoveType.SuperMan:
			kIMove = kMoveSuperMan;
			break;
		case MoveType.Rope:
			kIMove = kMoveRope;
			break;
		case MoveType.Skid:
			kIMove = kMoveSkid;
			break;
		case MoveType.Wave:
			kIMove = kMoveWave;
			break;
		case MoveType.Flight:
			kIMove = kMoveFlight;
			break;
		case MoveType.Flight2:
			kIMove = kMoveFlight2;
			break;
		case MoveType.Ride:
			kIMove = kMoveRide;
			break;
		}
		if (shadow)
		{
			// The shadow is hidden for SuperMan, Rope, Wave, Flight and Flight2 and shown for the
			// other modes. The activeSelf checks skip SetActive calls that would change nothing.
			if (kIMove == kMoveSuperMan || kIMove == kMoveRope || kIMove == kMoveWave || kIMove == kMoveFlight || kIMove == kMoveFlight2)
			{
				if (shadow.gameObject.activeSelf)
				{
					shadow.gameObject.SetActive(false);
				}
			}
			else if (!shadow.gameObject.activeSelf)
			{
				shadow.gameObject.SetActive(true);
			}
		}
		// The new mode is enabled before moveType is updated, so moveType matches the enabled mode
		// once the call returns.
		kIMove.SetEnable(true);
		moveType = type;
	}

	public void EndLine()
	{
		// Snaps the movement position to the end point of the current segment and moves the helper
		// there.
		movePosition.Set(_pTo.x, _pTo.y, _pTo.z);
		transformHelper.position = movePosition;
	}

	public override void NextTrack()
	{
		// On the first call there is no track yet, so it takes the Middle track without moving the
		// terrain.
		if (kTrackCur == null)
		{
			kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
		}
		else
		{
			// upWay takes priority. Otherwise, when lane changes are allowed, way -1, 0 and 1 map
			// to Left, Middle and Right. When they are not allowed, curTrackIndex keeps its
			// previous value.
			if (upWay)
			{
				curTrackIndex = KTrack.Index.Up;
			}
			else if (KIMove.changeWayAble)
			{
				switch (way)
				{
				case -1:
					curTrackIndex = KTrack.Index.Left;
					break;
				case 0:
					curTrackIndex = KTrack.Index.Middle;
					break;
				case 1:
					curTrackIndex = KTrack.Index.Right;
					break;
				}
			}
			// Cleared here so the Up request applies to one piece only.
			upWay = false;
			if (KTerrain.Instance.TranslateNextPiece(curTrackIndex))
			{
				// Once the terrain has moved, the piece type picks the mode and the track.
				// SetChangeWayAble goes to whichever mode is active afterwards, even when
				// ChangeMoveMode refused the switch.
				switch (KTerrain.Instance.currPiece.pieceType)
				{
				// On Tri pieces the token picks the mode, and other tokens leave the mode as it
				// is. The player always continues on the Middle track.
				case KPiece.Type.Tri:
					switch (KTerrain.Instance.currPiece.pieceToken)
					{
					case KPiece.Token.Gravity:
						ChangeMoveMode(MoveType.Run);
						kIMove.SetChangeWayAble(true);
						break;
					case KPiece.Token.Ropeway:
						ChangeMoveMode(MoveType.Rope);
						kIMove.SetChangeWayAble(true);
						break;
					case KPiece.Token.Water:
						ChangeMoveMode(MoveType.Wave);
						kIMove.SetChangeWayAble(true);
						break;
					}
					kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
					break;
				// On Tri3, a Ropeway keeps the player's lane on the rope and locks lane changes.
				// Any other token goes to Middle.
				case KPiece.Type.Tri3:
				{
					KPiece.Token pieceToken = KTerrain.Instance.currPiece.pieceToken;
					if (pieceToken == KPiece.Token.Ropeway)
					{
						ChangeMoveMode(MoveType.Rope);
						kIMove.SetChangeWayAble(false);
						switch (way)
						{
						case -1:
							kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Left);
							break;
						case 0:
							kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
							break;
						case 1:
							kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Right);
							break;
						}
					}
					else
					{
						kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
					}
					break;
				}
				// Bil has no middle lane. way 0 is pushed to Left, so way, the track and the index
				// all become Left. A side lane keeps its side and plays the greeting animation.
				case KPiece.Type.Bil:
					ChangeMoveMode(MoveType.Run);
					kIMove.SetChangeWayAble(false);
					switch (way)
					{
					case -1:
						kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Left);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.SayHello, false);
						break;
					case 0:
						way = -1;
						kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Left);
						curTrackIndex = KTrack.Index.Left;
						break;
					case 1:
						kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Right);
						KPlayer.Instance.PlayAnimation(KPlayerModel.AnimatorState.SayHello, false);
						break;
					}
					break;
				// Sin resets the lane to Middle. Ropeway is forced so the transition rules do not
				// block it outside mini games.
				case KPiece.Type.Sin:
					way = 0;
					kTrackCur = KTerrain.Instance.GetTrackByIndex(KTrack.Index.Middle);
					curTrackIndex = KTrack.Index.Middle;
					switch (KTerrain.Instance.currPiece.pieceToken)
					{
					case KPiece.Token.Sensor:
						ChangeMoveMode(MoveType.Slider);
						kIMove.SetChangeWayAble(true);
						break;
					case KPiece.Token.Ropeway:
						ChangeMoveMode(MoveType.Rope, true);
						kIMove.SetChangeWayAble(false);
						break;
					default:
						ChangeMoveMode(MoveType.Run);
						kIMove.SetChangeWayAble(false);
						break;
					}
					break;
				}
			}
			else
			{
				// On failure kTrackCur stays on the previous track, and the code below reloads
				// that track's first point.
				Debug.LogError("TranslateNextPiece失败！" + curTrackIndex);
			}
		}
		if (kTrackCur != null)
		{
			// Resets the point count and first target for the chosen track. startY records the
			// starting height.
			_pCount = kTrackCur.trackPoints.Length;
			_pTo = kTrackCur.trackPoints[0];
			startY = _pTo.y;
		}
		else
		{
			Debug.LogError("无路可走" + curTrackIndex);
		}
	}

	public override void FixedUpdate()
	{
		// pauseAll stops all mode updates. pauseMove is not checked here.
		if (!pauseAll && kIMove != null)
		{
			kIMove.FixedUpdate();
		}
	}

	public override void Update()
	{
		if (!pauseAll && kIMove != null)
		{
			kIMove.Update();
			// Height above yMin drives the shadow. Between 0 and 4 the scale is height*0.1+0.3, so
			// a height of 2 gives 0.5 and a height of 4 gives 0.7. At 0 or below, or above 4, the
			// shadow is hidden.
			shadowDisY = _transform.position.y - yMin;
			if (shadowDisY > 0f)
			{
				if (shadowDisY > 4f)
				{
					shadowVisible = false;
				}
				else
				{
					shadowDisY = shadowDisY * 0.1f + 0.3f;
					shadowVisible = true;
					shadowScale.Set(shadowDisY, shadowDisY, 0f);
					shadow.localScale = shadowScale;
				}
			}
			else
			{
				shadowVisible = false;
			}
			if (shadowVisible)
			{
				Transform bip = kPlayer.kPlayerModel.bip.transform;
				// Placed under the model's bip transform, 0.02 above yMin so it sits just over the
				// ground.
				shadow.position = new Vector3(bip.position.x, yMin + 0.02f, bip.position.z);
			}
			else
			{
				// Hidden by moving it far upward rather than deactivating it, which leaves the
				// SetActive state to ChangeMoveMode. Update assumes Start has already created the
				// shadow.
				shadow.position = new Vector3(0f, 9999f, 0f);
			}
		}
	}

	public bool CheckSide(int side)
	{
		// Casts a 4-unit ray against the terrain mask from the player position: left for -1, up
		// for 0 and right for 1. Any other value returns true, as though something were hit.
		switch (side)
		{
		case -1:
			return Physics.Raycast(kPlayer.PlayerPosition, -_transform.right, 4f, KGameManager.layerMaskTerr.value);
		case 0:
			return Physics.Raycast(kPlayer.PlayerPosition, _transform.up, 4f, KGameManager.layerMaskTerr.value);
		case 1:
			return Physics.Raycast(kPlayer.PlayerPosition, _transform.right, 4f, KGameManager.layerMaskTerr.value);
		default:
			return true;
		}
	}

	public void saveMoveState()
	{
		// Vectors are copied by value, but kTrackCur is copied by reference, so the snapshot
		// shares the track object.
		moveState.way = way;
		moveState.kTrackCur = kTrackCur;
		moveState.curTrackIndex = curTrackIndex;
		moveState._pCount = _pCount;
		moveState._pIndex = _pIndex;
		moveState._pFrom = _pFrom;
		moveState._pTo = _pTo;
		moveState._moveDir = _moveDir;
		moveState.moveDir = moveDir;
		moveState.moveDirine = moveDirine;
		moveState.movePosition = movePosition;
		moveState._movedLine = _movedLine;
		moveState._overstep = _overstep;
		moveState.moveDirineLength = moveDirineLength;
	}

	public void readMoveState()
	{
		way = moveState.way;
		kTrackCur = moveState.kTrackCur;
		curTrackIndex = moveState.curTrackIndex;
		_pCount = moveState._pCount;
		_pIndex = moveState._pIndex;
		_pFrom = moveState._pFrom;
		_pTo = moveState._pTo;
		_moveDir = moveState._moveDir;
		moveDir = moveState.moveDir;
		moveDirine = moveState.moveDirine;
		movePosition = moveState.movePosition;
		_movedLine = moveState._movedLine;
		_overstep = moveState._overstep;
		moveDirineLength = moveState.moveDirineLength;
	}

	public void cloneTo(KPlayerController playerController)
	{
		// Copies the same fields as saveMoveState into another controller, then its world
		// position. Both controllers then share one transformHelper. The helper is assigned before
		// its forward is read, so the clone faces the way the shared helper faces.
		playerController.way = way;
		playerController.kTrackCur = kTrackCur;
		playerController.curTrackIndex = curTrackIndex;
		playerController._pCount = _pCount;
		playerController._pIndex = _pIndex;
		playerController._pFrom = _pFrom;
		playerController._pTo = _pTo;
		playerController._moveDir = _moveDir;
		playerController.moveDir = moveDir;
		playerController.moveDirine = moveDirine;
		playerController.movePosition = movePosition;
		playerController._movedLine = _movedLine;
		playerController._overstep = _overstep;
		playerController.moveDirineLength = moveDirineLength;
		playerController.transform.position = base.transform.position;
		playerController.transformHelper = transformHelper;
		playerController.transform.forward = playerController.transformHelper.forward;
	}
}
