using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The letters of BONUSTIME that pet skills collect: each collected letter goes to the HUD, which starts bonus time when all are in.
/// </summary>
public class KFuncBonusTime : MonoBehaviour
{
	public enum BonusCharacter
	{
		b, o, n, u, s, t, i, m, e,
	}

	public static KFuncBonusTime Instance;

	List<BonusCharacter> _collected = new List<BonusCharacter>();

	void Awake()
	{
		Instance = this;
	}

	public BonusCharacter RandomCollectOneCharacter()
	{
		return Collect((BonusCharacter)Random.Range(0, 9));
	}

	public BonusCharacter CollectAbsentCharacter()
	{
		List<BonusCharacter> absent = new List<BonusCharacter>();
		for (int i = 0; i < 9; i++)
		{
			if (!_collected.Contains((BonusCharacter)i))
			{
				absent.Add((BonusCharacter)i);
			}
		}
		return Collect(absent[Random.Range(0, absent.Count)]);
	}

	BonusCharacter Collect(BonusCharacter character)
	{
		if (!_collected.Contains(character))
		{
			_collected.Add(character);
		}
		if (_collected.Count == 9)
		{
			_collected.Clear();
		}
		KGameTLWidget.Instance.CollectCharacter(character);
		return character;
	}
}
