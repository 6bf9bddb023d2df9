using UnityEngine;

/// <summary>
/// The carousel layout of KMainWidgetCfg with the values of the first-run family pick scene.
/// </summary>
public class KPickCharacterCfg : KMainWidgetCfg
{
	private static KPickCharacterCfg _instance;

	public new static KPickCharacterCfg Instance
	{
		get
		{
			if (_instance == null) {
				_instance = Resources.Load<KPickCharacterCfg>("Configs/KPickCharacterCfg");
			}
			return _instance;
		}
	}
}
