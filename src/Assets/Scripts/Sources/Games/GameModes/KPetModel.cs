using UnityEngine;

/// <summary>
/// The pet's animated model: a mode (a multiple of 1000) sets the animator's baseState, any other state its state.
/// </summary>
public class KPetModel : MonoBehaviour
{
	public enum AnimatorState
	{
		RunMode = 0,
		Run = 1,
		Jump = 2,
		Roll = 3,
		Left = 4,
		Right = 5,
		SliderMode = 2000,
		SuperManMode = 3000,
		SuperMan = 3001,
		SuperManLeft = 3002,
		SuperManRight = 3003,
		FailMode = 4000,
		Fail1 = 4001,
		ShowMode = 5000,
		SkillMode = 6000,
		Skill1 = 6001,
		Skill2 = 6002,
	}

	static int baseState = Animator.StringToHash("baseState");
	static int state = Animator.StringToHash("state");

	Animator _animator;

	void Awake()
	{
		_animator = GetComponentInChildren<Animator>();
	}

	public void PlayAnimation(AnimatorState petState)
	{
		if ((int)petState % 1000 == 0)
		{
			_animator.SetInteger(baseState, (int)petState);
		}
		else
		{
			_animator.SetInteger(state, (int)petState);
		}
	}
}
