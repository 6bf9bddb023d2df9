using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen that kLoadingController opens: shows its progress, then loads the level chosen on the map.
/// </summary>
public class KLoadingWidget : KNGUIWidget {

	private UILabel _label;

	public override void Open() {
		base.Open();
		StartCoroutine(Load());
	}

	private IEnumerator Load() {
		for (int progress = 0; progress <= 100; progress += 25) {
			_label.text = "正在加载..." + progress + "%";
			yield return new WaitForSeconds(0.1f);
		}
		Application.LoadLevel(KLevelManager.Instance.loadLevelName);
	}

	public override void OnEnable() {
		base.OnEnable();
		_label = GetGOById("label").GetComponent<UILabel>();
	}
}
