using UnityEngine;

/// <summary>
/// Starts a mini-game (the player's flying mover and the mini-game music) and ends it, handing the run back to the game mode.
/// </summary>
public class KMiniGameManager : MonoBehaviour
{
	#region Fields
	public enum MiniGameType
	{
		SuperMan,
		Flight,
		Flight2,
		Glod,
	}

	public static KMiniGameManager Instance;

	[HideInInspector]
	public bool isInMiniGame;

	MiniGameType _miniGameType;
	#endregion

	void Awake()
	{
		Instance = this;
	}

	#region MiniGame
	public void startMiniGame(float duration, MiniGameType miniGameType)
	{
		_miniGameType = miniGameType;
		switch (miniGameType)
		{
			case MiniGameType.Flight:
				KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Flight, true);
				break;
			case MiniGameType.Flight2:
				KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Flight2, true);
				break;
			default:
				KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.SuperMan, true);
				break;
		}
		isInMiniGame = true;
		KBGMPlayManager.Instance.PlayBGMusic("miniGame");
	}

	public void MiniGameEnd()
	{
		isInMiniGame = false;
		if (_miniGameType == MiniGameType.Flight)
		{
			KPlayer.Instance.kPlayerController.readMoveState();
		}
		KPlayer.Instance.kPlayerController.ChangeMoveMode(KPlayerController.MoveType.Run, true);
		// back on the track: the height of the track line below, then the runner where the run puts it
		KPlayerController pc = KPlayer.Instance.kPlayerController;
		Vector3 from = pc._pFrom;
		from.y = pc.movePosition.y;
		pc.movePosition.y = pc._pFrom.y + pc.moveDir.y * Vector3.Dot(pc.movePosition - from, pc.moveDir) / (1 - pc.moveDir.y * pc.moveDir.y);
		pc.transformHelper.position = pc.movePosition;
		KPlayer.Instance._transform.position = pc.movePosition + pc.transformHelper.right * KIMove.realPos;
		KBGMPlayManager.Instance.PlayBGMusic("BGM01");
		KIGameMode.Instance.BackFromMiniGame();
	}
	#endregion
}
