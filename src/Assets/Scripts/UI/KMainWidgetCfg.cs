using UnityEngine;

/// <summary>
/// Layout of the main screen's character carousel and its dots, loaded from Resources/Configs on first use.
/// </summary>
public class KMainWidgetCfg : MonoBehaviour
{
	private static KMainWidgetCfg _instance;

	public Vector3 playerPos;
	public Vector3 rot;
	public Vector3 pScale;
	public Vector3 petPos;
	public Vector3 pointStartPos;
	public Vector3 pointEndPos;
	public float playerOffset;
	public float changeDuration;

	public static KMainWidgetCfg Instance
	{
		get
		{
			// Loaded only once. If Resources.Load finds no asset, _instance stays null and every
			// later access tries the load again.
			if (_instance == null) {
				_instance = Resources.Load<KMainWidgetCfg> ("Configs/KMainWidgetCfg");
			}
			return _instance;
		}
	}
}
