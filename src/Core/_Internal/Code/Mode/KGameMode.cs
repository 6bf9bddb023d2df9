/// <summary>
/// 玩家  所有的  游戏模式 的父类
/// </summary>
using UnityEngine;

public class KGameMode : MonoBehaviour
{

	public enum ModeType{
		None,
	}
	
	public static KGameMode Instance;
	
	public ModeType modeType;
	
	public string modeDescription;
	
	/// <summary>
	/// Each enabled instance becomes Instance, and disabling any instance clears it, even if
	/// another registered later.
	/// </summary>
	private void OnEnable(){
		Instance = this;
	}
	
	private void OnDisable(){
		Instance = null;
	}

}
