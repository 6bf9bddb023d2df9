using UnityEngine;

/// <summary>
/// The UI root of a scene: creates widgets from their views under Resources/Views and opens the shared dialogs.
/// </summary>
public class KNGUIController : MonoBehaviour {

	#region Fields
	public static KNGUIController Instance { get; set; }

	public Transform anchorC;
	public Transform anchorTR;
	#endregion

	#region Lifecycle
	protected virtual void Awake() {
		Instance = this;
		if (anchorC == null)
			anchorC = transform;
		if (anchorTR == null)
			anchorTR = transform;
	}
	#endregion

	#region Widgets
	public KNGUIWidget CreateWidget(string name, bool root = false, bool autoOpen = true) {
		GameObject view = Resources.Load("Views/" + name) as GameObject;
		if (view == null) {
			Debug.Log(name + " has no view");
			return null;
		}
		GameObject go = TransformUtils.Instantiate(view, root ? transform : anchorC);
		go.name = name;
		KNGUIWidget widget = go.GetComponent<KNGUIWidget>();
		if (autoOpen)
			widget.Open();
		return widget;
	}
	#endregion
}
