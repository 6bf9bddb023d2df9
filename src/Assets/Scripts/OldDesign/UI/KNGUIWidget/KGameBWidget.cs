/*
 * Keeps a progress bar in step with the game manager's difficulty distance ratio every frame, and
 * plays a short difficulty-up animation whenever KGameManager raises its difficulty-level-changed
 * event. OnEnable caches the bar, label and texture and subscribes to the event, and OnDisable
 * unsubscribes. Start loads the effect prefabs and saves the rest position and scale of the label
 * and texture. A level change restarts a flash effect and tweens the texture into the label. Two
 * chained tweens then pop the label up and bring it back to the saved rest position.
 */
using UnityEngine;
using Holoville.HOTween;

public class KGameBWidget : KNGUIWidget

{
	/// <summary>
	/// Reassigned in every OnEnable, so it points at the most recently enabled instance.
	/// </summary>
	public static KGameBWidget Instance;//实例
	//游戏内的变量
    private UISlider _checkpointBar;					//进度条

	/// <summary>
	/// Flash effect built once in Start, then switched off and on for each difficulty change.
	/// </summary>
	private GameObject _propFx;
	/// <summary>
	/// Effect attached to the label for the latest change; the previous one is destroyed before a
	/// new one is made.
	/// </summary>
	private GameObject _propFx1;
	private GameObject _fx1;

	private GameObject _hand;

	/// <summary>
	/// The rest pose of the texture and label is read in Start, so each animation can start from it
	/// and return to it.
	/// </summary>
	private Transform _difficlutTexture;
	private UILabel _difficultLabel;
	private Vector3 _difficultLabelPosition;
	private Vector3 _difficlutTexturePosition;
	private Vector3 _difficultTextureScale;

	public override void Open()
	{
		base.Open();
		// The bar starts empty on open; Update then overwrites it from the game manager every
		// frame.
		_checkpointBar.value = 0;
	}

	//难度等级变化的时候会调用这个
	private void DifficultyLevelChanged(int level)
	{
		// A level of -1 is ignored and plays no animation.
		if(level!=-1)
		{
            // Switching the effect off first makes the SetActive(true) below re-enable it even if
            // the last change's effect is still showing.
            if(_propFx.gameObject.activeSelf)
            {
                _propFx.gameObject.SetActive(false);
            }
			_propFx.gameObject.SetActive(true);
			
			// Levels are zero-based here, so level 2 is shown as "3".
			_difficultLabel.text = (level+1).ToString();
			// Reset the texture to its saved pose, because an interrupted earlier tween may have
			// left it shrunk near the label.
			_difficlutTexture.transform.localScale = _difficultTextureScale;
			_difficlutTexture.transform.localPosition = _difficlutTexturePosition;


			(KNGUIController.Instance as KTestLevelUIController).PlayCameraFx("difficulty_IncreaseFx");
			_difficlutTexture.gameObject.SetActive(true);

			// Stop any running tween on the texture so that a quick second change does not fight
			// the first one.
			HOTween.Kill(_difficlutTexture.transform);
			// After a 1 s delay, the texture shrinks to zero and moves onto the label over 1.5 s,
			// then DifficultNumChange runs.
			HOTween.To(_difficlutTexture.transform,1.5f, new TweenParms().Prop("localScale",new Vector3(0,0,0))
			                                                      .Prop("localPosition",_difficultLabelPosition)
			                                                 .Delay(1)
			                  								 .Ease(EaseType.EaseInOutBack)
			                                                     .OnComplete(DifficultNumChange));
		}
	}
	void DifficultNumChange()
	{
		_difficlutTexture.gameObject.SetActive(false);
		// Stop the label's own tweens before the pop animation takes over its scale and position.
		HOTween.Kill(_difficultLabel.transform);
		if(_propFx1 != null)
		{
			Destroy(_propFx1);
		}
		
		_propFx1 = TransformUtils.Instantiate(_fx1,_difficultLabel.transform);
		
		// Lift the new effect's render queue in front of the label widget so it draws on top.
		KNGUIUtils.RefreshRQByWidget(_difficultLabel.gameObject.GetComponent<UIWidget>(),RenderQueueModifier.RenderType.FRONT,_propFx1);
		// Pop the label to 3x scale and 50 units above its rest position in 0.3 s, then
		// HotweenReturn brings it back.
		HOTween.To(_difficultLabel.transform,0.3f, new TweenParms().Prop("localScale",new Vector3(3f,3f,3f))
		                                            .Prop("localPosition",new Vector3(_difficultLabelPosition.x,_difficultLabelPosition.y+50f,_difficultLabelPosition.z))
		                                                           .Ease(EaseType.EaseInOutBack)
		                                                           .OnComplete(HotweenReturn));
		
	}
	void HotweenReturn()
	{
		// Hold for 0.5 s, then return to scale 1 and the saved position over 0.3 s.
		HOTween.To(_difficultLabel.transform,0.3f, new TweenParms().Prop("localScale",new Vector3(1f,1f,1f))
		                           								   .Prop("localPosition",_difficultLabelPosition)
		                                                          .Delay(0.5f)
		                                                           .Ease(EaseType.EaseInOutBack));
		
	}
    /// <summary>
    /// 添加提示
    /// </summary>
    public void AddHand()
    {
        _hand = KNGUIUtils.AddHand(_checkpointBar.gameObject, 200, -80 + 45, 90, 113, 45);
    }
    public void CheckHand()
    {
        if (_hand != null)
        {
            Destroy(_hand);
        }
    }

	public override void OnEnable()
	{
		base.OnEnable();
		Instance = this;
		_checkpointBar = GetGOById("checkpointBar").GetComponent<UISlider>();


		_difficultLabel = GetGOById("difficultLabel").GetComponent<UILabel>();
		_difficlutTexture = transform.Find("difficultTexture");
		// Paired with the unsubscribe in OnDisable, so a disabled widget receives no level
		// changes.
		KGameManager.DifficultyLevelChangedEvent += DifficultyLevelChanged;
	}

	void Start()
	{
		GameObject fx = Resources.Load(KNGUIUtils.FXPath+"getHPTimeSHowFx") as GameObject;
		_fx1 = Resources.Load(KNGUIUtils.FXPath+"difficult_button") as GameObject;
		_propFx = TransformUtils.Instantiate(fx,transform);
		_propFx.SetActive(false);

		// These values are captured in Start, so an animation that runs before Start would use
		// zero vectors.
		_difficultLabelPosition = _difficultLabel.transform.localPosition;
		_difficlutTexturePosition = _difficlutTexture.transform.localPosition;
		_difficultTextureScale = _difficlutTexture.localScale;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		KGameManager.DifficultyLevelChangedEvent -= DifficultyLevelChanged;
	}

	void Update()
	{
		if(KGameManager.Instance != null)
		{
			_checkpointBar.value = KGameManager.Instance.difficultyDistanceRatio;
		}
	}
}
