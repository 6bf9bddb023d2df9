/*
 * Scene controller for the character pick screen. Start registers this object as
 * KNGUIController.Instance, switches the background music and builds the player models in a row.
 * It then flies the main camera along the "pathCamera 8" path while keeping it aimed at a look
 * target. When that camera tween completes, onCameraComplete opens KPickCharacherWidget, which
 * then steps the camera one family at a time.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Path;
using Holoville.HOTween.Plugins;

public class KPickCharacterController : KNGUIController
{
	public int currentIndex = 0;
	public float playerOffset = 2f;
	/// <summary>
	/// Starts at 1 so the first player (pair 0) gets no in-pair offset.
	/// </summary>
	private int _lastIndex = 1;
	private int _nowIndex = 1;
	private float _playerOffset = 0f;

	private KShopPlayer[] _playerArr;
	private Transform[] _playerTrans;
	private Transform _playerAnchor;

	private GameObject go;
	private Transform target;

	void openPick ()
	{
		CreateWidget("KPickCharacherWidget", false, true);

	}
	
	
	void playerInit ()
	{
		_playerArr = KShop.Instance.GetFamilyPlayers();
		if (_playerArr != null && _playerArr.Length > 0) {
			_playerTrans = new Transform[_playerArr.Length];

			_playerAnchor = KNGUIUtils.Instance.CreateModel(go, Vector3.zero, Vector3.zero, Vector3.one, go.transform, "Default");
			for (int i = 0; i < _playerTrans.Length; i ++) {
				// _nowIndex is the pair number. The first member of a pair gets offset 0; the
				// second, whose pair matches the previous iteration's, gets playerOffset. Example
				// with playerOffset 2, cfg offset D, currentIndex 0: x values are 0, 2, D, D+2.
				_nowIndex = i / 2;
				if (_nowIndex == _lastIndex) {
					_playerOffset = playerOffset;
				} else {
					_playerOffset = 0f;
				}
				GameObject model = KPlayerManager.Instance.GetPlayerModel(_playerArr[i].itemName);
				// X is the pair slot relative to currentIndex times the config spacing, plus the
				// in-pair shift, added to the configured base position.
				Vector3 pos = KPickCharacterCfg.Instance.playerPos + new Vector3((i / 2 - currentIndex) * KPickCharacterCfg.Instance.playerOffset + _playerOffset, 0f, 0f);
				_playerTrans[i] = KNGUIUtils.Instance.CreateModel(model, pos, KPickCharacterCfg.Instance.rot, KPickCharacterCfg.Instance.pScale, _playerAnchor, "Default");
				_lastIndex = i / 2;
			}
			// An extra "Player_13" model is placed at pair slot 4 plus twice playerOffset; with
			// currentIndex 0 that is x = 4D + 4 from playerPos.
			GameObject model1 = KPlayerManager.Instance.GetPlayerModel("Player_13");
			Vector3 pos1 = KPickCharacterCfg.Instance.playerPos + new Vector3((4 - currentIndex) * KPickCharacterCfg.Instance.playerOffset + playerOffset * 2, 0f, 0f);
			KNGUIUtils.Instance.CreateModel(model1, pos1, KPickCharacterCfg.Instance.rot, KPickCharacterCfg.Instance.pScale, _playerAnchor, "Default");
		}
	}

	public void onCameraUpdate ()
	{
		// Called on every camera tween update so the camera keeps facing the moving target.
		Camera.main.transform.LookAt(target);
	}

	public void onCameraComplete ()
	{ 

		openPick();
	}

	
	// Use this for initialization
	void Start ()
	{
		KNGUIController.Instance = this;
		KSoundManager.StopMusic();
		KBGMPlayManager.Instance.PlayBGMusic("BGM01");
		go = new GameObject();
		playerInit();

		// Constructed before KGameSource.Instance is read below.
		new KGameSource();

		if (target == null) {
			target = new GameObject("lookTarget").transform;
		}
		PathCamera path = KGameSource.Instance.GetPathCameraByName("pathCamera 8");
		if (path) {
			PathCamera pathCamera = Instantiate(path);
			HOPath[] hoPaths = pathCamera.GetComponentsInChildren<HOPath>();
			// These locals hide the field target; the field is reached through this.target below.
			HOPath camera = null;
			HOPath target = null;
			foreach (HOPath item in hoPaths) {
				switch (item.name) {
				case "camera":
					camera = item;
					break;
				case "target":
					target = item;
					break;
				}
			}
			// The path flags decide whether the camera and the target jump to their path nodes
			// before the tweens start.
			if (pathCamera.beginCamera) {
				Camera.main.transform.position = camera.transform.position;
			}
			if (pathCamera.beginTarget) {
				this.target.transform.position = target.transform.position;
			}

			// 自定义 Tween 路线动画事件，保证动画更新时摄像头始终朝向动画目标

			onCameraUpdate();

			// The position follows the camera path, OnUpdate re-aims the camera each frame, and
			// OnComplete opens the pick widget.
			HOTween.To(Camera.main.transform, pathCamera.camera.durationTime, HoTweenConfig.GetTweenParms(pathCamera.camera).Prop("position", camera.MakePlugVector3Path()).OnUpdate(onCameraUpdate).OnComplete(onCameraComplete));
			if (pathCamera.animationTarget) {
				// The look target moves only when animationTarget is set; otherwise it stays where
				// it was placed.
				HOTween.To(this.target, pathCamera.target.durationTime, HoTweenConfig.GetTweenParms(pathCamera.target).Prop("position", target.MakePlugVector3Path()));
			}
			DestroyObject(pathCamera.gameObject);
			


		}
	}
}
