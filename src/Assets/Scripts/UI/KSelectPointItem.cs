using UnityEngine;

/// <summary>
/// A dot under the character carousel: marks the character shown and whether it is unlocked.
/// </summary>
public class KSelectPointItem : KNGUIWidget
{
	private UISprite _point;
	private GameObject _lock;

	public void SetSelect (bool select)
	{
		_point.spriteName = select ? "pointSelected" : "point";
	}

	public void SetUnLock (bool unLock)
	{
		// The lock icon is shown only while the character is locked.
		_lock.SetActive (!unLock);
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		// Looked up on each enable.
		_point = GetGOById ("point").GetComponent<UISprite> ();
		_lock = GetGOById ("lock");
	}
}
