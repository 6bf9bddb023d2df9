using UnityEngine;

/// <summary>
/// The UI root of a run: opens the HUD when the game starts playing and the pause screen when it pauses, and plays the full-screen FX.
/// </summary>
public class KTestLevelUIController : KNGUIController
{
	public GameObject bg;
	public Transform cameraFx;
	public Vector3[] itemDurationBarPosArr;
	public Vector3[] skillDurationBarPosArr;

	private static readonly string[] _hudWidgets = { "KGameTRWidget", "KGameTLWidget", "KGameLWidget", "KGameRWidget", "KGameBWidget", "KDistanceWidget", "KBeyondWidget" };
	private bool _hudOpened;

	#region Lifecycle
	protected override void Start()
	{
		KGameManager.StateChangedEvent += StateChanged;
	}

	void OnDestroy()
	{
		KGameManager.StateChangedEvent -= StateChanged;
	}

	private void StateChanged(int state)
	{
		if (state == (int)KGameManager.State.Playing && !_hudOpened)
		{
			_hudOpened = true;
			foreach (string widget in _hudWidgets)
			{
				CreateWidget(widget);
			}
		}
		else if (state == (int)KGameManager.State.Paused && FindObjectOfType<KContinueWidget>() == null)
		{
			CreateWidget("KPauseWidget");
		}
	}
	#endregion

	#region Camera FX
	public void PlayCameraFx(string fxName)
	{
		GameObject fx = cameraFx.Find(fxName).gameObject;
		fx.SetActive(false);
		fx.SetActive(true);
	}

	public void StopCameraFx(string fxName)
	{
		cameraFx.Find(fxName).gameObject.SetActive(false);
	}
	#endregion
}
