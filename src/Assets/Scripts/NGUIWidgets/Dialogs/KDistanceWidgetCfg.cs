using UnityEngine;

/// <summary>
/// The run distances at which KDistanceWidget shows a milestone, loaded from Resources/Configs on first use.
/// </summary>
public class KDistanceWidgetCfg : MonoBehaviour
{
    private static KDistanceWidgetCfg _instance;

    public int[] distance;

    public static KDistanceWidgetCfg Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<KDistanceWidgetCfg>("Configs/KDistanceWidgetCfg");
            }
            return _instance;
        }
    }
}
