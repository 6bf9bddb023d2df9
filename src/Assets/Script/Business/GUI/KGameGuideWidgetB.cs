/*
 * Shows a guide message in one of two modes. With the trigger flag, Open shows the tint and the
 * trigger button, pauses the game mode if one exists, and waits for a click. Without the flag,
 * Open records the current time, and Update closes the widget once more than six seconds have
 * passed. A click resumes play, removes the hand hints, advances the pick-screen voice sequence,
 * and runs and clears the static ClickAction callbacks. It then either starts the game over the
 * network or closes the widget. When closing completes with the guide unfinished and no pick
 * screen or game mode present, KLevelManager starts a level.
 */
using UnityEngine;
using System;

public class KGameGuideWidgetB:KNGUIWidget
{
	private UILabel _contentLabel;
	private GameObject _tint;
	private GameObject _trigger;
	/// <summary>
	/// Time of an untriggered Open; zero means no auto-close is pending, which Update relies on.
	/// </summary>
	private float _closeTS;
	
	/// <summary>
	/// Static, so callbacks added through any instance collect here until the next trigger click
	/// runs them all and clears the list.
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
			if(KIGameMode.Instance != null)
			{
				KIGameMode.Instance.PauseGame (true,true);
			}			
		}else{
			_closeTS = Time.time;	
		}
		if(clickAction != null)
		{
			ClickAction += clickAction;
		}
	}
	
	public override void CloseCompleted ()
	{
		base.CloseCompleted ();
		// Runs only when the guide is unfinished and neither the pick screen nor a game mode
		// exists; it marks the user as having a file and records the current level before the
		// level starts.
		if (!KUser.gameGuided && KPickCharacherWidget.Instance == null && KIGameMode.Instance == null) {
			KUser.hasFile=true;
			KGameEndWidget.tempLevel = KUser.userLevel;
			KLevelManager.Instance.StartLevel();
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
		if(KPickCharacherWidget.Instance != null)
		{
			// soundIndex goes up by one per click; values 1 to 3 each stop the previous pick clip
			// and play the next one, so the fourth click onward changes no sound.
			KPickCharacherWidget.Instance.soundIndex ++;
			if(KPickCharacherWidget.Instance.soundIndex == 1)
			{
				KSoundManager.StopAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick1") as AudioClip);
				KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick2") as AudioClip);
			}
			if(KPickCharacherWidget.Instance.soundIndex == 2)
			{
				KSoundManager.StopAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick2") as AudioClip);
				KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick3") as AudioClip);
			}
			if(KPickCharacherWidget.Instance.soundIndex == 3)
			{
				KSoundManager.StopAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick3") as AudioClip);
				KSoundManager.PlayAudio(Resources.Load(KNGUIUtils.UISoundPath + "pick4") as AudioClip);
			}
		}
		if(ClickAction != null)
		{
			ClickAction(button);
			// Cleared after invoking, so each subscribed callback runs at most once.
			ClickAction = null;
		}
		// Once picking is over, the widget stays open until the GameIn network reply arrives;
		// StartCallback closes it only on success.
		if(KPickCharacherWidget.Instance!=null && KPickCharacherWidget.Instance.pickOver){
			KSoundManager.StopMusic();
			KPickCharacherWidget.Instance.Close();
			KUINetwork.Callback += StartCallback;
			KUINetwork.GameIn();
		}else{
			Close();
		}
	}
	private void StartCallback(bool result)
	{
		// Unsubscribes first so this one-shot handler does not run on later network replies, even
		// when a failed result leaves the widget open.
		KUINetwork.Callback -= StartCallback;
		if (result) {
			Close();
		}
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		
		// Open writes to these fields, so they must be fetched before it is called.
		_contentLabel = GetGOById("contentLabel").GetComponent<UILabel>();
		_tint=GetGOById("tint");
		_trigger=transform.Find("trigger").gameObject;

	}
	
	private void Update()
	{
		// Example: opened at Time.time 10, it closes on the first frame after 16; resetting to
		// zero keeps Close from repeating every frame.
		if(_closeTS > 0 && Time.time - _closeTS > 6)
		{
			Close();
			_closeTS = 0;
		}
	}
}
