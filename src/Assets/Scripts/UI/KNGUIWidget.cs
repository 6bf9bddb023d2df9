using System;
using UnityEngine;
public class IgnoreMonoBehaviour {

/**
	 * 获取字符串的长度，如果有中文，则每个中文字符计为2位
	 * @param str 指定的字符串
	 * @return 字符串的长度（中文字符计2个）
	 */

  public static int getStringLength(string str){
    // An empty string gives 0. A null string throws here.
    if(str.Equals(String.Empty)){
      return 0;
    }
    int valueLength = 0;
    for(int i = 0; i <= str.Length - 1; i++) { 
      // Characters U+4E00 to U+9FA5 count as 2 and all others as 1, so "ab中" gives 4.
      if(str[i] >= 0x4e00 && str[i] <= 0x9fa5){
        valueLength +=2;
      }else{
        valueLength += 1;
      }
    }
    return valueLength;
  }
}

/// <summary>
/// Base of every NGUI screen and item: CreateWidget instantiates its view, OnEnable caches the children,
/// Open shows it, OpenCompleted binds the handlers once the show transition is over, Close hides and destroys it.
/// </summary>
public class KNGUIWidget : MonoBehaviour {

  #region Fields
  protected Transform middle;
  #endregion

  #region Lifecycle
  public virtual void OnEnable() {
    middle = transform.Find("middle");
  }

  public virtual void OnDisable() {
  }

  public virtual void Open() {
    gameObject.SetActive(true);
    // Cancelling a pending close lets a reopen during closing keep the widget. OpenCompleted runs
    // on a later update, not inside Open.
    CancelInvoke("CloseCompleted");
    Invoke("OpenCompleted", 0f);
  }

  public virtual void OpenCompleted() {
  }

  public virtual void Close() {
    CancelInvoke("OpenCompleted");
    Invoke("CloseCompleted", 0f);
  }

  public virtual void CloseCompleted() {
    // The object is destroyed, so a closed widget is never reused.
    gameObject.SetActive(false);
    Destroy(gameObject);
  }

  public virtual void ClickReturn(GameObject go) {
    Close();
    KNGUIController.Instance.CreateWidget(KNGUIController.Instance.rootWidget, true);
  }
  #endregion

  #region Children
  public GameObject GetGOById(string id) {
    Transform t = FindChild(transform, id);
    return t == null ? null : t.gameObject;
  }

  private static Transform FindChild(Transform parent, string id) {
    // Searches depth-first, so when names repeat, the earliest match in child order wins.
    foreach (Transform child in parent) {
      if (child.name == id)
        return child;
      Transform found = FindChild(child, id);
      if (found != null)
        return found;
    }
    return null;
  }
  #endregion
}
