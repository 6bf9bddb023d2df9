/*
 * Colours the UILabel on the same object from KNGUIUtils' labelStyles, picked by styleIndex.
 */
using UnityEngine;

///<summary>
/// 文字样式：按样式编号给同一物体上的 UILabel 上色
///<summary>
public class KNGUILabel : MonoBehaviour {
    public int styleIndex;

    public UILabel label {
        get { return GetComponent<UILabel> (); }
    }

    public void Refresh () {
        label.color = KNGUIUtils.Instance.labelStyles[styleIndex];
    }
}
