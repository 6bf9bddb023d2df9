/*
 * Holds the named UI animation effects in an asset loaded from Resources on first access.
 * StartAnimationByName looks an effect up by name and plays it on a Transform or a UIWidget.
 */
using UnityEngine;

/// <summary>
/// The UI animations by name (scale or alpha tweens), loaded from Resources/Configs on first use.
/// </summary>
public class KAnimationEffectConfig : MonoBehaviour {
    private static KAnimationEffectConfig _instance;

    public KAnimationEffect[] effects;

    public static KAnimationEffectConfig Instance {
        get {
            if (_instance == null) {
                // Loaded once; later calls reuse the cached asset.
                _instance = Resources.Load<KAnimationEffectConfig>("Configs/KAnimationEffectConfig");
            }
            return _instance;
        }
    }

    public void StartAnimationByName(string animName, Transform target) {
        GetEffect(animName).Play(target);
    }

    public void StartAnimationByName(string animName, UIWidget target) {
        GetEffect(animName).Play(target);
    }

    /// <summary>
    /// Linear search in array order: the first effect with that name wins, and null comes back when
    /// none matches.
    /// </summary>
    private KAnimationEffect GetEffect(string animName) {
        foreach (KAnimationEffect effect in effects) {
            if (effect.name == animName) {
                return effect;
            }
        }
        return null;
    }
}
