/*
 * Shows a guide message that either waits for a click on the trigger, with the game mode paused,
 * or closes itself once more than six seconds have passed since Open. A click resumes play,
 * removes the hand hints on the bottom and top-left widgets, and runs the queued static callbacks
 * before closing.
 */
using UnityEngine;
using System;

public class KGameGuideWidgetT:KNGUIWidget
{
	private UILabel _contentLabel;
	private GameObject _tint;
	private GameObject _trigger;
	private float _closeTS;
	
	/// <summary>
	/// Callbacks added through any instance of this class collect here until the next trigger click
	/// runs and clears them.
	/// </summary>
	public static event Action<GameObject> ClickAction;
	
	public void Open(string content,bool triggerFlag = false,Action<GameObject> clickAction = null)
	{
		base.Open();
		_contentLabel.text = content;
	
		if (triggerFlag){
			_tint.SetActive (true);
			_trigger.gameObject.SetActive(true);
			UIEventListener.Get(_trigger).onClick += ClickTrigger;
			KIGameMode.Instance.PauseGame (true,true);
		}else{
			_closeTS = Time.time;	
		}
		if(clickAction != null)
		{
			ClickAction += clickAction;
		}
	}
	
	private void ClickTrigger(GameObject button)
	{
		if(KIGameMode.Instance != null)
		{
			KIGameMode.Instance.PlayGame ();
		}
		if(KGameBWidget.Instance != null)
		{
			KGameBWidget.Instance.CheckHand();
		}
		if(KGameTLWidget.Instance != null)
		{
			KGameTLWidget.Instance.CheckHand();
		}
		if(ClickAction != null)
		{
			ClickAction(button);
			ClickAction = null;
		}
		// Closes after the callbacks run, whatever screen is showing.
		Close();
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		
		_contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
		_tint=GetGOById("tint");
		_trigger=transform.Find("trigger").gameObject;

	}
	
	private void Update()
	{
		// Zero marks no pending auto-close; resetting it after Close keeps Close from repeating
		// every frame.
		if(_closeTS > 0 && Time.time - _closeTS > 6)
		{
			Close();
			_closeTS = 0;
		}
	}
}
