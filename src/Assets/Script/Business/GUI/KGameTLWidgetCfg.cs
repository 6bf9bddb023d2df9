using UnityEngine;

/// <summary>
/// The fonts of the HUD's floating HP gain and loss numbers, loaded from Resources/Configs on first use.
/// </summary>
public class KGameTLWidgetCfg : MonoBehaviour
{
	private static KGameTLWidgetCfg _instance;

	public UIFont addFont;
	public UIFont minusFont;

	public static KGameTLWidgetCfg Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<KGameTLWidgetCfg>("Configs/KGameTLWidgetCfg");
			}
			return _instance;
		}
	}
}
