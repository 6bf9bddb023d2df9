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
		isInMiniGame = true;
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
		KBGMPlayManager.Instance.PlayBGMusic("BGM01");
		KIGameMode.Instance.BackFromMiniGame();
	}
	#endregion
}
