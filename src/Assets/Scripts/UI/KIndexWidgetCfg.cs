using UnityEngine;

/// <summary>
/// Where and how often the title screen's father and child models appear around the logo, loaded from Resources/Configs on first use.
/// </summary>
public class KIndexWidgetCfg : MonoBehaviour
{
  private static KIndexWidgetCfg _instance;
  
  public Vector3 scale;
  public Vector3 logoCentre;
  public float startPointRadius;
  public float logoRadius;
  public float minDuration;
  public float maxDuration;
  public float minAngle;
  public float maxAngle;
  
  public static KIndexWidgetCfg Instance{
    get{
      // Loaded once from Resources. If the asset is missing, Resources.Load returns null and every
      // access tries again.
      if(_instance == null){
        _instance = Resources.Load<KIndexWidgetCfg>("Configs/KIndexWidgetCfg");
      }
      return _instance;
    }
  }
  public static float GetDuration(){
    // A float Random.Range, so both ends can be returned.
    return Random.Range(Instance.minDuration, Instance.maxDuration);
  }
  public static float GetAngle(){
    // The config holds degrees, but the result is in radians because PlayerCheck passes it to Sin
    // and Cos.
    return Random.Range(Instance.minAngle, Instance.maxAngle) * Mathf.Deg2Rad;
  }
}
